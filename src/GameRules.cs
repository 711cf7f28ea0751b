/*
 * The board's fixed sizes: three feats, three rows of three slots per field.
 */
public static class GameRules
{
    public const int FEAT_CAP = 3;
    public const int ROWS_COUNT = 3;
    public const int SLOTS_PER_ROW = 3;
}
