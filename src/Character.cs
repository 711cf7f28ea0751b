/*
 * A character on the board; its starting summoning sickness is copied from PR_Core's global
 * setting.
 */

public class Character {
    public bool SummoningSickness;
    public Card card;
    
    public Character() {
        SummoningSickness = PR_Core.instance.SummoningSickness;
    }
}
