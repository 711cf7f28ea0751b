/*
 * Holds a player's Culture and Labor, each with stable and fleeting parts, along with hand, deck
 * and turn counters. It also keeps the list of card cost modifiers that feats add. GetCost builds
 * a card's cost from its own values plus every matching modifier. The resource checks and
 * RemoveResources use Value, which includes fleeting resources. PurgeFleeting ends the turn's
 * temporary resources and resets the play counter.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player {
    public Resource Culture;
    public Resource Labor;
    public int CultureProduction = 0;
    public int LaborProduction = 0;
    public int CultureFleetingProduction = 0;
    public int LaborFleetingProduction = 0;
    public Hand hand;
    public bool isMe;
    public Deck deck;
    public int cardPlayedThisTurnCounter = 0;
    public int FeatsBought = 0;
    /// <summary>
    /// Shared by every cost query. It changes only through the two methods below, each of which
    /// queues COST_MODIFIERS_CHANGED.
    /// </summary>
    private List<CardCostModifier> cardCostModifiers = new List<CardCostModifier>();

    public Player(bool isMe, Deck deck) {
        this.deck = deck;
        this.isMe = isMe;
    }

    public void RegisterCardCostModifier(CardCostModifier newModifier, FieldEvents events) {
        cardCostModifiers.Add(newModifier);
        events.FireEvent(GameEvent.COST_MODIFIERS_CHANGED);
    }

    public void UnRegisterCardCostModifier(CardCostModifier modifier, FieldEvents events) {
        // The modifier is matched by List.Remove's equality check, so the instance that was
        // registered should be passed in.
        cardCostModifiers.Remove(modifier);
        events.FireEvent(GameEvent.COST_MODIFIERS_CHANGED);
    }

    /// <summary>
    /// Adds the CardCost of every modifier whose Condition accepts the card, then floors each part
    /// at 0. A 1-culture idea under Parthenon costs 0. Because the floor comes last, -1 and +1 from
    /// two modifiers cancel out.
    /// </summary>
    public CardCost GetCost(Card card) {
        CardCost cost = new CardCost() { Culture = card.CultureCost, Labor = card.LaborCost };
        for(int i = 0; i < cardCostModifiers.Count; i++) {
            CardCostModifier costFilter = cardCostModifiers[i];
            if( costFilter.Condition(card)) {
                cost += costFilter.Modifier;
            }
        }
        if(cost.Culture < 0 ) {
            cost.Culture = 0;
        }
        if(cost.Labor < 0) {
            cost.Labor = 0;
        }
        return cost;
    }

    /// <summary>
    /// Compares against Value, so fleeting resources count toward what the player can afford.
    /// </summary>
    public bool HasResources(int culture, int labor) {
        if(this.Culture.Value < culture) {
            return false;
        }
        if(this.Labor.Value < labor) {
            return false;
        }
        return true;
    }

    public bool HasResourcesToPlay(CardCost cardCost) {
        if(this.Culture.Value < cardCost.Culture) {
            return false;
        }
        if(this.Labor.Value < cardCost.Labor) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Removes nothing if either resource is short: it logs and returns. A successful removal
    /// spends fleeting before stable; for example, Culture with stable 2 and fleeting 1, minus 2,
    /// ends with stable 1 and fleeting 0.
    /// </summary>
    public void RemoveResources(int cultureToRemove, int laborToRemove) {
        if(this.Culture.Value < cultureToRemove || this.Labor.Value < laborToRemove) {
            Debug.LogError("Not Enough Resources");
            return;
        }
        this.Culture = this.Culture - cultureToRemove;
        this.Labor = this.Labor - laborToRemove;
    }


    /// <summary>
    /// Stable resources are kept. Resetting the counter here matters to Tao Te Ching, which reads
    /// it at END_TURN.
    /// </summary>
    public void PurgeFleeting() {
        this.Labor.fleeting = 0;
        this.Culture.fleeting = 0;
        this.cardPlayedThisTurnCounter = 0;
    }
}
