/*
 * Keeps a few clouds drifting left in this object's local space. cloudArr and cloudSpeed are
 * parallel lists, so index i in both always describes the same cloud, and every add or removal
 * touches both. Start scatters three clouds across the view. Update moves each cloud, destroys
 * those past the left edge and spawns at most one replacement per frame at the right edge.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

public class Cloudmovement : MonoBehaviour
{
    public Array cloudArr;
    public GameObject[] cloudFab;
    public Array cloudSpeed;
    public float cloudSpawnPosMin;
    public float cloudSpawnPosMax;
    public float cloudSpawnFixedPos;
    public int numberOfClouds;
    public bool customSpawnPosition;
    
    public virtual void Start()
    {
        // With customSpawnPosition set, the inspector values are kept; otherwise clouds enter at x
        // 0.8, leave below -0.8, and three are kept.
        if (customSpawnPosition)
        {
        }
        else
        {
            cloudSpawnFixedPos = 0.8f;
            cloudSpawnPosMin = -50;
            cloudSpawnPosMax = 55;
            numberOfClouds = 3;
        }
        cloudArr = new Array();
        cloudSpeed = new Array();
        // Three initial clouds are created whatever numberOfClouds is; a larger count is topped up
        // one per frame by Update.
        createCloud(true);
        createCloud(true);
        createCloud(true);
    }
    
    public virtual void Update()
    {
        cloudUpdate();
    }
    
    public virtual void cloudUpdate()
    {
        for (var i = 0; (i < cloudArr.length); i++)
        {
            var cloudObj = cloudArr[i] as GameObject;
            var speed = ((float)(cloudSpeed[i]));
            var cloudPos = cloudObj.transform.localPosition;
            cloudPos.x = cloudObj.transform.localPosition.x - speed * Time.deltaTime;
            cloudObj.transform.localPosition = cloudPos;
            // For example, a cloud at 0.8 with speed 0.02 per second reaches -0.8 after 80
            // seconds.
            if (!(cloudObj.transform.localPosition.x >= - cloudSpawnFixedPos))
            {
                Destroy(((Object)(cloudArr[i])));
                cloudArr.RemoveAt(i);
                cloudSpeed.RemoveAt(i);
                // After RemoveAt, the next cloud shifts into slot i, so i is stepped back to
                // process it too.
                i -= 1;
            }
        }
        if (cloudArr.length < numberOfClouds)
        {
            createCloud(false);
        }
    }
    
    public virtual void createCloud(bool rnd)
    {
        GameObject cloudFabClone;
        var rndFab = 0;
        // At least one prefab is needed, since index 0 is used when only one exists.
        if (cloudFab.Length > 1)
        {
            rndFab = Random.Range(0, cloudFab.Length);
        }
        Vector3 clonePos;
        if (rnd)
        {
            cloudFabClone = (((GameObject)(Instantiate(cloudFab[rndFab], transform.position, Quaternion.identity))));
            cloudFabClone.transform.parent = transform;
            clonePos = cloudFabClone.transform.localPosition;
            // Integer Random.Range excludes its upper bound, so x spans -0.80 to 0.84, y spans
            // 0.30 to 1.59 and z spans -0.020 to 0.019.
            clonePos.x = Random.Range(- 80, 85) / 100f;
            cloudFabClone.transform.localPosition = clonePos;
            clonePos = cloudFabClone.transform.localPosition;
            clonePos.y = Random.Range(30, 160) / 100f;
            cloudFabClone.transform.localPosition = clonePos;
            clonePos = cloudFabClone.transform.localPosition;
            clonePos.z = Random.Range(- 20, 20) / 1000f;
            cloudFabClone.transform.localPosition = clonePos;
            cloudArr.Add(cloudFabClone);
            cloudSpeed.Add(Random.Range(0.01f, 0.03f));
        }
        else
        {
            cloudFabClone = (((GameObject)(Instantiate(cloudFab[rndFab], transform.position, Quaternion.identity))));
            cloudFabClone.transform.parent = transform;
            clonePos = cloudFabClone.transform.localPosition;
            clonePos.x = cloudSpawnFixedPos;
            cloudFabClone.transform.localPosition = clonePos;
            clonePos = cloudFabClone.transform.localPosition;
            clonePos.y = Random.Range(30, 160) / 100f;
            cloudFabClone.transform.localPosition = clonePos;
            clonePos = cloudFabClone.transform.localPosition;
            clonePos.z = Random.Range(- 20, 20) / 1000f;
            cloudFabClone.transform.localPosition = clonePos;
            cloudArr.Add(cloudFabClone);
            cloudSpeed.Add(Random.Range(0.01f, 0.03f));
        }
    }
}
