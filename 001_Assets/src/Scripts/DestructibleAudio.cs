/*
 * Plays a clip on this object's AudioSource after a delay given in samples, then destroys the
 * object once that playback stops.
 */
using System;
using UnityEngine;


public class DestructibleAudio : MonoBehaviour
{
    public virtual void Update()
    {
        if (audio.clip != null && audio.isPlaying == false)
        {
            Destroy(this.gameObject);
        }

    }

    public virtual void playSelectedAudio(AudioClip clip, int delay)
    {
        audio.clip = clip;
        audio.Play((UInt32) delay);
    }

    public virtual void Main()
    {
    }
}
