/*
 * Groups one map world's entrances and stars so they fade or switch on and off together, and turns
 * off this object's collider when the world has a blackOutObject.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class SubmapContainer : MonoBehaviour {
	public int level;
	public GameObject blackOutObject;
	public GameObject[] entrances;
	public GameObject[] stars;
	public Transform diplomaPosition;
	
	public virtual void Update()
	{
	}
	
	public virtual void showObjects(float modifier)
	{
		//fade this world's objects in (1) or out (0) while the map zooms
		foreach (GameObject entrance in entrances) {
			// Color is a struct, so it is copied, changed and assigned back; setting alpha on the
			// property directly would not compile.
			Color entranceHolder = entrance.renderer.material.color;
			entranceHolder.a = modifier;
			entrance.renderer.material.color = entranceHolder;
		}
		foreach (GameObject star in stars) {
			Color starHolder = star.renderer.material.color;
			starHolder.a = modifier;
			star.renderer.material.color = starHolder;
		}
	}
	
	public virtual void activateObjects()
	{
		foreach (GameObject entrance in entrances)
			entrance.SetActiveRecursively(true);
		foreach (GameObject star in stars)
			star.SetActiveRecursively(true);
	}
	
	public virtual void deactivateObjects()
	{
		foreach (GameObject entrance in entrances)
			entrance.SetActiveRecursively(false);
		foreach (GameObject star in stars)
			star.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Only the container's own collider is disabled; with no blackOutObject assigned the call does
	/// nothing.
	/// </summary>
	public virtual void disableLevelCollider()
	{
		//a blacked out world (not reached yet) can not be clicked on the map
		if (blackOutObject != null)
			collider.enabled = false;
	}
}
