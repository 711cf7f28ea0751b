/*
 * Plays effects through three AudioSources and looks up clips in a PR_AudioBatch by the enum's
 * integer value. Instance is set in Start, so it is null before that runs. PlaySFXOnce records
 * each effect's last play time and skips repeats that come too soon.
 */
using System.Collections.Generic;
using UnityEngine;

public class PR_Audio : MonoBehaviour
{
    public static PR_Audio Instance;

    /// <summary>
    /// Holds the time of each effect's last actual play, in milliseconds since 1970 UTC.
    /// </summary>
    private Dictionary<PR_SFX, long> sfxToLastTimestamp = new Dictionary<PR_SFX,long>();
    public PR_AudioBatch sounds;
    public AudioSource music;
    public AudioSource SFXLoop;
    public AudioSource SFX;

    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
    }

    public void PlaySFXOnce(PR_SFX clip)
    {
        long lastCallTimestamp = 0;
        long timestamp = CurrentTimeMillis();

        if (sfxToLastTimestamp.TryGetValue(clip, out lastCallTimestamp))
        {
            // The test is strictly greater than 200, and skipped calls leave the stored time as it
            // is. After a play at 1000, a call at 1150 is skipped and one at 1250 plays.
            if (timestamp - lastCallTimestamp > 200)
            {
                SFX.PlayOneShot(sounds.clips[(int)clip]);
                sfxToLastTimestamp.Remove(clip);
                sfxToLastTimestamp.Add(clip, timestamp);
            }
        }
        else
        {
            SFX.PlayOneShot(sounds.clips[(int)clip]);
            sfxToLastTimestamp.Add(clip, timestamp);
        }
    }

    public void PlaySFXLoop(PR_SFX clip)
    {
        // Assigning the clip replaces whatever loop was playing.
        SFXLoop.clip = sounds.clips[(int)clip];
        SFXLoop.Play();
    }

    public void StopSFXLoop()
    {
        SFXLoop.Stop();
    }

    
    static readonly System.DateTime Jan1st1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
    public static long CurrentTimeMillis() {
	    return (long) (System.DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
    }
}
