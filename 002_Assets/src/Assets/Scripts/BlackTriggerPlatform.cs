/*
 * Spawns BlackToSpawn once, the first time a collider tagged "qualedex" enters this trigger.
 */
using UnityEngine;

public class BlackTriggerPlatform : MonoBehaviour
{
    public bool spawnBlack;
    public Transform blackSpawnPosition;
    public GameObject BlackToSpawn;

    private bool isTriggered;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "qualedex" && !isTriggered)
        {
            // Lifted by half the prefab's Y scale; for example, a scale of 2 puts its center 1
            // unit above the spawn point.
            Instantiate(BlackToSpawn, blackSpawnPosition.position + new Vector3(0, BlackToSpawn.transform.localScale.y / 2, 0), Quaternion.identity);
            isTriggered = true;
        }
    }
}
