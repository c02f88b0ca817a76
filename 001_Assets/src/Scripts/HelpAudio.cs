/*
 * Ties a help animation to this object's audio: each frame, Update spawns one prefab instance at a
 * fixed position once playback starts and destroys it once playback stops.
 */
using UnityEngine;

public class HelpAudio : MonoBehaviour
{
    public GameObject helpAnimationFab;
    public GameObject helpAnimation;
    public Vector3 helpAnimationPosition;

    public virtual void Update()
    {
        if (audio.isPlaying && helpAnimation == null)
        {
            helpAnimation =
                (GameObject) Instantiate(helpAnimationFab, helpAnimationPosition, Quaternion.identity);
        }
        else if (audio.isPlaying == false && helpAnimation != null)
        {
            Destroy(helpAnimation);
            helpAnimation = null;
        }
    }
    public virtual void Main()
    {
    }
}
