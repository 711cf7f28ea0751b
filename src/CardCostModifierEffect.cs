/*
 * Wraps a card cost modifier as an effect; the target card is ignored and the modifier is
 * registered on the event hub's own player.
 */

public class CardCostModifierEffect : Effect {
    public CardCostModifier Modifier;

    public override void Apply(Card target, FieldEvents events) {
        events.match.myPlayer.RegisterCardCostModifier(Modifier, events);
    }

    /// <summary>
    /// Unregisters the same Modifier instance that Apply registered.
    /// </summary>
    public override void Remove(FieldEvents events) {
        events.match.myPlayer.UnRegisterCardCostModifier(Modifier, events);
    }
}
