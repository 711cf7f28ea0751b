/*
 * Keeps one background music player alive across scene loads and plays a shuffled copy of clips in
 * a loop. The first instance survives loads; any later copy restarts the survivor on its next
 * track and destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
public class Music : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip[] clips;
    public bool isMuted;
    public float musicVolume;
    List<AudioClip> trackList;
    int nextClip;

    void Awake()
    {

        GameObject music = GameObject.Find("Music");

        // Find may return this object itself, which counts as the first instance.
        if (music != null && music != this.gameObject)
        {
            music.gameObject.GetComponent<Music>().MusicaMaestro();
            Destroy(this.gameObject);
        }
        else { 
            DontDestroyOnLoad(this); // song is not destroyed
            trackList = new List<AudioClip>(clips);
            trackList.Shuffle(); // from List Extensions
            MusicaMaestro();
            // Saves the inspector volume so unmuting can restore it.
            musicVolume = audioSource.volume;
        }
    }

    public void MusicaMaestro()
    {
        audioSource.clip = trackList[nextClip]; // clip is our order list
        audioSource.Play(); // plays music

        // With 3 tracks the index runs 0, 1, 2, then back to 0.
        nextClip = (nextClip + 1) % trackList.Count; // assign next clip in order
    }

    public void Update()
    {
        // A clip also ends while muted, since muting only sets the volume to zero.
        if (!audioSource.isPlaying)
        {
            MusicaMaestro();
        }
    }

    public void MuteUnmute()
    {
        if (isMuted)
        {
            audioSource.volume = musicVolume;
            isMuted = false;
        }
        else
        {
            audioSource.volume = 0;
            isMuted = true;
        }
    }
}
