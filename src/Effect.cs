/// <summary>
/// Base for effects that change cards: Apply attaches the effect to one card, and Remove takes no
/// target because it undoes everything the effect has applied.
/// </summary>
public abstract class Effect {
    public abstract void Apply(Card target, FieldEvents events);

    public abstract void Remove(FieldEvents events);
}
