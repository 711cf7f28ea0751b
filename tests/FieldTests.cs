/*
 * Checks Field's slot rules and feat payments. Slots are numbered lane by lane, three per lane, so
 * lane 1 is slots 3 to 5 and lane 2 is slots 6 to 8. Placement lookups, destruction with its
 * CHARACTER_MOVED reports, and the per-lane caps on feat resources are all asserted against those
 * indexes.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FieldTests : World
{
    /// <summary>
    /// Builds a bare character card that produces a fixed amount of one resource type.
    /// </summary>
    static Card Producer(string id, ResourceType type, int value) =>
        new Card { Id = id, CardType = CardType.CHARACTER, ResourceProduction = new CardResource { resourceType = type, baseValue = value, currentValue = value } };

    [Fact]
    public void PlacementTakesTheFrontMostFreeSlotOfTheLane()
    {
        CoreSettings();
        var field = new Field();
        Assert.Equal(3, field.GetAvailableCharacterIndex(1));
        field.slots[3].character = new Character();
        field.slots[5].character = new Character();
        // Slot 3 is taken, so slot 4 is next; slot 5 being filled does not change the answer.
        Assert.Equal(4, field.GetAvailableCharacterIndex(1));
        field.slots[4].character = new Character();
        // With all three slots of lane 1 full, the lookup gives -1, and an empty lane also gives
        // -1 for its first character.
        Assert.Equal(-1, field.GetAvailableCharacterIndex(1));
        Assert.Equal(3, field.GetFirstCharacterInLane(1));
        Assert.Equal(-1, field.GetFirstCharacterInLane(0));
        field.slots[6].structure = new Structure(Producer("b", ResourceType.LABOR, 1));
        // Structures use the same numbering: with slot 6 built on, lane 2 offers slot 7.
        Assert.Equal(7, field.GetAvailableStructureIndex(2));
    }

    [Fact]
    public void DestroyingACharacterPacksTheLaneForwardAndReportsEachMove()
    {
        CoreSettings();
        var (me, _) = Hubs();
        var moves = new List<(string, int, int)>();
        me.RegisterEvent(GameEvent.CHARACTER_MOVED, (match, args) =>
        {
            var a = (CharacterMovedArgs)args;
            moves.Add((a.movedCard.Id, a.fromFieldIndex, a.toFieldIndex));
            return PR_Wait.Instant;
        });
        var field = me.match.myField;
        for (int i = 0; i < 3; i++) field.slots[3 + i].character = new Character { card = Producer("c" + i, ResourceType.ART, 1) };

        // Destroying the front character shifts c1 from 4 to 3 and c2 from 5 to 4, raising one
        // CHARACTER_MOVED per move in lane order.
        field.DestroyCharacter(3, me);
        Assert.Equal(new[] { ("c1", 4, 3), ("c2", 5, 4) }, moves);
        Assert.Equal(new[] { "c1", "c2" }, new[] { field.slots[3].character.card.Id, field.slots[4].character.card.Id });
        Assert.Null(field.slots[5].character);

        moves.Clear();
        field.slots[5].character = new Character { card = Producer("c3", ResourceType.ART, 1) };
        // Destroying a middle slot shifts only the characters behind it, so the front one stays
        // put.
        field.DestroyCharacter(4, me);
        Assert.Equal(new[] { ("c3", 5, 4) }, moves);
        Assert.Equal("c1", field.slots[3].character.card.Id);
    }

    [Fact]
    public void FeatPaymentsLeaveRoomForEachRequiredTypeNotYetPaid()
    {
        var field = new Field();
        var pyramids = new Feat { Cost = 9, RequiredResourceTypes = new[] { ResourceType.ART, ResourceType.SCIENCE } };
        // The cost is 9 with two required types, so art stops at 8 and one point is left for
        // science, which has not been paid yet.
        field.AddArt(10, 0, pyramids);
        Assert.Equal(8, field.featResources[0].art.Value);
        // Art is already at its cap, so more art adds nothing.
        field.AddArt(5, 0, pyramids);
        Assert.Equal(8, field.featResources[0].art.Value);
        // The last point goes to science as fleeting, bringing the total up to the cost of 9.
        field.AddScience(5, 0, pyramids, true);
        Assert.Equal((0, 1), (field.featResources[0].science.stable, field.featResources[0].science.fleeting));
        Assert.Equal(9, field.featResources[0].GetTotalResources());

        var democracy = new Feat { Cost = 8, RequiredResourceTypes = new[] { ResourceType.WISDOM } };
        field.AddArt(4, 1, democracy);
        Assert.Equal(4, field.featResources[1].art.Value);
        // Wisdom is capped at what the cost still allows: 8 minus the 4 art already paid is 4.
        field.AddWisdom(9, 1, democracy);
        Assert.Equal(4, field.featResources[1].wisdom.Value);
        // A negative amount adds nothing, so lane 2 stays at 0.
        field.AddWisdom(-2, 2, democracy);
        Assert.Equal(0, field.featResources[2].wisdom.Value);

        // Purging drops the single fleeting science point, leaving 8 in total and no science at
        // all.
        field.PurgeFleetingResources();
        Assert.Equal(8, field.featResources[0].GetTotalResources());
        Assert.False(field.featResources[0].HasResourceOfType(ResourceType.SCIENCE));
    }
}
