/*
 * Shows and hides a clickable sign driven by direction. When true, the sign grows over about a
 * third of a second (timer 0 to 1 at three per second); when false, it shrinks and is hidden.
 * Swapping audio.clip starts each sound once per direction change, and the collider is only on
 * once the sign is fully up.
 */
using UnityEngine;

public partial class Enterobject : MonoBehaviour
{
    public bool direction;
    public bool clicked;
    public float startPos;
    public float timer;
    public AudioClip upSound;
    public AudioClip downSound;
    
    public virtual void Start()
    {
        startPos = transform.position.y;
    }
    
    public virtual void Update()
    {
        if (direction)
        {
            if (!renderer.enabled)
            {
                renderer.enabled = true;
            }
            if (!(timer > 1))
            {
                timer += Time.deltaTime * 3;
                if (audio.clip != upSound)
                {
                    audio.clip = upSound;
                    audio.Play();
                }
            }
            else if (!((BoxCollider)collider).enabled)
            {
                ((BoxCollider)collider).enabled = true;
            }
        }
        else
        {
            // The collider switches off at once when going down, so the sign can't be clicked
            // while it shrinks.
            if (((BoxCollider)collider).enabled)
            {
                ((BoxCollider)collider).enabled = false;
            }
            if (!(timer < 0))
            {
                timer -= Time.deltaTime * 3;
                if (audio.clip != downSound)
                {
                    audio.clip = downSound;
                    audio.Play();
                }
            }
            else
            {
                renderer.enabled = false;
            }
        }
        // If timer overshoots past 0 or 1, the scale keeps its last in-range value.
        if (!(timer < 0) && !(timer > 1))
        {
            sizeBounce();
        }
        // Clicks count only on mouse release, on a fully grown sign, when no menu is open; this
        // class never clears clicked once it is set, so further clicks are ignored.
        if (!(timer < 1) && !clicked && !container.menuOpen)
        {
            if (Input.GetKeyUp(KeyCode.Mouse0))
            {
                var hit = new RaycastHit();
                var r = (Camera.main.ScreenPointToRay(Input.mousePosition));
                if (Physics.Raycast(r, out hit) && hit.transform.gameObject == gameObject)
                {
                    clicked = true;
                    direction = false;
                }
            }
        }
    }
    
    public virtual void sizeBounce()
    {
        // 0 -> about 1.13 (timer 0.55) -> 1, flat at timer 1: the sign overshoots and settles; its lower edge stays put below startPos
        var size = timer * (5 - 7 * timer + 3 * timer * timer);
        transform.localScale = Vector3.one * size;
        var pos = transform.position;
        pos.y = startPos + (size - 1) * 0.5f;
        transform.position = pos;
    }
}
