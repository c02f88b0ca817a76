/*
 * Scales the object each frame by a modifier that a string-keyed state machine drives. "pulsepos"
 * and "pulseneg" swing the modifier between 1 - modLimit and 1 + modLimit. "up" grows it from 0.5
 * once and then hands over to the pulse. "down" shrinks it from varMod to zero. The timer runs
 * from 0 to 1 in each phase and resets on each switch. Scaling happens only while the renderer is
 * enabled, and it is relative to the base scale captured in Start.
 */
using UnityEngine;
using UnityScript.Lang;


public class Pulse : MonoBehaviour
{
    public Vector3 scale;
    public float modifier;
    public float modLimit;
    public float speed;
    public string modDir;
    public float timer;
    public float varMod;
    public AudioClip varSound;

    public virtual void Start()
    {
        if (varSound != null)
            audio.PlayOneShot(varSound, audio.volume*container.Effects);
        scale = this.transform.localScale;
        this.modDir = "pulsepos";
        this.timer = 0;
    }

    public virtual void Update()
    {
        if (this.renderer.enabled)
        {
            if (modDir == "down")
            {
                // The timer stops advancing at 1, so the modifier settles at or near zero and the
                // state does not change here.
                if (this.timer < 1f)
                {
                    this.timer += Time.deltaTime * 4;
                    modifier = Mathf.Lerp(this.varMod, 0f, timer);
                }
            }
            else if (modDir == "up")
            {
                this.timer += Time.deltaTime * 2;
                this.modifier = Mathf.Lerp(0.5f, 1f + modLimit, timer);
                if (this.timer >= 1f)
                {
                    this.timer = 0;
                    this.modDir = "pulseneg";
                }
            }
            else if (this.modDir == "pulsepos")
            {
                this.timer += Time.deltaTime * this.speed;
                // With modLimit 0.2 and speed 2, the scale grows from 0.8 to 1.2 of its base over
                // half a second.
                modifier = Mathf.Lerp(1f - this.modLimit, 1f + modLimit, timer);
                if (this.timer >= 1f)
                {
                    this.modDir = "pulseneg";
                    this.timer = 0;
                }
            }
            else if (this.modDir == "pulseneg")
            {
                this.timer += Time.deltaTime * this.speed;
                modifier = Mathf.Lerp(1f + this.modLimit, 1f - modLimit, timer);
                if (this.timer >= 1f)
                {
                    this.modDir = "pulsepos";
                    this.timer = 0;
                }
            }

            // Multiplying the captured base scale, not the current scale, stops the size from
            // compounding between frames.
            this.transform.localScale = this.scale * modifier;
        }

    }

    public virtual void Main()
    {
    }
}
