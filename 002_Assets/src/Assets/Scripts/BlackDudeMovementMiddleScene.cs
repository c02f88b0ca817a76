/*
 * Drives a character fleeing to the right in a chase scene and keeps a pool of ground tiles
 * scrolling under it. Start works out the level from the static container, sets ambience and
 * music, picks the ground region and lays out a starting run of tiles with random decorations. On
 * levels 3 and 6 later tiles come from the next region. Each Update moves the character and its
 * ground collider while fleeing, recycles the leftmost tile once a tile width has been covered,
 * schedules rock throws by distance, adjusts speed from the chaser's sprite state, ends delayed
 * stops, animates a released star and fades the music. StartFleeing, StopFleeing, Catch, SpawnStar
 * and Sprint are the public entry points that change this state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BlackDudeMovementMiddleScene : MonoBehaviour {

	public float moveSpeed = 0.03f; 
	public GameObject StopPosition;
    public GameObject Qualedex;
    /// <summary>
    /// Holds the inspector speed so tryThrowRock can restore it after sprints.
    /// </summary>
    private float standardMoveSpeed;
    public bool isFleeing = false;
    private float stopTimer = 0f;
    private bool stoppingInProgresss = false;
    private GameObject GroundTile;
    public GameObject GroundUnderTile;
    public GameObject GroundTileRegionOne;
    public GameObject GroundUnderTileRegionOne;
    public GameObject GroundTileRegionTwo;
    public GameObject GroundUnderTileRegionTwo;
    public GameObject GroundTileRegionThree;
    public GameObject GroundUnderTileRegionThree;
    public GameObject StartTile;
    private GameObject[] GroundDetails;
    public GameObject[] GroundDetailsRegionOne;
    public GameObject[] GroundDetailsRegionTwo;
    public GameObject[] GroundDetailsRegionThree;
    /// <summary>
    /// Distance covered since the last tile recycle. It drops by one tile width per recycle, so any
    /// leftover distance carries over.
    /// </summary>
    private float accumulatedMovement = 0f;
    private Vector3 tileOffset = Vector3.zero;
    /// <summary>
    /// Ordered left to right: index 0 is the next tile to recycle and the last entry is the
    /// rightmost tile.
    /// </summary>
    private List<GameObject> groundTiles = new List<GameObject>();
    public GameObject GroundCollider;
    private GameObject ObjToDestroy;

    public float testOverallMovement = 0f;
    private float posLastFrame = 0f;
    private float frameDiff;

    private bool caught = false;

    public GameObject[] Stars;
    private GameObject spawnedStar;
    public int starNumber = 1;
    private float starTimer = 0f;
    /// <summary>
    /// Its sign flips after each sway, so the star swings +1.5 and then -1.5 along x.
    /// </summary>
    private float starDistToMove = 1.5f;
    private float deltaStarMove = 0f;
    public GameObject StarParticles;

    public GameObject GroundParent;
    public int testVal = 1;
    private int currentLevel;
    /// <summary>
    /// Counts region-switch replacements. The switch runs while it is at most tilesInList, so it
    /// covers 21 recycles.
    /// </summary>
    private int changeRegionTileCounter = 0;
    private int tilesInList = 20;

    private float totalAccumulatedMovement = 0f;
    /// <summary>
    /// Total distance that must be passed before the next throw check. The first check comes after
    /// 10 units.
    /// </summary>
    private float nextThrowMovement = 10f;
    public int rocksToThrow = 3;
    public int throwTimes = 0;

	void Start() 
    {
        standardMoveSpeed = moveSpeed;
        // Reduces to testVal + levelReached. For example, testVal 1 and levelReached 2 give level
        // 3.
        currentLevel = testVal + 1 + container.levelReached - 1;
        // Rounds level/2 half up and adds 2: level 3 gives 2+floor(2.0)=4, level 4 gives
        // 2+floor(2.5)=4 and level 5 gives 5.
        rocksToThrow = 2 + Mathf.FloorToInt((currentLevel/2f) + 0.5f);
        

        AmbientSoundPlayer ambience = GameObject.Find("AmbientSounds").GetComponent<AmbientSoundPlayer>();
        // Ambience uses the thresholds <3 and <6, while ground regions below use <=3 and <=6.
        // Level 3 therefore gets world-two ambience over region-one ground.
        if (container.audioOn)
        {
            if (currentLevel < 3)
            {
                ambience.World = AmbientSoundPlayer.WorldType.One;
            }
            else if (currentLevel < 6)
            {
                ambience.World = AmbientSoundPlayer.WorldType.Two;
            }
            else
            {
                ambience.World = AmbientSoundPlayer.WorldType.Three;
            }
            // A Music value of 0 leaves the audio source's own volume unchanged.
            if (container.Music != 0)
            {
                audio.volume = container.Music;
            }
            audio.Play();
        }
        setCurrentLevel();

        if (currentLevel <= 3)
        {
            GroundTile = GroundTileRegionOne;
            GroundUnderTile = GroundUnderTileRegionOne;
            GroundDetails = GroundDetailsRegionOne;
        }
        else if (currentLevel > 3 && currentLevel <= 6)
        {
            GroundTile = GroundTileRegionTwo;
            GroundUnderTile = GroundUnderTileRegionTwo;
            GroundDetails = GroundDetailsRegionTwo;
        }
        else
        {
            GroundTile = GroundTileRegionThree;
            GroundUnderTile = GroundUnderTileRegionThree;
            GroundDetails = GroundDetailsRegionThree;
        }

        posLastFrame = transform.position.x;

        // The tile width is taken from the start tile's x scale. Every spawn and recycle steps by
        // this offset.
        tileOffset.x = StartTile.transform.localScale.x;

        GameObject newTileSpawn = Instantiate(GroundTile, StartTile.transform.position, Quaternion.identity) as GameObject;
        groundTiles.Add(newTileSpawn);

        // Appends 20 tiles after the first, so the pool holds 21. Each tile is placed one width
        // right of the current last entry.
        for (int i = 0; i < tilesInList; i++)
        {
            GameObject LastTileSpawn;
            if (currentLevel == 3 && i >= 11)
            {
                LastTileSpawn = Instantiate(GroundTileRegionTwo, (groundTiles[groundTiles.Count - 1].transform.position + tileOffset), Quaternion.identity) as GameObject;
            }
            else if (currentLevel == 6 && i >= 16)
            {
                LastTileSpawn = Instantiate(GroundTileRegionThree, (groundTiles[groundTiles.Count - 1].transform.position + tileOffset), Quaternion.identity) as GameObject;
            }
            else
            {
                LastTileSpawn = Instantiate(GroundTile, (groundTiles[groundTiles.Count - 1].transform.position + tileOffset), Quaternion.identity) as GameObject;
            }
            groundTiles.Add(LastTileSpawn);
            LastTileSpawn.transform.parent = GroundParent.transform;

            // Gives a 40% chance of a decoration. It is placed within ±1 of the tile centre in x,
            // and z -0.1 puts it in front of the tile.
            int randNumForDetails = UnityEngine.Random.Range(0, 100);

            if (randNumForDetails < 40)
            {
                int randDetailIndex = UnityEngine.Random.Range(0, GroundDetails.Length);
                GameObject spawnedGroundDetail;
                if (currentLevel == 3 && i >= 10)
                {
                    spawnedGroundDetail = (GameObject)Instantiate(GroundDetailsRegionTwo[randDetailIndex], LastTileSpawn.transform.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, -0.1f), Quaternion.identity);
                }
                else if (currentLevel == 6 && i >= 15)
                {
                    spawnedGroundDetail = (GameObject)Instantiate(GroundDetailsRegionThree[randDetailIndex], LastTileSpawn.transform.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, -0.1f), Quaternion.identity);
                }
                else
                {
                    spawnedGroundDetail = (GameObject)Instantiate(GroundDetails[randDetailIndex], LastTileSpawn.transform.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, -0.1f), Quaternion.identity);
                }
                spawnedGroundDetail.transform.parent = GroundParent.transform;
            }
        }
	}

    void Update()
    {
        // Measures the actual x change since the previous frame, whatever moved the object, and
        // sums it.
        frameDiff = transform.position.x - posLastFrame;
        testOverallMovement += frameDiff;
        posLastFrame = transform.position.x;

        if (isFleeing)
        {
            // The same step feeds both accumulators. accumulatedMovement drives tile recycling and
            // is reduced per tile; totalAccumulatedMovement is never reduced and drives throws.
            Vector3 newPosition = transform.position;
            newPosition.x += moveSpeed * Time.deltaTime;
            accumulatedMovement += moveSpeed * Time.deltaTime;
            totalAccumulatedMovement += moveSpeed * Time.deltaTime;
            transform.position = newPosition;

            // Moves the ground collider by the same step so it stays under the fleeing character.
            newPosition = GroundCollider.transform.position;
            newPosition.x += moveSpeed * Time.deltaTime;
            GroundCollider.transform.position = newPosition;

            if (throwTimes < rocksToThrow)
            {
                // A throw is considered only past the scheduled distance and while the child
                // "BlackDude" is under 4 units ahead of Qualedex in x.
                if (totalAccumulatedMovement > nextThrowMovement)
                {
                    if (transform.Find("BlackDude").transform.position.x - Qualedex.transform.position.x < 4f)
                    {
                        tryThrowRock();
                    }
                }
            }
            else if (totalAccumulatedMovement > (nextThrowMovement - 5f))
            {
                moveSpeed = 1.9f;
            }

            if (throwTimes >= rocksToThrow)
            {
                // Sent every frame after the last throw. DontRequireReceiver avoids an error if no
                // listener exists.
                Qualedex.transform.parent.SendMessage("DoFixedSpeed", SendMessageOptions.DontRequireReceiver);
            }
        }

        // These checks run whether or not the character is fleeing and after the fleeing block.
        // They override its speed for later frames, but this frame's step already used the old
        // speed.
        if ((Qualedex.GetComponent<MiddleSceneSpriteManager>().currentState == MiddleSceneSpriteManager.state.ASCENDING || Qualedex.GetComponent<MiddleSceneSpriteManager>().currentState == MiddleSceneSpriteManager.state.DESCENDING))
        {
            moveSpeed = 4f;
        }

        if ((Qualedex.GetComponent<MiddleSceneSpriteManager>().currentState == MiddleSceneSpriteManager.state.LANDING))
        {
            moveSpeed = 1.9f;
        }
        

        // Recycles at most one tile per frame. The leftmost tile is moved one width past the
        // rightmost one.
        if (accumulatedMovement > tileOffset.x)
        {
            GameObject recycledTile = groundTiles[0];
            recycledTile.transform.position = groundTiles[groundTiles.Count - 1].transform.position + tileOffset;
            groundTiles.RemoveAt(0);

            // On levels 3 and 6, the first 21 recycles replace the tile with a next-region tile.
            // Switching GroundTile and GroundDetails also makes new decorations come from that
            // region.
            if (currentLevel == 3 && changeRegionTileCounter <= tilesInList)
            {
                GroundTile = GroundTileRegionTwo;
                GroundDetails = GroundDetailsRegionTwo;
                GameObject regionTile = Instantiate(GroundTile, recycledTile.transform.position, Quaternion.identity) as GameObject;
                regionTile.transform.parent = GroundParent.transform;
                groundTiles.Add(regionTile);
                Destroy(recycledTile);
                changeRegionTileCounter += 1;
            }
            else if (currentLevel == 6 && changeRegionTileCounter <= tilesInList)
            {
                GroundTile = GroundTileRegionThree;
                GroundDetails = GroundDetailsRegionThree;
                GameObject regionTile = Instantiate(GroundTile, recycledTile.transform.position, Quaternion.identity) as GameObject;
                regionTile.transform.parent = GroundParent.transform;
                groundTiles.Add(regionTile);
                Destroy(recycledTile);
                changeRegionTileCounter += 1;
            }
            else
            {
                groundTiles.Add(recycledTile);
            }

            int randNumForDetails = UnityEngine.Random.Range(0, 100);

            if (randNumForDetails < 40)
            {
                int randDetailIndex = UnityEngine.Random.Range(0, GroundDetails.Length);
                // recycledTile's position is still readable here even if Destroy was called above,
                // because Unity destroys objects only at the end of the frame.
                GameObject spawnedGroundDetail = (GameObject)Instantiate(GroundDetails[randDetailIndex], recycledTile.transform.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, -0.1f), Quaternion.identity);
                spawnedGroundDetail.transform.parent = GroundParent.transform;
            }

            accumulatedMovement -= tileOffset.x;
        }

        // StopFleeing arms a 0.2 s delay. When it runs out, fleeing ends and the sprite goes idle,
        // unless StartFleeing cancelled it first.
        if (stoppingInProgresss)
        {
            stopTimer -= Time.deltaTime;
            if (stopTimer <= 0f)
            {
                stopTimer = 0f;
                stoppingInProgresss = false;
                isFleeing = false;
                GetComponentInChildren<MiddleSceneSpriteManager>().ChangeState(MiddleSceneSpriteManager.state.idle);
            }
        }

        if (spawnedStar != null)
        {
            Vector3 pos = spawnedStar.transform.position;
            // The star rises 0.8 units per second. Its x sway eases over 1 s of starTimer, and
            // SmoothStep clamps t to 1.
            pos.y += Time.deltaTime * 0.8f;
            float newDeltaStarMove = Mathf.SmoothStep(0f, starDistToMove, starTimer);
            starTimer += Time.deltaTime;
            
            // deltaStarMove holds the previous eased value. The difference from it is this frame's
            // x increment, which also tilts the quaternion's raw z component.
            deltaStarMove = newDeltaStarMove - deltaStarMove;
            pos.x += deltaStarMove;
            Quaternion rot = spawnedStar.transform.rotation;
            rot.z += deltaStarMove / 10f;
            spawnedStar.transform.rotation = rot;
            deltaStarMove = newDeltaStarMove;
            // At t = 1, SmoothStep returns exactly starDistToMove, so this equality triggers and
            // the sway reverses.
            if (newDeltaStarMove == starDistToMove)
            {
                starDistToMove *= -1f;
                starTimer = 0f;
                deltaStarMove = 0f;

            }
            spawnedStar.transform.position = pos;
            // Above y 2.5, EndScene is called on every frame for as long as the star exists.
            if (spawnedStar.transform.position.y > 2.5f)
            {
                GameObject.Find("SceneManager").GetComponent<MiddleSceneManager>().EndScene();
            }
        }
        GameObject ftb = GameObject.Find("FTBObj");
        if (ftb.GetComponent<FadetoblackMiddleScene>().show)
        {
            // Scales music by the overlay's transparency. For example, alpha 0.25 and Music 0.8
            // give a volume of 0.6.
            audio.volume = (1 - ftb.GetComponent<FadetoblackMiddleScene>().renderer.material.color.a) * container.Music;
        }
	}

    /// <summary>
    /// Repeated calls change state only once, but every call cancels a pending delayed stop.
    /// </summary>
    public void StartFleeing()
    {
        if (!isFleeing)
        {
            isFleeing = true;
            GetComponentInChildren<MiddleSceneSpriteManager>().ChangeState(MiddleSceneSpriteManager.state.hunting);
        }
        stopTimer = 0f;
        stoppingInProgresss = false;
    }

    /// <summary>
    /// Ignored when not fleeing or after a catch. The actual stop happens in Update after 0.2 s.
    /// </summary>
    public void StopFleeing()
    {
        if (isFleeing && !caught)
        {
            stopTimer = 0.2f;
            stoppingInProgresss = true;
        }
    }

    /// <summary>
    /// Unloads unused assets and collects garbage before the tackle animation. Its name takes the
    /// sprite manager's number, so 2 gives "blackTackleJump2". Setting caught blocks later
    /// StopFleeing calls.
    /// </summary>
    public void Catch()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
        animation.Play("blackTackleJump" + GetComponentInChildren<MiddleSceneSpriteManager>().catchingAnimationNumber.ToString());
        Qualedex.transform.parent.GetComponent<SimplePlayerMovement>().Catch();
        isFleeing = false;
        stoppingInProgresss = false;
        caught = true;
    }

    /// <summary>
    /// Expects "x,y" in invariant culture, so "0.5,-1.2" gives offsets 0.5 and -1.2. Without a
    /// comma it logs and spawns at zero offset. Non-numeric parts make float.Parse throw.
    /// </summary>
    public void SpawnStar(string OffsetValues)
    {
        float xoffset = 0f;
        float yoffset = 0f;
        if (OffsetValues.Contains(","))
        {
            xoffset = float.Parse(OffsetValues.Substring(0, OffsetValues.IndexOf(",")), System.Globalization.CultureInfo.InvariantCulture);
            yoffset = float.Parse(OffsetValues.Substring(OffsetValues.IndexOf(",")+1, OffsetValues.Length - OffsetValues.IndexOf(",")-1), System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            Debug.Log("ERROR: animation star spawn values has an incorrect format");
        }
        GameObject.Find("AudioManager").GetComponent<MiddleSceneAudioManager>().PlayStarRelease();
        GameObject.FindGameObjectWithTag("MainCamera").GetComponent<MiddleSceneCameraMovement>().speed = 1.0f;
        // starNumber is 1-based. The star replaces any previously tracked star, and the particles
        // are parented to it so they follow its motion.
        GameObject star = Instantiate(Stars[starNumber - 1], GetComponentInChildren<MiddleSceneSpriteManager>().transform.position + new Vector3(xoffset, yoffset, 0f), Quaternion.identity) as GameObject;
        spawnedStar = star;
        GameObject starP = Instantiate(StarParticles, star.transform.position, Quaternion.identity) as GameObject;
        starP.transform.parent = star.transform;
    }

    /// <summary>
    /// If the runner is less than 3 units ahead, it only sprints and is rechecked next frame.
    /// Otherwise it throws, schedules the next check 8 to 11 units further on and restores the base
    /// speed.
    /// </summary>
    private void tryThrowRock()
    {
        if (transform.Find("BlackDude").transform.position.x - Qualedex.transform.position.x < 3f)
        {
            moveSpeed = 4f;
        }
        else
        {
            nextThrowMovement = totalAccumulatedMovement + UnityEngine.Random.Range(8, 12);
            moveSpeed = standardMoveSpeed;
            GetComponentInChildren<MiddleSceneSpriteManager>().ChangeState(MiddleSceneSpriteManager.state.throwobject);
            throwTimes += 1;
        }
    }

    /// <summary>
    /// Passes the computed level to the main camera's movement component.
    /// </summary>
    private void setCurrentLevel()
    {
        Camera.main.GetComponent<MiddleSceneCameraMovement>().Level = currentLevel;
        Debug.Log("Level to set: " + currentLevel);

    }

    /// <summary>
    /// Sprinting is only allowed while rocks remain to be thrown.
    /// </summary>
    public void Sprint()
    {
        if (throwTimes < rocksToThrow)
        {
            moveSpeed = 4f;
        }
    }
}
