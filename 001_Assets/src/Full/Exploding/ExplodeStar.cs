/*
 * Spawns the particle prefab one unit nearer the camera than this star and plays its assigned
 * clip, scaled by the shared effects level in container.Effects.
 */
using System;
using UnityEngine;

[Serializable]
public class ExplodeStar : MonoBehaviour
{
	public GameObject particleFab;
	public AudioClip eSound;
	public virtual void initExplosion()
	{
		UnityEngine.Object.Instantiate(particleFab, transform.position + new Vector3(0, 0, -1), Quaternion.identity);
	}
	public virtual void playExplosionSound()
	{
		audio.PlayOneShot(eSound, audio.volume * container.Effects);
	}
}
