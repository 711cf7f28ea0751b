/*
 * Serves a fixed, scripted list of plays in order. Initialize must run before GetNextPlay, because
 * the list starts empty.
 */
using System.Collections.Generic;

public class PlaySequence
{
    private int secuenceIndex;
    List<Play> plays = new List<Play>();

    public Play GetNextPlay()
    {
        // Returns the play at the current index, then advances the index. After one Initialize,
        // the ninth call throws ArgumentOutOfRangeException.
        return plays[secuenceIndex++];
    }

    public void Initialize()
    {
        // Every entry plays a character from hand position 2; only the target changes, between 0
        // and 1.
        plays.Add(new Play() { handPosition = 2, target = 0, playType = PlayType.PLAY_CHARACTER});
        plays.Add(new Play() { handPosition = 2, target = 1, playType =  PlayType.PLAY_CHARACTER});
        plays.Add(new Play() { handPosition = 2, target = 1, playType =  PlayType.PLAY_CHARACTER});
        plays.Add(new Play() { handPosition = 2, target = 1, playType =  PlayType.PLAY_CHARACTER});
        plays.Add(new Play() { handPosition = 2, target = 0, playType =  PlayType.PLAY_CHARACTER});
        plays.Add(new Play() { handPosition = 2, target = 1, playType =  PlayType.PLAY_CHARACTER});
        plays.Add(new Play() { handPosition = 2, target = 1, playType =  PlayType.PLAY_CHARACTER});
        plays.Add(new Play() { handPosition = 2, target = 1, playType =  PlayType.PLAY_CHARACTER});
    }
}
