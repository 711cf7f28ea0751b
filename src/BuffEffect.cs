/*
 * Raises the production of each card it is applied to by a fixed amount and remembers those cards,
 * so that one Remove call can take the buff off all of them.
 */
using System.Collections.Generic;

public class BuffEffect : Effect {
    public List<Card> targets = new List<Card>();
    public int value;
    /// <summary>
    /// Callers that react to PRODUCTION_CHANGED themselves, such as Democracy, set this to false so
    /// their own buff does not queue the event that would re-run them.
    /// </summary>
    public bool triggerEvents = true;

    public override void Apply(Card target, FieldEvents fieldEvents) {
        // Applying the buff twice to the same card adds value twice and lists the card twice, and
        // Remove then subtracts twice, so the totals stay balanced.
        target.ResourceProduction.currentValue += value;
        target.AppliedEffects.Add(this);
        targets.Add(target);
        if(triggerEvents) {
            fieldEvents.FireEvent(GameEvent.PRODUCTION_CHANGED, null);
            fieldEvents.FireEvent(GameEvent.CHARACTER_BUFFED, target);
        }
    }

    public override void Remove(FieldEvents fieldEvents) {
        foreach(Card card in targets) {
            card.ResourceProduction.currentValue -= value;
            card.AppliedEffects.Remove(this);
        }
        targets.Clear();
        if(triggerEvents) {
            fieldEvents.FireEvent(GameEvent.PRODUCTION_CHANGED, null);
        }
    }
}
