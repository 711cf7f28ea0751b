/*
 * Checks PlayBuilder, which turns a hub's hand into scored plays. GenerateAllPlays pairs each card
 * with targets, and FilterByCost drops cards the player can't pay. The Evaluate steps filter
 * targets or adjust each play's bias, and AddEmptyPlay adds a STOP_PLAYING entry. The report and
 * the top-play getters then read the result. Each step returns the builder, and the tests chain
 * them in this order.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayBuilderTests : World
{
    /// <summary>
    /// Builds an initialized card with AI bias 1 and, if a type is given, a produced resource with
    /// base value 1.
    /// </summary>
    static Card Make(string id, CardType type, int culture, int labor, ResourceType produces = ResourceType.NONE, PlayMode mode = PlayMode.FIELD, bool harmful = false)
    {
        var card = new Card { Id = id, CardName = id, CardType = type, CultureCost = culture, LaborCost = labor, PlayMode = mode };
        if (produces != ResourceType.NONE) card.ResourceProduction = new CardResource { resourceType = produces, baseValue = 1 };
        card.AI.Bias = 1;
        card.AI.IsHarmful = harmful;
        card.Initialize();
        return card;
    }

    [Fact]
    public void UnaffordableCardsAndUselessTargetsAreFilteredOut()
    {
        CoreSettings();
        var (me, enemy) = Hubs();
        var player = me.match.myPlayer;
        // The player can pay 2 culture and 1 labor, and the labor is only fleeting.
        player.Culture.stable = 2;
        player.Labor.fleeting = 1;
        var tooDear = Make("dear", CardType.CHARACTER, 3, 0, ResourceType.CULTURE);
        var building = Make("mill", CardType.BUILDING, 0, 1, ResourceType.LABOR);
        var storm = Make("storm", CardType.IDEA, 0, 1, mode: PlayMode.TARGET_LANE, harmful: true);
        var boost = Make("boost", CardType.IDEA, 1, 0, mode: PlayMode.TARGET_FIELD_SLOT);
        player.hand.cards.AddRange(new[] { tooDear, building, storm, boost });
        // Filling slots 0 to 2 with buildings leaves lane 0 no room for another structure.
        for (int i = 0; i < 3; i++) me.match.myField.slots[i].structure = new Structure(Make("s" + i, CardType.BUILDING, 0, 0, ResourceType.LABOR));
        enemy.match.myField.slots[6].character = new Character { card = Make("foe", CardType.CHARACTER, 0, 0, ResourceType.ART) };
        me.match.myField.slots[4].character = new Character { card = Make("friend", CardType.CHARACTER, 0, 0, ResourceType.ART) };

        var playable = new PlayBuilder(me).GenerateAllPlays().FilterByCost().EvaluateTarget().GetPlayableCards();
        // The dear card costs 3 culture against the 2 held and is dropped. Each of the other cards
        // keeps at least one target.
        Assert.Equal(new[] { "mill", "storm", "boost" }, playable.Select(c => c.Id));

        var builder = new PlayBuilder(me).GenerateAllPlays().FilterByCost().EvaluateTarget();
        var report = builder.GetReport();
        Assert.DoesNotContain("dear", report);
        // The building is offered in two lanes only, because lane 0's structure slots are full.
        Assert.Equal(2, report.Split('\n').Count(l => l.StartsWith("mill")));
        // The harmful storm keeps only lane 0, the lane facing the enemy character in slot 6,
        // which is in the enemy's lane 2.
        Assert.Equal(new[] { "storm\t0" }, report.Split('\n').Where(l => l.StartsWith("storm")).Select(l => l.Substring(0, 7)));
        // Boost, aimed at a field slot, keeps only slot 4, where the player's own character
        // stands.
        Assert.Equal(new[] { "boost\t4" }, report.Split('\n').Where(l => l.StartsWith("boost")).Select(l => l.Substring(0, 7)));
    }

    [Fact]
    public void ProducersOfAMissingFeatResourceAreFavouredAndStoppingWinsWhenPoor()
    {
        CoreSettings();
        var (me, _) = Hubs();
        // Lane 0's feat needs art, lane 1's needs science and wisdom, and lane 2's needs science.
        me.match.center.SetFeat(0, new Feat { RequiredResourceTypes = new[] { ResourceType.ART } });
        me.match.center.SetFeat(1, new Feat { RequiredResourceTypes = new[] { ResourceType.SCIENCE, ResourceType.WISDOM } });
        me.match.center.SetFeat(2, new Feat { RequiredResourceTypes = new[] { ResourceType.SCIENCE } });
        var player = me.match.myPlayer;
        player.Culture.stable = 5;
        player.hand.cards.Add(Make("poet", CardType.CHARACTER, 1, 0, ResourceType.ART));
        var report = new PlayBuilder(me).GenerateAllPlays().FilterByCost().EvaluateTarget().EvaluateProduction().AddEmptyPlay().GetReport();
        // The art producer scores 5 in lane 0, whose feat requires art, but keeps its base bias of
        // 1 in lane 1.
        Assert.Contains("poet\t0\t5", report);
        Assert.Contains("poet\t1\t1", report);
        // The empty play is listed with target 0 and bias -97 while the player holds 5 culture.
        Assert.Contains("STOP_PLAYING\t0\t-97", report);

        player.hand.cards.Add(Make("giant", CardType.CHARACTER, 1, 0, ResourceType.CULTURE));
        player.hand.cards[1].Giant = true;
        // The second card is marked Giant, yet after the giant and custom-bias step the top play
        // is still the art producer in lane 0 at bias 5.
        var top = new PlayBuilder(me).GenerateAllPlays().FilterByCost().EvaluateTarget().EvaluateProduction().EvaluateGiantAndCustomBias().AddEmptyPlay().GetTopPlay();
        Assert.Equal(("poet", 0, 5), (top.card.Id, top.target, top.bias));

        var picks = Enumerable.Range(0, 20).Select(_ => new PlayBuilder(me).GenerateAllPlays().FilterByCost().EvaluateTarget().EvaluateProduction().AddEmptyPlay().GetTopPlayRandom(3));
        // Twenty random picks from the top three are not all the same play, so the choice is not
        // always the highest scored.
        Assert.True(picks.Select(p => (p.card.Id, p.target)).Distinct().Count() > 1);

        player.Culture.stable = 0;
        // With no culture both cards are filtered out, and GetTopPlayRandom gives null.
        var stop = new PlayBuilder(me).GenerateAllPlays().FilterByCost().EvaluateTarget().AddEmptyPlay().GetTopPlayRandom(3);
        Assert.Null(stop);
    }
}
