/*
 * Keeps the three shared feats (wonders), one per lane, and lets either player read them from
 * their own side of the board.
 */

public class Center {
    public Feat[] feats = new Feat[3];

    /// <summary>
    /// For the opponent the lanes are mirrored (lane = 2 - lane), so their lane 0 reads feats[2]
    /// and lane 1 stays feats[1].
    /// </summary>
    public Feat GetFeat(int lane, bool isMe = true) {
        if(!isMe) {
            lane = 2 - lane;
        }
        return this.feats[lane];
    }

    public void SetFeat(int lane, Feat feat) {
        this.feats[lane] = feat;
    }
}
