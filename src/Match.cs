/*
 * Sets the starting economy: my player begins with 1 stable Culture and 1 stable Labor.
 */
using System.Runtime.CompilerServices;

public class Match {
    public Player opponent;
    public Player me;

    public void Initialize() {
        this.me.Culture.stable = 1;
        this.me.Labor.stable = 1;
    }
}
