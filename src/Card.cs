/*
 * Models a playable card: its costs, resource production, attributes, hand and field positions,
 * and delegate hooks that supply card-specific behaviour. Initialize resets production to its base
 * value and guarantees a non-null attribute list. CardCost adds culture and labor component-wise,
 * and CardCostModifier pairs a card predicate with such a cost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Card
{
    public string Id;
    public int CultureCost;
    public int LaborCost;
    public string CardName;
    public string Description;
    public CardResource ResourceProduction;

    public List<Effect> AppliedEffects = new List<Effect>();
    public List<CardAttribute> Attributes;
    public CardType CardType;

    /// <summary>
    /// Both indices start at -1, outside any valid list index.
    /// </summary>
    public int FieldIndex = -1;
    public int HandIndex = -1;
    public bool Giant;
    public Element Identity;
    public PlayMode PlayMode;
    public CardAI AI;

    #region Tooltip states
    public Effect OwnedEffect;
    #endregion

    #region Functions for scritpable objects
    public Func<GameMatch, object, PR_Wait> OnCharacterPlayed;
    public Func<FieldEvents, bool> OnActivatedEffect;
    public Func<FieldEvents, bool> CheckAbilityRequirements;
    public Action<FieldEvents> OnPlay;
    public Action<FieldEvents, int> OnIdeaPlay;
    public Action<FieldEvents> OnDestroyed;
    /// <summary>
    /// Defaults to a delegate that returns true, so a card with no custom check is playable; the
    /// other hooks stay null.
    /// </summary>
    public Func<GameMatch, int , bool> CheckPlayConditions = (GameMatch x, int z) => { return true; };
    #endregion

    public bool EffectUsed = true;


    public void Initialize()
    {
        if (ResourceProduction != null)
        {
            // Running Initialize again discards any change made to currentValue.
            ResourceProduction.currentValue = ResourceProduction.baseValue;
        }
        if (Attributes == null)
        {
            Attributes = new List<CardAttribute>();
        }
    }
}

public struct CardCost
{
    public int Culture;
    public int Labor;

    public static CardCost operator + (CardCost first, CardCost second) 
    {
        // For example, {Culture 2, Labor 1} + {Culture 1, Labor 3} gives {Culture 3, Labor 4}.
        return new CardCost() { Culture = first.Culture + second.Culture, Labor = first.Labor + second.Labor };
    } 
}

public class CardCostModifier
{
    public Func<Card, bool> Condition;
    public CardCost Modifier;
}
