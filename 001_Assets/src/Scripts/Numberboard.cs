/*
 * Lets the user drag and flick a horizontal strip of keys and pick one by tapping. Update, skipped
 * while container.menuOpen is set, starts a hold when the mouse goes down on a collider tagged
 * keyboard, moves the strip with the pointer while held, lets it coast with decaying speed
 * otherwise, and clamps x to ±clampX every frame. A tap or long press marks the key's Keyfade as
 * down and, if the pointer is released within 0.6 units of the key, stores its Index in keyVal.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

public class Numberboard : MonoBehaviour
{
    public float velocity;
    public float prevPos;
    public float currentPos;
    public float totalMovement;
    public float exponent;
    public float multiplier;
    public float move;
    public float smooth;
    public float tapTime;
    public float tapMax;
    public UnityScript.Lang.Array avgVelocity;
    public int keyVal;
    public GameObject button;
    public bool holdingBool;
    public float clampX;

    public virtual void Start()
    {
        keyVal = 100;
        tapTime = 0;
        tapMax = 0.1f;
        multiplier = 0.1f;
        exponent = 0;
        velocity = 0;
        smooth = 3f;
        button = null;
        holdingBool = false;
        avgVelocity = new UnityScript.Lang.Array();
    }

    public virtual void Update()
    {
        if (!container.menuOpen)
        {
            if (Input.GetKeyUp(KeyCode.Mouse0))
                release();
            else
            {
                // Clears a key left down by a tap in release once the mouse is no longer held;
                // this runs on the frame after the release.
                if (!holdingBool && button != null && Input.GetKey(KeyCode.Mouse0) == false &&
                    ((Keyfade) button.GetComponent(typeof(Keyfade))).down)
                {
                    ((Keyfade) button.GetComponent(typeof(Keyfade))).down = false;
                    button = null;
                }
            }

            if (Input.GetKeyDown(KeyCode.Mouse0))
                activate();
            if (Input.GetKey(KeyCode.Mouse0) && holdingBool)
                holding();
            else
                sliding();
            moveBoard();
        }

    }

    public virtual void release()
    {
        Vector2 temp = new Vector2(0, 0);
        // A key already shown as down by a long press is chosen if the pointer stays within 0.6
        // world units of it, then reset.
        if (button != null && ((Keyfade) button.GetComponent(typeof(Keyfade))).down)
        {
            temp = new Vector2(button.transform.position.x, button.transform.position.y);
            temp -= new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,
                Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
            if (temp.magnitude < 0.6f)
                keyVal = ((Index) button.GetComponent(typeof(Index))).index;
            ((Keyfade) button.GetComponent(typeof(Keyfade))).down = false;
            button = null;
        }
        else if (button != null && totalMovement < 0.05f)
        {
            temp = new Vector2(button.transform.position.x, button.transform.position.y);
            temp -= new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,
                Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
            if (temp.magnitude < 0.6f)
                keyVal = ((Index) button.GetComponent(typeof(Index))).index;
            ((Keyfade) button.GetComponent(typeof(Keyfade))).down = true;
        }
        else if (holdingBool)
        {
            // After a drag, the fling speed is the mean of up to three recent per-frame velocity
            // samples, and the decay exponent restarts from 0.
            this.exponent = 0;
            this.velocity = 0;

            int i;
            float tmp;
            for (i = 0; i < this.avgVelocity.length; i++)
            {
                tmp = RuntimeServices.UnboxSingle(avgVelocity[i]);
                this.velocity += tmp;
            }

            this.velocity = this.velocity / this.avgVelocity.length;
        }

        holdingBool = false;
        avgVelocity.Clear();
    }

    public virtual void activate()
    {
        RaycastHit hit = new RaycastHit();
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit) && hit.transform.tag == "keyboard")
        {
            button = hit.transform.gameObject;
            this.tapTime = 0;
            this.velocity = 0;
            this.totalMovement = 0;
            this.currentPos = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            this.prevPos = currentPos;
            this.holdingBool = true;
        }

    }

    public virtual void holding()
    {
        // avgVelocity is a sliding window of the last three samples. The first sample after
        // activate is near zero because prevPos was just set to the pointer's x.
        if (this.avgVelocity.length < 3)
        {
            this.avgVelocity.Add((Camera.main.ScreenToWorldPoint(Input.mousePosition).x - prevPos) / Time.deltaTime);
        }
        else
        {
            this.avgVelocity[0] = avgVelocity[1];
            this.avgVelocity[1] = avgVelocity[2];
            this.avgVelocity[2] =
                (Camera.main.ScreenToWorldPoint(Input.mousePosition).x - prevPos) / Time.deltaTime;
        }

        // A hold longer than tapMax (0.1 s) with little movement becomes a long press: the key is
        // shown down and dragging stops, so sliding runs with the zero velocity set in activate.
        if (tapTime > tapMax)
        {
            if (totalMovement < 0.05f)
            {
                ((Keyfade) button.GetComponent(typeof(Keyfade))).down = true;
                holdingBool = false;
            }
        }

        this.currentPos = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
        this.totalMovement += Mathf.Abs(prevPos - currentPos);
        this.tapTime += Time.deltaTime;
        Vector3 temp = this.transform.position;
        temp.x = this.transform.position.x +
                 (Camera.main.ScreenToWorldPoint(Input.mousePosition).x - prevPos);
        this.transform.position = temp;
        this.prevPos = this.currentPos;
    }

    public virtual void sliding()
    {
        // Speed decays as velocity × 0.1^exponent with exponent growing by 3 per second, a tenfold
        // drop each third of a second: a velocity of 5 falls below 0.01 at exponent 2.7, about 0.9
        // s, then stops.
        this.move = this.velocity * Mathf.Pow(this.multiplier, this.exponent);
        if (Mathf.Abs(this.move) < 0.01f)
        {
            this.move = 0;
            this.velocity = 0;
        }
        else this.exponent += Time.deltaTime * this.smooth;
        var newX = this.transform.position.x + this.move * Time.deltaTime;
        Vector3 position = this.transform.position;
        position.x = newX;
        this.transform.position = position;
    }

    public virtual void moveBoard()
    {
        Vector3 temp = this.transform.position;
        // Clamping runs after movement but does not zero velocity, so a fling past the edge is
        // held at the bound until it decays.
        temp.x = Mathf.Clamp(this.transform.position.x, -this.clampX, this.clampX);
        this.transform.position = temp;
    }

    public virtual void Main()
    {
    }
}
