/*
 * Spawns three copies of wClickFab at this object's position, one every tHold seconds, each with a
 * random z rotation and full alpha. Every frame each copy fades toward transparent, eases its x
 * and y scale toward 1 and turns toward 30 degrees past its spawn angle, paced by its own entry in
 * timers. Once all three exist and the last copy's timer passes 1, the copies and this object are
 * destroyed.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

public class Falseclick : MonoBehaviour
{
    public GameObject wClickFab;
    public UnityScript.Lang.Array currentObjects;
    /// <summary>
    /// timers and rotations hold one slot per spawned copy, indexed like currentObjects; the spawn
    /// cap of three in Update keeps those indices in range.
    /// </summary>
    public float[] timers;
    public Quaternion[] rotations;
    public float masterTimer;
    public int counter;
    public float tHold;
    public float fadeSpeed;

    public virtual void Start()
    {
        timers = new float[3];
        rotations = new Quaternion[3];
        currentObjects = new UnityScript.Lang.Array();
        for (int i = 0; i < timers.Length; i++)
        {
            timers[i] = 0;
        };
        this.masterTimer = 0;
        this.counter = 0;
        this.tHold = 0.1f;
        this.fadeSpeed = 3f;
    }

    public virtual void Update()
    {
        this.masterTimer += Time.deltaTime;
        if (currentObjects.length > 0)
        {
            for (int i = 0; i < currentObjects.length; i++)
            {
                // Timers grow by fadeSpeed per second, so with fadeSpeed 3 a timer reaches 1 after
                // about a third of a second. Each Lerp starts from the current value rather than a
                // fixed start, so the change eases out.
                timers[i] = timers[i] + Time.deltaTime * fadeSpeed;
                float r = Mathf.Lerp(((GameObject) currentObjects[i]).renderer.material.color.a, 0f, timers[i]);
                Color c = ((GameObject) currentObjects[i]).renderer.material.color;
                c.a = r;
                ((GameObject) currentObjects[i]).renderer.material.color = c;
                r = Mathf.Lerp(((GameObject) currentObjects[i]).transform.localScale.x, 1f, timers[i]);
                Vector3 s = ((GameObject) currentObjects[i]).transform.localScale;
                s.x = r;
                ((GameObject) currentObjects[i]).transform.localScale = s;
                r = Mathf.Lerp(((GameObject) currentObjects[i]).transform.localScale.y, 1f, timers[i]);
                Vector3 t = ((GameObject) currentObjects[i]).transform.localScale;
                t.y = r;
                ((GameObject) currentObjects[i]).transform.localScale = t;
                Quaternion rotation = ((GameObject) currentObjects[i]).transform.rotation;
                ((GameObject) currentObjects[i]).transform.rotation =
                    Quaternion.Euler(rotation.eulerAngles.x, rotation.eulerAngles.y, Mathf.Lerp(rotation.eulerAngles.z, rotations[i].eulerAngles.z + 30f, timers[i]));
            }

        }
        if (this.counter < 3)
        {
            // Spawn thresholds are counter × tHold: with tHold 0.1 the copies appear at 0, 0.1 and
            // 0.2 seconds, at most one per frame.
            if (this.masterTimer >= this.tHold * UnityBuiltins.parseFloat(this.counter))
            {
                this.currentObjects.Add((GameObject) Instantiate(this.wClickFab, this.transform.position,
                    Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 360))));
                float a = 1;
                Color b = ((GameObject) currentObjects[this.counter]).renderer.material.color;
                b.a = a;
                ((GameObject) currentObjects[this.counter]).renderer.material.color = b;
                this.rotations[this.counter] = ((GameObject) currentObjects[this.counter]).transform.rotation;
                this.counter++;
            }

        }
        else
        {
            // Only the last copy's timer is checked because that copy was spawned last and so
            // finishes last.
            if (this.timers[2] > 1)
            {
                for (int i = 0; i < this.currentObjects.length; i++)
                {
                    Destroy((GameObject) currentObjects[i]);
                }

                this.currentObjects.Clear();
                Destroy(this.gameObject);
            }

        }

    }

    public virtual void Main()
    {
    }
}
