/*
 * Keeps this scene's clips and plays each one as a one-shot on this object's AudioSource.
 */
using UnityEngine;

public class MiddleSceneAudioManager : MonoBehaviour {

    public AudioClip Jump;
    public AudioClip Land;
    public AudioClip Ouch;
    public AudioClip StarRelease;
    public AudioClip Temp;
    public AudioClip BackgroundThemeMusic;

    void Start () {
	
	}

	void Update () {
	
	}

    public void PlayJump()
    {
        // A volume scale of 1 / audio.volume offsets the source volume; for example, a source at
        // 0.5 plays with scale 2.
        audio.PlayOneShot(Jump, 1 / audio.volume);
    }
    public void PlayLand()
    {
        audio.PlayOneShot(Land, 1 / audio.volume);
    }
    public void PlayOuch()
    {
        audio.PlayOneShot(Ouch, 1 / audio.volume);
    }
    public void PlayStarRelease()
    {
        audio.PlayOneShot(StarRelease, 1 / audio.volume);
    }
    public void PlayTemp()
    {
        audio.PlayOneShot(Temp, 1 / audio.volume);
    }
}
