using System;
using UnityEngine;

[Serializable]
public class ExplodeStar : MonoBehaviour
{
	public GameObject particleFab;
	public AudioClip eSound;
	public virtual void initExplosion()
	{
		GameObject obj = (GameObject) UnityEngine.Object.Instantiate(particleFab, transform.position + new Vector3((float) 0, (float) 0, (float) - 1), Quaternion.identity);
	}
	public virtual void playExplosionSound()
	{
		audio.PlayOneShot(eSound, audio.volume * container.Effects);
	}
}
