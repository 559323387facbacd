/*
 * Asset describing one audio track by name, clip and loop flag; Init fills a missing clip by
 * loading "Sounds/" plus clipName from Resources.
 */
using UnityEngine;

[CreateAssetMenu]
public class Track : ScriptableObject
{
    public string clipName;
    public AudioClip clip;
    public bool clipLoop;

    public Track()
    {
        clipLoop = false;
    }

    public Track(string trackName, AudioClip track, bool loop = false)
    {
        clipName = trackName;
        clip = track;
        clipLoop = loop;
    }

    public void Init()
    {
        if (!clip)
        {
            Debug.Log("Loading sound for " + clipName);
            string path = "Sounds/" + clipName;                                     // adding the root directory to path
            // Resources.Load yields null when no asset matches, so clip can still be empty after
            // Init.
            clip = Resources.Load<AudioClip>(path);
        }
        else
        {
            Debug.Log("Track " + clipName + " already have clip");
        }
    }
}
