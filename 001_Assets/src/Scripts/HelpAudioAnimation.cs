/*
 * Loops this object's material through texArr, showing the next texture every timerThreshold
 * seconds and wrapping to index 0 after the last.
 */
using UnityEngine;


public class HelpAudioAnimation : MonoBehaviour
{
    public Texture2D[] texArr;
    public int currentIndex;
    public float timerThreshold;
    public float timer;

    public virtual void Start()
    {
        renderer.material.mainTexture = texArr[currentIndex];
        currentIndex++;
        currentIndex = (currentIndex != texArr.Length) ? currentIndex : 0;
    }

    public virtual void Update()
    {
        timer += Time.deltaTime;
        if (timer >= timerThreshold)
        {
            // Subtracting the threshold keeps the leftover time, so frame timing does not
            // accumulate drift.
            timer -= timerThreshold;
            renderer.material.mainTexture = texArr[currentIndex];
            currentIndex++;
            currentIndex = (currentIndex != texArr.Length) ? currentIndex : 0;
        }

    }
    public virtual void Main()
    {
    }
}
