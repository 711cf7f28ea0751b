/*
 * Sets the starting economy: my player begins with 1 stable Culture and 1 stable Labor.
 */

public class Match {
    public Player opponent;
    public Player me;

    public void Initialize() {
        this.me.Culture.stable = 1;
        this.me.Labor.stable = 1;
    }
}
