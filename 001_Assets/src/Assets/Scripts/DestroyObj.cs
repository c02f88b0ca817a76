/*
 * Removes its own game object dTime seconds after Start; dTime defaults to one.
 */
using UnityEngine;

public class DestroyObj : MonoBehaviour
{
    public float dTime;
    
    public DestroyObj()
    {
        dTime = 1;
    }
    
    public virtual void Start()
    {
        Destroy(gameObject, dTime);
    }
}
