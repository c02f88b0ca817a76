/*
 * Turns the object smoothly toward a target rotation, or back to identity, by interpolating over a
 * timer from 0 to 1; setRotation and outOfRange set the endpoints, speed and timer, then Update
 * advances it each frame.
 */
using UnityEngine;

[System.Serializable]
public class Ruler : MonoBehaviour
{
    public Quaternion fromRotation;
    public Quaternion toRotation;
    public float speed;
    public float timer;
    public float unitAngle;
    public Ruler()
    {
    }
    public virtual void Start()
    {
        fromRotation = Quaternion.identity;
        toRotation = Quaternion.identity;
        unitAngle = 180;
        // A timer of 1 means no turn is running.
        timer = 1;
    }
    public virtual void Update()
    {
        if(timer < 1)
        {
            // Timer can pass 1 on the last frame; Lerp clamps it, so the rotation lands exactly on
            // toRotation.
            timer += Time.deltaTime * speed;
            (transform).rotation = Quaternion.Lerp(fromRotation, toRotation, timer);
        }
    }
    public virtual void setRotation(Quaternion toRot)
    {
        toRotation = toRot;
        fromRotation = (transform).rotation;
        // This gives roughly unitAngle degrees per second: a 90° turn gives speed 2 and takes half
        // a second.
        speed = unitAngle / Quaternion.Angle(fromRotation, toRotation);
        timer = 0;
    }
    public virtual void outOfRange()
    {
        fromRotation = (transform).rotation;
        toRotation = Quaternion.identity;
        speed = unitAngle / Quaternion.Angle(fromRotation, toRotation);
        timer = 0;
    }
}
