/*
 * Declares the entry points for running a play through a player's event hub and for ending a turn.
 */

public class Core {
    public void ExecutePlay(Play play, FieldEvents events) {
        PR_Core.instance.ExecutePlay(play, events);
    }

    public void EndTurn() {
        PR_Core.instance.EndTurn.EndTurn();
    }
}
