/*
 * Checks Resource arithmetic, where a value is split into a stable part and a fleeting part. Also
 * checks how Player applies card cost modifiers, tests affordability, spends resources and clears
 * fleeting amounts. The cost test reaches its player through the Hubs helper inherited from World,
 * registers modifiers against that hub and reads the adjusted costs back.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EconomyTests : World
{
    [Fact]
    public void SpendingTakesFleetingBeforeStableAndAddingRaisesStable()
    {
        var culture = new Resource { stable = 3, fleeting = 1 };
        // Taking 2 from 3 stable and 1 fleeting spends the fleeting point first and then one
        // stable, leaving 2 and 0.
        Assert.Equal((2, 0), ((culture - 2).stable, (culture - 2).fleeting));
        Assert.Equal((3, 0), ((culture - 1).stable, (culture - 1).fleeting));
        // Adding raises only the stable part: 3 + 2 gives 5 stable, fleeting stays 1, and Value is
        // 6.
        Assert.Equal((5, 1, 6), ((culture + 2).stable, (culture + 2).fleeting, (culture + 2).Value));
        var sum = culture + new Resource { stable = 1, fleeting = 2 };
        Assert.Equal((4, 3), (sum.stable, sum.fleeting));
    }

    [Fact]
    public void CostModifiersThatMatchAddUpAndEachPartIsFlooredAtZero()
    {
        var (me, _) = Hubs();
        var player = me.match.myPlayer;
        var idea = new Card { CardType = CardType.IDEA, CultureCost = 1, LaborCost = 1 };
        var character = new Card { CardType = CardType.CHARACTER, CultureCost = 2, LaborCost = 0 };
        var cheaperIdeas = new CardCostModifier { Condition = c => c.CardType == CardType.IDEA, Modifier = new CardCost { Culture = -2 } };
        player.RegisterCardCostModifier(cheaperIdeas, me);
        player.RegisterCardCostModifier(new CardCostModifier { Condition = c => true, Modifier = new CardCost { Culture = 1, Labor = -1 } }, me);

        // Both modifiers match the idea, so culture is 1 - 2 + 1 = 0 and labor 1 - 1 = 0. For the
        // character only the second one applies: culture 2 + 1 = 3, and labor 0 - 1 is floored at
        // 0.
        Assert.Equal((0, 0), (player.GetCost(idea).Culture, player.GetCost(idea).Labor));
        Assert.Equal((3, 0), (player.GetCost(character).Culture, player.GetCost(character).Labor));
        player.UnRegisterCardCostModifier(cheaperIdeas, me);
        // Without the idea discount, culture is 1 + 1 = 2.
        Assert.Equal((2, 0), (player.GetCost(idea).Culture, player.GetCost(idea).Labor));
    }

    [Fact]
    public void RemovingRefusesWhenShortAndOtherwiseSpendsFleetingFirst()
    {
        var player = new Player(true, new Deck()) { Culture = new Resource { stable = 2, fleeting = 1 }, Labor = new Resource { stable = 1 } };
        Assert.True(player.HasResources(3, 1));
        // Labor 2 is more than the one stable labor held, so the cost is refused.
        Assert.False(player.HasResourcesToPlay(new CardCost { Culture = 1, Labor = 2 }));

        // Asking for 2 labor with only 1 held changes nothing, as the next assert shows.
        player.RemoveResources(3, 2);
        Assert.Equal((2, 1, 1), (player.Culture.stable, player.Culture.fleeting, player.Labor.stable));

        // Culture 2 takes the fleeting point first and then one stable, leaving 1 and 0, and labor
        // drops to 0.
        player.RemoveResources(2, 1);
        Assert.Equal((1, 0, 0), (player.Culture.stable, player.Culture.fleeting, player.Labor.stable));
    }

    [Fact]
    public void PurgingDropsOnlyFleetingAndTheTurnsPlayCount()
    {
        var player = new Player(true, new Deck()) { Culture = new Resource { stable = 2, fleeting = 3 }, Labor = new Resource { fleeting = 1 }, cardPlayedThisTurnCounter = 2 };
        // Stable culture stays at 2, while fleeting culture, the fleeting labor and the
        // played-card counter all go to 0.
        player.PurgeFleeting();
        Assert.Equal((2, 0, 0, 0), (player.Culture.stable, player.Culture.fleeting, player.Labor.Value, player.cardPlayedThisTurnCounter));
    }
}
