/*
 * A player's cards in hand, starting with an empty list.
 */
using System.Collections.Generic;

public class Hand {
    public List<Card> cards;

    public Hand() {
        this.cards = new List<Card>();
    }

}
