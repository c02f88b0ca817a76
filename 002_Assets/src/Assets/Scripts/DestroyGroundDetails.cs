/*
 * Destroys this object each frame it is more than 40 units from the object named QualedexParent.
 */
using UnityEngine;

public class DestroyGroundDetails : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        if ((this.transform.position - GameObject.Find("QualedexParent").transform.position).magnitude > 40)
            Destroy(this.gameObject);
    }
}
