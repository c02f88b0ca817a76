/*
 * Shows either the sound-on or the sound-off object, matching container.audioOn, at start and
 * whenever changeSound is called.
 */
using UnityEngine;

public class Menupages : MonoBehaviour
{
	
	public GameObject soundOnObj;
	public GameObject soundOffObj;
	
	void Start()
	{
		changeSound();	
	}
	
	public void changeSound()
	{
		soundOnObj.SetActiveRecursively(container.audioOn);
		soundOffObj.SetActiveRecursively(!container.audioOn);	
	}
}
