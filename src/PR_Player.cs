/*
 * Binds a model Player to its hand and to two resource counters, and keeps the counters in step
 * with the model. Initialize wires the hand, resets resources and production, and registers
 * handlers on the field events. Production is rebuilt from the field on those events. Each
 * resource change starts counter animations that diff from the last shown culture and labor.
 * Methods that change resources return waits that complete only when both animations finish, and
 * during the local player's turn Update flags which cards can be played.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PR_Player : MonoBehaviour
{
    /// <summary>
    /// Cap used by the Increment methods: a gain is cut so that Value does not go past it.
    /// </summary>
    public static int maxResources = 10;

    public Player player;
    public PR_Hand hand;
    public PR_ResourceProgression cultureProgression;
    public PR_ResourceProgression laborProgression;

    /// <summary>
    /// Values last sent to the counters. Every animation diffs from these and then overwrites them;
    /// without the overwrite, changes would be replayed or missed.
    /// </summary>
    private Resource lastCulture;
    private Resource lastLabor;

    public void Initialize(Player player, FieldEvents events)
    {
        this.player = player;
        hand.Initialize();
        this.player.hand = hand.hand;
        player.Culture.stable = 0;
        player.Labor.stable = 0;
        // Production starts at 1 per resource, the same base that CalculateProduction resets to.
        player.CultureProduction = 1;
        player.LaborProduction = 1;

        events.RegisterEvent(GameEvent.PRODUCTION_CHANGED, CalculateProduction);
        events.RegisterEvent(GameEvent.BASE_RESOURCES_CHANGED, OnUpdateCultureAndLabor);
        events.RegisterEvent(GameEvent.CHARACTER_DESTROYED, CalculateProduction);
        events.RegisterEvent(GameEvent.CHARACTER_BUFFED, CalculateProduction);

        // The counters are mirrored for the player who is not local.
        cultureProgression.Initialize(!player.isMe);
        laborProgression.Initialize(!player.isMe);
        cultureProgression.UpdateProduction(player.CultureProduction);
        laborProgression.UpdateProduction(player.LaborProduction);
        StartCoroutine(cultureProgression.UpdateQuantity(default, player.Culture));
        StartCoroutine(laborProgression.UpdateQuantity(default, player.Labor));

        lastLabor = player.Labor;
        lastCulture = player.Culture;
    }

    private void Update()
    {
        // Runs each frame only for the local player during its turn. Every hand card, every card
        // in the detail list and the hand detail card is marked legal when the AI's playable list
        // contains its Card.
        if (player.isMe && PR_Core.instance.phase == GamePhase.MY_TURN)
        {
            List<Card> playableCards = PR_Core.instance.myAI.GetPlayableCards();
            for (int i = 0; i < hand.cardsInHand.Count; i++)
            {
                PR_Card card = hand.cardsInHand[i];
                if (playableCards.Contains(card.Card))
                {
                    card.SetActionLegal(true);
                }
                else
                {
                    card.SetActionLegal(false);
                }
            }

            for (int i = 0; i < PR_Core.instance.cardDetails.Count; i++)
            { 
                PR_Card card = PR_Core.instance.cardDetails[i]; 
                    card.SetActionLegal(playableCards.Contains(card.Card)); 
            } 

            if (PR_Core.instance.handCardDetails != null)
            {
                PR_Core.instance.handCardDetails.SetActionLegal(playableCards.Contains(PR_Core.instance.handCardDetails.Card));
            }
        }
    }

    public void IncrementCulture(int ammount = 1)
    {
        // Example: with Value 8, ammount 5 and the cap 10, ammount becomes 2.
        if (player.Culture.Value + ammount > maxResources)
        {
            ammount = maxResources - player.Culture.Value;
        }
        player.Culture += ammount;
    }

    public void IncrementFleetingCulture(int ammount = 1)
    {
        // The check uses the full Value, so fleeting gains share the same cap.
        if (player.Culture.Value + ammount > maxResources)
        {
            ammount = maxResources - player.Culture.Value;
        }
        player.Culture.fleeting += ammount;
    }

    public void IncrementLabor(int ammount = 1)
    {
        if (player.Labor.Value + ammount > maxResources)
        {
            ammount = maxResources - player.Labor.Value;
        }
        player.Labor += ammount;
    }

    public void IncrementFleetingLabor(int ammount = 1)
    {
        if (player.Labor.Value + ammount > maxResources)
        {
            ammount = maxResources - player.Labor.Value;
        }
        player.Labor.fleeting += ammount;
    }

    /// <summary>
    /// Handler for BASE_RESOURCES_CHANGED that animates both counters from the last shown values to
    /// the current ones.
    /// </summary>
    public PR_Wait OnUpdateCultureAndLabor(GameMatch match, object args)
    {
        PR_Wait allWait = new PR_Wait();
        PR_Wait cultureWait = new PR_Wait();
        PR_Wait laborWait = new PR_Wait();
        // Whichever wait finishes second sees the other one done and completes allWait, so allWait
        // ends once both animations end, in either order.
        cultureWait.SetOnDone(() =>
        {
            if(laborWait.IsDone())
            {
                allWait.Done();
            }
        });

        laborWait.SetOnDone(() =>
        {
            if(cultureWait.IsDone())
            {
                allWait.Done();
            }
        });

        StartCoroutine(cultureProgression.UpdateQuantity(lastCulture, player.Culture, cultureWait));
        StartCoroutine(laborProgression.UpdateQuantity(lastLabor, player.Labor, laborWait));

        // Saved after the coroutines start, so the next diff begins from what these animations
        // show.
        lastLabor = player.Labor;
        lastCulture = player.Culture;
        return allWait;
    }

    /// <summary>
    /// Handler for the production, character destroyed and buff events; it rebuilds production from
    /// scratch.
    /// </summary>
    public PR_Wait CalculateProduction(GameMatch match, object args)
    {
        Field myField = match.myField;
        // Reset
        player.CultureProduction = 1;
        player.LaborProduction = 1;
        player.CultureFleetingProduction = 0;
        player.LaborFleetingProduction = 0;

        // Example: two non-fleeting labor characters producing 2 each give LaborProduction 1 + 2 +
        // 2 = 5.
        Character[] characters = myField.GetCharacters();
        Structure[] structures = myField.GetStructures();

        for (int i = 0; i < characters.Length; i++)
        {
            if (characters[i] != null)
            {
                Character character = characters[i];
                AddUpProduction(character.card);
            }
        }

        for (int i = 0; i < structures.Length; i++)
        {
            if (structures[i] != null)
            {
                 Structure structure = structures[i];
                // Structures without a card add nothing.
                if (structure.card != null)
                    AddUpProduction(structure.card);
            }
        }

        cultureProgression.UpdateProduction(player.CultureProduction);
        laborProgression.UpdateProduction(player.LaborProduction);

        // There is no animation to wait for, so the shared completed wait is returned.
        return PR_Wait.Instant;
    }

    public void AddUpProduction(Card card)
    { 
        // Fleeting cards feed the fleeting totals. Resource types other than labor and culture add
        // to neither total.
        int buff = card.ResourceProduction.currentValue;
        if (card.Attributes.Contains(CardAttribute.FLEETING))
        {
            if(card.ResourceProduction.resourceType == ResourceType.LABOR)
            {
                player.LaborFleetingProduction +=  buff;
            }
            else if (card.ResourceProduction.resourceType == ResourceType.CULTURE)
            {
                 player.CultureFleetingProduction +=  buff;
            }
        }
        else
        {
            if(card.ResourceProduction.resourceType == ResourceType.LABOR)
            {
                player.LaborProduction +=  buff;
            }
            else if (card.ResourceProduction.resourceType == ResourceType.CULTURE)
            {
                 player.CultureProduction +=  buff;
            }
        } 
    }

    public PR_Wait PayForCost(Card card)
    {
        CardCost cost = player.GetCost(card);
        // Pays the cost that the player model reports for this card.
        return RemoveResources(cost.Culture, cost.Labor); 
    }

    public PR_Wait RemoveResources(int culture, int labor)
    { 
        // The model is charged first, then both counters animate down. The returned wait completes
        // when both are done, as in OnUpdateCultureAndLabor.
        player.RemoveResources(culture, labor);

        PR_Wait globalWait = new PR_Wait();
        PR_Wait laborWait = new PR_Wait();
        PR_Wait cultureWait = new PR_Wait();
        laborWait.SetOnDone(() =>
        {
            if(cultureWait.IsDone())
            {
                globalWait.Done();
            }
        });

        cultureWait.SetOnDone(() =>
        {
            if(laborWait.IsDone())
            {
                globalWait.Done();
            }
        });

        StartCoroutine(cultureProgression.UpdateQuantity(lastCulture, player.Culture, cultureWait));
        StartCoroutine(laborProgression.UpdateQuantity(lastLabor, player.Labor, laborWait));
        lastLabor = player.Labor;
        lastCulture = player.Culture;
        return globalWait;
    }

    public void PurgeFleeting()
    {
        // These animations run without a wait, so callers cannot wait for them.
        player.PurgeFleeting();

        StartCoroutine(cultureProgression.UpdateQuantity(lastCulture, player.Culture));
        StartCoroutine(laborProgression.UpdateQuantity(lastLabor, player.Labor));
        lastLabor = player.Labor;
        lastCulture = player.Culture;
    }

    public bool HasResources(Card cardToPlay)
    {
        return player.HasResourcesToPlay(player.GetCost(cardToPlay));
    }

    /// <summary>
    /// Adds each production to its resource, capped by the Increment methods, then animates both
    /// counters together and resumes once both waits are done.
    /// </summary>
    public IEnumerator IncrementTurnResources()
    {
        IncrementCulture(player.CultureProduction);
        IncrementFleetingCulture(player.CultureFleetingProduction);
        IncrementLabor(player.LaborProduction);
        IncrementFleetingLabor(player.LaborFleetingProduction);
        
        PR_Wait cultureWait = new PR_Wait();
        PR_Wait laborWait = new PR_Wait();

        StartCoroutine(cultureProgression.UpdateQuantity(lastCulture, player.Culture, cultureWait));
        StartCoroutine(laborProgression.UpdateQuantity(lastLabor, player.Labor, laborWait));
        lastLabor = player.Labor;
        lastCulture = player.Culture;
        // The two animations run side by side, so waiting on one and then the other takes as long
        // as the slower one.
        yield return cultureWait;
        yield return laborWait;
    }

    public bool HasLabor(int value)
    {
        // Returns true when Value is at least value; HasCulture works the same way.
        if(player.Labor.Value < value)
        {
            return false;
        } 
        return true;
    }

    public bool HasCulture(int value)
    {
        if(player.Culture.Value < value)
        {
            return false;
        } 
        return true;
    }
}
