/*
 * Shows progress toward a target time: setTargetVal, then setFraction set the fraction, and each
 * frame the radial's cutoff drops from 1 toward 0 as the dial turns by that share of a circle.
 */
using UnityEngine;

public class Stopwatch : MonoBehaviour
{
    public GameObject radialObject;
    public GameObject dialObject;
    public float fraction;
    public float targetVal;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        updateRadial();
        updateDial();
    }

    public virtual void setTargetVal(float val)
    {
        targetVal = val;
    }

    public virtual void setFraction(float timeSpent)
    {
        // targetVal must be set first and must be nonzero.
        fraction = timeSpent / targetVal;
        // Capping at 0.995 stops the dial at about 358 degrees.
        if (fraction >= 0.995f)
            fraction = 0.995f;
    }

    public virtual void updateRadial()
    {
        radialObject.renderer.material.SetFloat("_Cutoff", Mathf.Lerp(1f, 0f, fraction));
    }

    public virtual void updateDial()
    {
        dialObject.transform.rotation = Quaternion.Euler(0f, 0f, -Mathf.Lerp(0f, 360f, fraction));
    }


    public virtual void Main()
    {
    }
}
