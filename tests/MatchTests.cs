/*
 * Runs real matches from the Game scene through HostRun's input commands. It checks what the
 * screen and the match state show. Most tests start at the player's first turn with a fixed seed
 * and rely on the cards that seed deals. Some go further and wait through enemy turns. Assertions
 * read the model objects (Player, Field) as well as the presentation objects (PR_Card, field
 * slots, detail panels).
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests : HostRun
{
    /// <summary>
    /// Counts the enemy's occupied character and structure slots, which is the number of cards it
    /// has placed.
    /// </summary>
    static int EnemyCardsOnField() =>
        Core.enemyField.field.GetCharacters().Count(c => c != null) + Core.enemyField.field.GetStructures().Count(s => s != null);

    [Fact]
    public void AMatchPresentsThreeFeatsDealsThreeCardsEachAndOpensWithTheEnemysTurn()
    {
        SkipTutorial();
        Runner.Start("Game", 1);
        // The enemy moves first, so during its turn both hands still hold only the three dealt
        // cards.
        Until(() => Core.phase == GamePhase.ENEMY_TURN);
        Assert.All(Core.featSlots, slot => Assert.Equal(PR_FeatState.IN_GAME, slot.prFeat.featState));
        Assert.Equal(3, Core.featSlots.Select(s => s.prFeat.feat.FeatId).Distinct().Count());
        Assert.Equal(3, MyHand.cardsInHand.Count);
        Assert.Equal(3, Core.enemyPlayer.hand.cardsInHand.Count);
        Until(() => Core.bigMessage.gameObject.activeInHierarchy && Core.bigMessage.text == "Your Turn");
        Until(() => Core.phase == GamePhase.MY_TURN);
        Run("wait 1.5");
        // The player's turn starts with a fourth card drawn and with 1 culture and 1 labor.
        Assert.Equal(4, MyHand.cardsInHand.Count);
        Assert.Equal((1, 1), (Core.mePlayerPres.player.Culture.Value, Core.mePlayerPres.player.Labor.Value));
    }

    [Fact]
    public void TheEnemyPlaysCardsOnItsTurnAndThenPasses()
    {
        StartMatch(1);
        int played = EnemyCardsOnField();
        Assert.True(played > 0);
        // The enemy's hand started its turn at four, so whatever left the hand equals what it
        // placed.
        Assert.Equal(4 - played, Core.enemyPlayer.hand.cardsInHand.Count);
    }

    [Fact]
    public void TouchingAHandCardShowsItsDetailsUntilReleased()
    {
        StartMatch(1);
        var card = MyHand.cardsInHand[1];
        Run("down " + At(OnScreen(card.transform)));
        // Pressing on a hand card switches input to browsing and opens a details panel for that
        // exact card.
        Assert.Equal(InputState.BROWSING_HAND, Core.gameInput.CurrentInputState);
        Assert.Same(card.Card, Core.handCardDetails.Card);
        Assert.Equal("Hackerman", Core.handCardDetails.cardName.text);
        // Releasing anywhere closes the details and leaves the card in the hand state.
        Run("up 0 0");
        Assert.True(Core.handCardDetails == null);
        Assert.Equal(PR_CardState.HAND, card.currentState);
    }

    [Fact]
    public void DraggingAnAffordableCardIntoALanePlaysItAndPays()
    {
        StartMatch(1);
        var fuHao = InHand(c => c.Id == "fu-hao-general");
        // Lane(2) aims at the lane's middle slot, 7, yet the card lands in slot 6, the lane's
        // front-most free slot.
        Drag(OnScreen(fuHao.transform), Lane(2));
        Run("wait 1");
        Assert.Same(fuHao.Card, Core.myField.field.slots[6].character.card);
        Assert.Same(fuHao, Core.myField.slots[6].character);
        Assert.DoesNotContain(fuHao, MyHand.cardsInHand);
        // Playing it drops labor from 1 to 0 and leaves culture at 1.
        Assert.Equal((1, 0), (Core.mePlayerPres.player.Culture.Value, Core.mePlayerPres.player.Labor.Value));
    }

    [Fact]
    public void AnUnaffordableCardGoesBackToTheHand()
    {
        StartMatch(1);
        var curie = InHand(c => c.Id == "curie-the-pioneer");
        // This card costs more than the player holds, so the drop is refused, no slot is filled
        // and no culture is spent.
        Drag(OnScreen(curie.transform), Lane(0));
        Run("wait 1");
        Assert.Contains(curie, MyHand.cardsInHand);
        Assert.Equal(PR_CardState.HAND, curie.currentState);
        Assert.All(Core.myField.field.GetCharacters(), c => Assert.Null(c));
        Assert.Equal(1, Core.mePlayerPres.player.Culture.Value);

        var fuHao = InHand(c => c.Id == "fu-hao-general");
        var home = OnScreen(fuHao.transform);
        // Dragging back over the hand and cancelling the touch also returns the card and leaves
        // input idle.
        Run("down " + At(home), "move " + At(Lane(0)), "move " + At(home), "cancel " + At(home), "wait 1");
        Assert.Contains(fuHao, MyHand.cardsInHand);
        Assert.Equal(InputState.IDLE, Core.gameInput.CurrentInputState);
    }

    [Fact]
    public void ACostRaisedFromZeroShowsOnTheHandCard()
    {
        StartMatch(1);
        var fuHao = InHand(c => c.Id == "fu-hao-general");
        // At a culture cost of 0 the card's culture cost box is hidden.
        Assert.False(fuHao.cultureCostContainer.activeInHierarchy);
        var dearer = new CardCostModifier { Condition = c => true, Modifier = new CardCost { Culture = 1 } };
        Core.mePlayerPres.player.RegisterCardCostModifier(dearer, Core.myEvents);
        // One second is enough for the hand card to show the raised cost.
        Run("wait 1");
        Assert.True(fuHao.cultureCostContainer.activeInHierarchy);
        Assert.Equal("1", fuHao.cultureCostText.text);
    }

    [Fact]
    public void TappingTheEndTurnButtonHandsTheTurnToTheEnemy()
    {
        StartMatch(1);
        Tap(OnScreen(Core.EndTurn.transform));
        // Right after the tap the phase is PRESENTATION, before the enemy turn begins.
        Assert.Equal(GamePhase.PRESENTATION, Core.phase);
        Until(() => Core.phase == GamePhase.ENEMY_TURN);
        Until(() => Core.phase == GamePhase.MY_TURN);
        Run("wait 1.5");
        // After a full round the hand holds five cards, and both culture and labor are at 2.
        Assert.Equal(5, MyHand.cardsInHand.Count);
        Assert.Equal((2, 2), (Core.mePlayerPres.player.Culture.Value, Core.mePlayerPres.player.Labor.Value));
    }

    [Fact]
    public void TheEnemysTaoTeChingDrawingIntoAFullHandStillEndsItsTurn()
    {
        StartMatch(5);
        var enemy = Core.enemyPlayer;
        // The enemy obtains the feat made by CreateFeat(7, 0), and a 99 culture surcharge then
        // leaves it unable to pay for any card. Its hand is topped up to the limit one draw at a
        // time.
        Feats.CreateFeat(7, 0).OnObtain(Core.enemyEvents);
        enemy.player.RegisterCardCostModifier(new CardCostModifier { Condition = c => true, Modifier = new CardCost { Culture = 99 } }, Core.enemyEvents);
        while (enemy.hand.cardsInHand.Count < Core.MaximumHandCards) { Core.enemyField.DrawCard(); Run("wait 1"); }
        EndTurn();
        EndTurn();
        // Two rounds later the enemy's turns have still ended, and its hand is still at the limit.
        Assert.Equal(Core.MaximumHandCards, enemy.hand.cardsInHand.Count);
    }

    [Fact]
    public void TheEnemysTaoTeChingDrawsNothingOnATurnWhenItPlayedCards()
    {
        StartMatch(1);
        Feats.CreateFeat(7, 0).OnObtain(Core.enemyEvents);
        int onField = EnemyCardsOnField(), deck = Core.enemyPlayer.player.deck.cards.Count;
        // On a turn where the enemy places cards, its deck shrinks by just one.
        EndTurn();
        Assert.True(EnemyCardsOnField() > onField);
        Assert.Equal(deck - 1, Core.enemyPlayer.player.deck.cards.Count);
    }

    [Fact]
    public void FleetingFeatResourcesAreLostAtTheEndOfTheTurn()
    {
        StartMatch(15);
        Drag(OnScreen(InHand(c => c.Id == "bragging-bard").transform), Lane(0));
        Run("wait 2");
        EndTurn();
        EndTurn();
        Assert.Equal(3, Core.myField.field.featResources[0].art.fleeting);
        EndTurn();
        Assert.Equal(3, Core.myField.field.featResources[0].art.Value);
    }

    [Fact]
    public void TheEnemysFeatStandsInTheLaneFacingItsSlot()
    {
        StartMatch(1);
        var university = Core.featSlots[0].prFeat.feat;
        Assert.Equal("university", university.FeatId);
        // Lane 0 of the enemy field is given enough art, science and wisdom to buy the feat in
        // slot 0 on its turn.
        Core.enemyField.field.featResources[0] = new FeatResources { art = new Resource { stable = 5 }, science = new Resource { stable = 4 }, wisdom = new Resource { stable = 4 } };
        EndTurn();
        Assert.Equal(1, Core.enemyPlayer.player.FeatsBought);
        // Dividing the slot index by three gives the lane, so the feat from slot 0 stands in the
        // enemy's lane 2.
        Assert.Equal(2, university.FeatPlayedIndex / 3);
        Assert.Same(university, Core.enemyField.field.slots[university.FeatPlayedIndex].structure.feat);
    }

    [Fact]
    public void HoldingTheDeckShowsTheBuildingsInFrontUntilReleased()
    {
        StartMatch(1);
        var slot = Core.myField.slots[0];
        var deck = OnScreen(GameObject.Find("Deck").transform);
        Run("down " + At(deck), "wait 1");
        Assert.Equal(InputState.SHOWING_BUILDINGS, Core.gameInput.CurrentInputState);
        // Holding the deck puts the character containers at a larger z than the buildings, and
        // releasing it reverses the order.
        Assert.True(slot.characterContainer.position.z > slot.buildingContainer.position.z);
        Run("up " + At(deck), "wait 1");
        Assert.True(slot.characterContainer.position.z < slot.buildingContainer.position.z);
    }

    [Fact]
    public void TouchingAnOccupiedFieldSlotShowsWhatStandsThere()
    {
        StartMatch(1);
        // Takes the first enemy slot that has a structure and presses on it.
        int index = System.Array.FindIndex(Core.enemyField.field.slots, s => s.structure != null);
        var slot = Core.enemyField.slots[index];
        var card = slot.fieldSlot.structure.card;
        Run("down " + At(OnScreen(slot.transform)));
        Assert.Equal(InputState.FOCUSING_FIELD_SELECTOR, Core.gameInput.CurrentInputState);
        // Exactly one details panel opens, and it shows that slot's structure card and its name.
        var shown = Assert.Single(Core.cardDetails);
        Assert.Same(card, shown.Card);
        Assert.Equal(card.CardName, shown.cardName.text);
        Run("up 0 0");
        Assert.Empty(Core.cardDetails);
    }

    [Fact]
    public void TheScreenshotKeySavesABlankPng()
    {
        StartMatch(1);
        var working = Directory.GetCurrentDirectory();
        // The working directory is moved to dataPath for the key press and restored in finally, so
        // other tests keep the original directory.
        Directory.SetCurrentDirectory(dataPath);
        try
        {
            Directory.CreateDirectory("C:/Giants/Screenshots");
            Run("key R");
            var png = File.ReadAllBytes("C:/Giants/Screenshots/SavedScreen.png");
            // Only fixed bytes are compared: the first four, and the eight starting at offset 16.
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
            Assert.Equal(new byte[] { 0, 0, 5, 160, 0, 0, 10, 0 }, png.Skip(16).Take(8));
        }
        finally { Directory.SetCurrentDirectory(working); }
    }
}
