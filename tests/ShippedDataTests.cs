/*
 * Checks the shipped data files against the objects the game builds from them: cards dealt into
 * both decks, and feats dealt in FeatOrder.
 */
using System;
using System.IO;
using Xunit;

public class ShippedDataTests : World
{
    /// <summary>
    /// Asserts the line exists, with the id as the failure message, then parses it as an integer,
    /// so a non-numeric value throws.
    /// </summary>
    static int Value(WinoGroup group, string id) { Assert.True(group.FindLine(id, out var line), id); return int.Parse(line.value); }

    [Fact]
    public void EveryDeckEntryIsACardWithTheFilesCostsAndOutput()
    {
        var log = new StringWriter();
        var console = Console.Out;
        // Console output is captured during loading, and the final assertion requires it to be
        // empty; finally restores the original writer.
        Console.SetOut(log);
        try
        {
            Cards.Initialize();
            var file = VelmeDor.GetDataFile("cards");
            foreach (var deckName in new[] { "my-deck", "enemy-deck" })
            {
                var deck = DeckLoader.LoadDeck(deckName);
                Assert.Equal(29, deck.cards.Count);
                // Drains the deck so that every card is checked against its group in the cards
                // file.
                while (deck.cards.Count > 0)
                {
                    var card = deck.Draw();
                    Assert.True(file.FindGroup(card.Id, out var group), card.Id);
                    Assert.Equal((Value(group, "culture-cost"), Value(group, "labor-cost")), (card.CultureCost, card.LaborCost));
                    // IDEA cards have no output to check.
                    if (card.CardType != CardType.IDEA)
                        Assert.Equal(Value(group, "output"), card.ResourceProduction.currentValue);
                }
                // Drawing from an empty deck gives null.
                Assert.Null(deck.Draw());
            }
        }
        finally { Console.SetOut(console); }
        Assert.Equal("", log.ToString());
    }

    [Fact]
    public void EveryDealtFeatIsKnownAndCostsTheIncrementMoreForEachStep()
    {
        Feats.Initialize();
        var file = VelmeDor.GetDataFile("feats");
        Assert.Equal(7, Feats.FeatOrder.Count);
        for (int step = 0; step < Feats.FeatOrder.Count; step++)
        {
            var feat = Feats.CreateNextFeat(step);
            Assert.True(file.FindGroup(feat.FeatId, out var group), feat.FeatId);
            // The cost rises by 3 for each step, so step 0 costs the file value and step 6 costs
            // that value plus 18.
            Assert.Equal(Value(group, "cost") + 3 * step, feat.Cost);
            // A freshly dealt feat has no slot yet.
            Assert.Equal(-1, feat.FeatSlotIndex);
        }
    }
}
