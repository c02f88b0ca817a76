/*
 * Turns this object's renderer back on in any frame where it finds it disabled.
 */
using UnityEngine;


public class enableObject : MonoBehaviour
{
    public virtual void Update()
    {
        if (this.renderer.enabled == false)
            this.renderer.enabled = true;

    }

    public virtual void Main()
    {
    }
}
