/*
 * Each data line names a card and its copy count, so "ace -> 4" adds "ace" four times. int.Parse
 * throws on a missing or non-numeric count.
 */
using UnityEngine;

public class DeckLoader
{
    public static Deck LoadDeck(string deckName)
    {
        var deck = new Deck();
        var lines = VelmeDor.GetDataFile(deckName).GetAllLines();

        for (int i = 0; i < lines.Count; i++)
        {
            var card = lines[i].id;
            var howManyTimes = int.Parse(lines[i].value);
            for (int j = 0; j < howManyTimes; j++)
            {
                deck.cards.Add(card);
            }
        }
        return deck;
    }

}
