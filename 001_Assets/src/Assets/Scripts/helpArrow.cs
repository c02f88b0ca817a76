/*
 * Points an arrow in the XY plane at lookAtPoint while activeArrow is set, and keeps an optional
 * mini entrance icon upright as a child.
 */
using UnityEngine;

public class HelpArrow : MonoBehaviour
{
    public Vector2 lookAtPoint;
    public Vector2 position2D;
    public float dir;
    public float angle;
    public bool activeArrow;
    public GameObject miniEntrance;
    public Vector3 miniEntrancePosition;
    public Material arrowBlack;
    public GameObject arrowObject;
    
    public virtual void Update()
    {
        if (activeArrow)
        {
            position2D = transform.position;
            // calculateDir must run first, because Vector2.Angle gives only 0 to 180 and dir turns
            // it negative when the target is lower; e.g. a target straight below gives 90, which
            // becomes -90.
            calculateDir();
            calculateAngle();
            transform.rotation = Quaternion.Euler(0, 0, angle);
            if (miniEntrance != null)
            {
                // The child icon is reset to world identity each frame so it does not turn with
                // the arrow.
                miniEntrance.transform.rotation = Quaternion.identity;
            }
        }
    }
    
    public virtual void calculateDir()
    {
        if (!(lookAtPoint.y <= position2D.y))
        {
            dir = 1;
        }
        else if (!(lookAtPoint.y >= position2D.y))
        {
            dir = -1;
        }
        else
        {
            dir = 0;
        }
    }
    
    public virtual void calculateAngle()
    {
        angle = Vector2.Angle(Vector2.right, lookAtPoint - position2D);
        if (dir != 0)
        {
            angle *= dir;
        }
    }
    
    public virtual void setMiniEntranceIcon(GameObject obj)
    {
        miniEntrance = ((GameObject)Instantiate(obj, miniEntrancePosition + transform.position, Quaternion.identity));
        miniEntrance.transform.parent = transform;
        // The icon is placed at miniEntrancePosition relative to the arrow and shrunk to 80
        // percent.
        miniEntrance.transform.localScale = (miniEntrance.transform.localScale * 0.8f);
    }
    
    public virtual void setMiniBlackArrow()
    {
        if (container.levelReached > 0)
        {
            arrowObject.renderer.material = arrowBlack;
        }
    }
}
