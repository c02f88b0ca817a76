/*
 * Spawns one diploma prefab at this object's position when ActivateDiploma runs and the shared
 * level count hits a milestone.
 */
using UnityEngine;

public class CharacterDiplomas : MonoBehaviour {

	public GameObject GreenDiploma;
	public GameObject OrangeDiploma;
	public GameObject BlackDiploma;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ActivateDiploma()
	{
		// Only exact matches spawn, so level 5 gives nothing and level 7 gives only the orange
		// diploma.
		if(container.levelReached == 4)
		{
			Instantiate(GreenDiploma, transform.position, Quaternion.identity);
		}
		if(container.levelReached == 7)
		{
			Instantiate(OrangeDiploma, transform.position, Quaternion.identity);
		}
		if(container.levelReached == 10)
		{
			Instantiate(BlackDiploma, transform.position, Quaternion.identity);
		}
	}
}
