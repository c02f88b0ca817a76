/*
 * Animates a coin by squeezing its width back and forth so it looks like it spins. The first
 * trigger contact plays its sound, speeds the spin up and lifts the coin 1.5 units over about 0.83
 * seconds. It then spawns the explosion and either asks the Level object to delete the coin by
 * index or, with NoValue, destroys the coin itself.
 */
using UnityEngine;

public class Coincollection : MonoBehaviour
{
    public int index;
    public GameObject coinExplosion;
    public bool explode;
    public float maxScale;
    public float startPos;
    public bool aniDir;
    public float explodeTimer;
    public float timer;
    public float aniSpeed;
    public bool NoValue;
    
    public virtual void Start()
    {
        maxScale = transform.localScale.x; // Set variance of coin opsvelsering
        aniSpeed = 3;
        aniDir = false;
    }
    
    public virtual void Update()
    {
        if (explode)
        {
            explodeCoin();
        }
        animateCoin();
    }
    
    public virtual void OnTriggerEnter(Collider other)
    {
        // The explode flag makes only the first contact count.
        if (!explode)
        {
            audio.Play();
            startPos = ((transform.position.y));
            explode = true;
            aniSpeed = 24;
        }
    }
    
    public virtual void explodeCoin()
    {
        GameObject expl = null;
        var y = Mathf.Lerp(startPos, startPos + 1.5f, explodeTimer);
        var coinPos = transform.position;
        coinPos.y = y;
        transform.position = coinPos;
        explodeTimer += Time.deltaTime * 1.2f;
        if (!(explodeTimer < 1))
        {
            expl = (GameObject)Instantiate(coinExplosion, transform.position, Quaternion.identity);
            if (!NoValue)
            {
                GameObject.Find("LevelObject").GetComponent<Level>().deleteCoin(index);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
    
    public virtual void animateCoin()
    {
        // timer bounces between 0 and 1, and Lerp clamps, so a small overshoot past either end
        // holds zero or full width for that frame; at aniSpeed 3 a half turn takes a third of a
        // second.
        var scale = Mathf.Lerp(0, maxScale, timer);
        var coinScale = transform.localScale;
        coinScale.x = scale;
        transform.localScale = coinScale;
        if (aniDir)
        {
            timer += Time.deltaTime * aniSpeed;
        }
        else
        {
            timer -= Time.deltaTime * aniSpeed;
        }
        if (!(timer < 1) && aniDir)
        {
            aniDir = false;
        }
        else if (!(timer > 0) && !aniDir)
        {
            aniDir = true;
        }
    }
}
