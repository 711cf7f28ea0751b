/*
 * Asset holding clip arrays. clips is indexed by PR_SFX values, so its order must follow that
 * enum.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AudioBatch", menuName = "ScriptableObjects/AudioBatch", order = 1)]
public class PR_AudioBatch : ScriptableObject
{
    public AudioClip[] clips;
    public AudioClip[] music;

}
