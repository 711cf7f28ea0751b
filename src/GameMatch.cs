/// <summary>
/// Holds one player's side of a match. The events field is set later by FieldEvents.Initialize, and
/// center is not set by this constructor.
/// </summary>
public class GameMatch {
    public Player myPlayer;
    public Field myField;
    public Center center;
    public Deck deck;
    public FieldEvents events;

    public GameMatch(Deck deck, bool isMe) {
        this.deck = deck;
        this.myPlayer = new Player(isMe, deck);
        this.myField = new Field();
    }
}
