/*
 * Drives a character that taunts for tauntTime seconds, or until the left mouse button is clicked,
 * and then flees sideways. When it flees it plays the run sound and then the laugh, stands still
 * briefly, and then sprints at three times its speed. During the sprint it spawns dust and sets
 * FadeOut on its child BlackTauntSpriteManager. Once it has fled and gone off camera, it destroys
 * itself after a delay based on the run sound's length.
 */
using UnityEngine;
using System.Collections;

public class BlackTauntingController : MonoBehaviour
{
    public float tauntTime = 2.0f;
    public bool RunIn = true;
    public bool InvertRunDirections = false;
    private float tauntingTimer = 0.0f;
    private bool taunting = true;
    private bool didTaunt = false;
    private bool running = false;
    public float moveDistance = 1.0f;
    private float distanceTraveled = 0.0f;
    public float speed = 1.0f;
    /// <summary>
    /// Holds the flee speed while speed is zeroed for the pause before the sprint.
    /// </summary>
    private float speedHolder = 0.0f;
    private bool init = true;
    /// <summary>
    /// Time.time when the character left view after fleeing; zero means no removal is pending.
    /// </summary>
    private float destroyTimer = 0.0f;

    /// <summary>
    /// Sprint phases: below 0.26666668 the character waits, and up to 0.73333335 it sprints with
    /// dust. At -1 the runRight state has been set and the timer stops advancing.
    /// </summary>
    private float sprintWaitTimer = 0.0f;
    
    public ParticleEmitter DustParticles;
    private bool spawningDust = true;
    private bool spawnDust = false;
    private int dustCounter;

    public AudioClip RunSound;
    public AudioClip EvilLaugh;

    void Start()
    {
        // The default speed of 1 becomes -1; the flee step negates it again.
        speed *= -1;
    }
    void Update()
    {
        if (spawnDust && spawningDust)
        {
            // Spawns one emitter per frame, slightly below the character, until dustCounter
            // reaches 9.
            Instantiate(DustParticles, transform.position + new Vector3(0, -0.3f, 0), Quaternion.identity);
            dustCounter++;
            if (dustCounter > 8)
                spawningDust = false;
        }

        // Forcing the timer to tauntTime makes a character that is still taunting flee in this
        // same frame.
        if (Input.GetMouseButtonDown(0))
            tauntingTimer = tauntTime;

        if (init == false)
        {
            if (RunIn)
            {
                taunting = false;
                running = true;
                GetComponentInChildren<BlackTauntSpriteManager>().ChangeState(BlackTauntSpriteManager.state.runLeft);
            }
            else
            {
                GetComponentInChildren<BlackTauntSpriteManager>().ChangeState(BlackTauntSpriteManager.state.taunting);
            }
            init = true;
        }

        if (taunting && !didTaunt)
        {
            if (tauntingTimer >= tauntTime)
            {
                // With speed at -1 after Start, the two negations give a flee speed of 1;
                // InvertRunDirections adds a third, giving -1.
                if (InvertRunDirections)
                    speed *= -1;

                GetComponentInChildren<BlackTauntSpriteManager>().ChangeState(BlackTauntSpriteManager.state.flee);
                taunting = false;
                running = true;
                audio.PlayOneShot(RunSound);
                StartCoroutine(evilLaugh());
                speed *= -1;
                speedHolder = speed;
                speed = 0.0f;
                tauntingTimer = 0.0f;
                didTaunt = true;
            }
            else
                tauntingTimer += Time.deltaTime;
        }
        else if (running)
        {
            // Once didTaunt is set, the distance limit no longer applies, so the character keeps
            // moving until it is destroyed.
            if (distanceTraveled < moveDistance || didTaunt)
            {
                if (sprintWaitTimer >= 0.73333335f)
                {
                    sprintWaitTimer = -1.0f;
                    GetComponentInChildren<BlackTauntSpriteManager>().ChangeState(BlackTauntSpriteManager.state.runRight);

                }
                else if (sprintWaitTimer >= 0.26666668f)
                {
                    spawnDust = true;
                    // For example, a stored speed of 1 becomes 3 units per second.
                    speed = speedHolder * 3;
                    sprintWaitTimer += Time.deltaTime;
                    GetComponentInChildren<BlackTauntSpriteManager>().FadeOut = true;
                }
                else if (sprintWaitTimer >= 0.0f)
                {
                    sprintWaitTimer += Time.deltaTime;
                }

                Vector3 temp = transform.position;
                temp.x += Time.deltaTime * speed;
                // Uses the absolute value so distance grows in either direction.
                distanceTraveled += Mathf.Abs(Time.deltaTime * speed);
                transform.position = temp;

            }
            else
            {
                running = false;
                taunting = true;
                distanceTraveled = 0.0f;
                GetComponentInChildren<BlackTauntSpriteManager>().ChangeState(BlackTauntSpriteManager.state.taunting);

            }
        }
        // For example, leaving view at Time.time 10 with a 0.5 s run sound destroys the object
        // once Time.time passes 11.5.
        if (destroyTimer != 0.0f && Time.time > destroyTimer + 1.0f + RunSound.length)
            Destroy(gameObject);
    }

    void OnBecameInvisible()
    {
        // Going off screen while still taunting schedules nothing.
        if (didTaunt)
            destroyTimer = Time.time;
    }

    IEnumerator evilLaugh()
    {
        yield return new WaitForSeconds(RunSound.length);
        audio.PlayOneShot(EvilLaugh);
    }
}
