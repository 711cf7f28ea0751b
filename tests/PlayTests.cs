/*
 * Drives real matches by drags and checks how ideas, characters, activated abilities and feats
 * change resources, hands and the field. Each test relies on its seed dealing the card ids it
 * looks up. It plays those cards in sequence and waits between drags so each play's effects finish
 * before the next assert.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : HostRun
{
    static Player Me => Core.mePlayerPres.player;

    [Fact]
    public void IdeasAreCastGloballyOnALaneOrOnAFieldSlot()
    {
        StartMatch(2140);
        // The first idea is dropped on a lane. Eight seconds let it resolve before culture and
        // labor are read as 6 each and the hand as six cards.
        Drag(OnScreen(InHand(c => c.Id == "hackerman").transform), Lane(1));
        Run("wait 8");
        Assert.Equal((6, 6), (Me.Culture.Value, Me.Labor.Value));
        Assert.Equal(6, MyHand.cardsInHand.Count);

        var enemy = Core.enemyField.field;
        int target = System.Array.FindIndex(enemy.slots, s => s.character != null);
        var victim = enemy.slots[target].character.card;
        // This idea is dropped straight onto the enemy slot holding the first enemy character, and
        // that character then leaves the field.
        Drag(OnScreen(InHand(c => c.Id == "execute").transform), OnScreen(Core.enemyField.slots[target].transform));
        Run("wait 4");
        Assert.DoesNotContain(enemy.GetCharacters(), c => c != null && c.card == victim);
        // Labor falls from 6 to 3 for that play.
        Assert.Equal(3, Me.Labor.Value);

        var plato = InHand(c => c.Id == "plato-the-ideal");
        Drag(OnScreen(plato.transform), Lane(0));
        Run("wait 2");
        // The third idea goes onto the lane where the character was just placed. Afterwards
        // culture is 4, labor 0, and that character's production is 1.
        Drag(OnScreen(InHand(c => c.Id == "arrow-storm").transform), Lane(0));
        Run("wait 4");
        Assert.Equal((4, 0), (Me.Culture.Value, Me.Labor.Value));
        Assert.Equal(1, plato.Card.ResourceProduction.currentValue);
    }

    [Fact]
    public void AnIdeaCountsOnceAmongTheCardsPlayedThisTurn()
    {
        StartMatch(10);
        Drag(OnScreen(InHand(c => c.Id == "hackerman").transform), Lane(1));
        Run("wait 5");
        var newton = InHand(c => c.Id == "newton-brilliant");
        Drag(OnScreen(newton.transform), Lane(0));
        Run("wait 2");
        // An idea and this character played in the same turn leave its production at 2.
        Assert.Equal(2, newton.Card.ResourceProduction.currentValue);
    }

    [Fact]
    public void ARestedCharactersAbilityIsActivatedByDraggingOntoItsAction()
    {
        StartMatch(1);
        Drag(OnScreen(InHand(c => c.Id == "hackerman").transform), Lane(1));
        Run("wait 5");
        var curie = InHand(c => c.Id == "curie-the-pioneer");
        Drag(OnScreen(curie.transform), Lane(0));
        Run("wait 2");
        Assert.Same(curie, Core.myField.slots[0].character);
        // The ability is used on the following turn, after a full round has passed.
        EndTurn();

        int before = curie.Card.ResourceProduction.currentValue;
        var slot = OnScreen(Core.myField.slots[0].transform);
        // Holding on the slot for 0.6 seconds switches input to validating the activated action.
        Run("down " + At(slot), "wait 0.6");
        Assert.Equal(InputState.VALIDATING_ACTIVATED_ACTION, Core.gameInput.CurrentInputState);
        var action = OnScreen(curie.GetComponentInChildren<PR_ActivatedAction>().transform);
        // Dropping on the action uses it: production falls by 1, EffectUsed is set, and the action
        // object is removed.
        Run("move " + At(action), "up " + At(action), "wait 1");
        Assert.Equal(before - 1, curie.Card.ResourceProduction.currentValue);
        Assert.True(curie.Card.EffectUsed);
        Assert.Null(curie.GetComponentInChildren<PR_ActivatedAction>());
    }

    [Fact]
    public void AFeatIsRefusedWithoutResourcesAndBoughtOnceItsLaneHasPaidForIt()
    {
        StartMatch(18);
        var parthenon = Core.featSlots[0].prFeat;
        Assert.Equal("parthenon", parthenon.feat.FeatId);
        Drag(OnScreen(parthenon.transform), Lane(0));
        // Buying while the lane has not paid shows the refusal message, and the feat stays in its
        // slot.
        Until(() => Core.bigMessage.gameObject.activeInHierarchy && Core.bigMessage.text == "Not enough resources!", 2);
        Run("wait 2.5");
        Assert.Equal(PR_FeatState.IN_GAME, parthenon.featState);
        Assert.Same(parthenon, Core.featSlots[0].prFeat);

        Drag(OnScreen(InHand(c => c.Id == "excited-explorer").transform), Lane(0));
        Run("wait 2");
        EndTurn();
        Drag(OnScreen(InHand(c => c.Id == "patient-pythia").transform), Lane(0));
        Run("wait 2");
        EndTurn();
        EndTurn();
        EndTurn();
        // After four turn ends with both characters in lane 0, its feat resources total 6.
        Assert.Equal(6, Core.myField.field.featResources[0].GetTotalResources());
        Drag(OnScreen(parthenon.transform), Lane(0));
        // Once the feat is bought, another feat takes slot 0 and this one moves onto the field.
        // The feat count goes to 1 and lane 0's feat resources reset to 0.
        Until(() => Core.featSlots[0].prFeat != parthenon, 10);
        Assert.Equal(PR_FeatState.IN_FIELD, parthenon.featState);
        Assert.Same(parthenon.feat, Core.myField.field.slots[parthenon.feat.FeatPlayedIndex].structure.feat);
        Assert.Equal(1, Me.FeatsBought);
        Assert.Equal(0, Core.myField.field.featResources[0].GetTotalResources());
    }
}
