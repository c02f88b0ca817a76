/*
 * Spawns a random prefab from ThrownObjects, launches it and adds it to the list held by the
 * SimplePlayerMovement that Start finds.
 */
using System;
using UnityEngine;

public class RockSpawner : MonoBehaviour
{
	public GameObject rock;
	public Vector3 spawnPosition;
	
	private SimplePlayerMovement playerMove;
	
	void Start()
	{
		playerMove = GameObject.Find("QualedexParent").GetComponent<SimplePlayerMovement>();
	}
	
	void Update()
	{
		
	}
	
	public GameObject[] ThrownObjects;
	public void SpawnRock()
	{
		// The integer Range excludes its maximum, so the index is 0 to Length-1; ThrownObjects
		// must not be empty.
		rock = ThrownObjects[UnityEngine.Random.Range(0,ThrownObjects.Length)];
		GameObject tempRock = Instantiate(rock, transform.position + spawnPosition, Quaternion.identity) as GameObject;
		// The force is (-3, 42, 0): mostly upward, slightly left.
		tempRock.rigidbody.AddForce(new Vector3(-.1f,1.4f,0f)*30);
		playerMove.ThrownObjects.Add(tempRock);
	}
}
