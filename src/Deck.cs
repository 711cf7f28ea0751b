/*
 * An ordered list of card ids that is drawn from the front.
 */
using System.Collections.Generic;

public class Deck {
    public List<string> cards = new List<string>();

    /// <summary>
    /// Returns the same deck so that creating and shuffling can be chained in one call.
    /// </summary>
    public Deck ShuffleDeck() {
        cards.Shuffle();
        return this;
    }

    public Card Draw() {
        // On an empty deck Draw returns null and leaves the list unchanged.
        if(cards.Count <= 0) {
            return null;
        }
        Card card = Cards.GetCardById(cards[0]);
        cards.RemoveAt(0);
        return card;
    }
}
