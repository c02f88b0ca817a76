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
	}
	
	public virtual void activateObjects()
	{
	}
	
	public virtual void deactivateObjects()
	{
	}
}
