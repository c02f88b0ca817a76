/*
 * Unity component whose virtual per-frame Update is empty, so it does nothing unless overridden.
 */
using System;
using UnityEngine;

[Serializable]
public class AutoTutorial : MonoBehaviour {
	public virtual void Update()
	{
	}
}
