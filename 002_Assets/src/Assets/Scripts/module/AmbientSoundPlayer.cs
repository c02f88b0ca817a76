/*
 * Plays random ambient clips for the current world. It runs MaxSimultaniousSounds separate
 * countdown timers, each of which plays a clip and restarts with a random delay between
 * MinInterval and MaxInterval.
 */
using System;
using UnityEngine;

public class AmbientSoundPlayer : MonoBehaviour {

	public enum WorldType
	{
	    One, Two, Three
	};
	public WorldType World;
	public AudioClip[] WorldOneSounds;
	public AudioClip[] WorldTwoSounds;
	public AudioClip[] WorldThreeSounds;
	public float MaxInterval = 10f;
	public float MinInterval = 3f;
	
	public int MaxSimultaniousSounds = 1;
	
	private float[] soundTimers;

	// Use this for initialization
	void Start () {
		// Timers start staggered: with the defaults 10 and 3 and two timers, they begin at 0 and
		// 6.5 seconds, so the first one fires at once.
		soundTimers = new float[MaxSimultaniousSounds];
		for(int i = 0; i < MaxSimultaniousSounds; i++) {
			soundTimers[i] = (MaxInterval + MinInterval) / MaxSimultaniousSounds * i;
		}
	}
	
	// Update is called once per frame
	void Update () {
		for( int i = 0; i < MaxSimultaniousSounds; i++) { 
			if (soundTimers[i] <= 0) {	
				soundTimers[i] = UnityEngine.Random.Range(MinInterval, MaxInterval);
			
			
				playASound();
			}
			soundTimers[i] -= Time.deltaTime; 
		}
	
	}
	
	void playASound() {
		switch (World) {
			
		case WorldType.One:
			int ran = UnityEngine.Random.Range(0, WorldOneSounds.Length);
			float lower = 1;
			// Clips 0, 6 and the last one play at 0.7 of the usual volume range; volume is also
			// scaled by container.Ambient and the source volume.
			if (ran == 0 || ran == 6 || ran == WorldOneSounds.Length - 1) { 
				lower = 0.7f;
			}
			audio.PlayOneShot(WorldOneSounds[ran], (container.Ambient) * UnityEngine.Random.Range(0.6f*lower, 1.0f*lower) * audio.volume);
			break;
			
		case WorldType.Two:
			audio.PlayOneShot(WorldTwoSounds[UnityEngine.Random.Range(0, WorldTwoSounds.Length)], container.Ambient);
			break;
			
		case WorldType.Three:
			break;
		}
	}
	
	/// <summary>
	/// Numbers other than 1 to 3 leave the world unchanged.
	/// </summary>
	public void ChangeWorld(int worldNumber) {
		switch(worldNumber) {
		case 1:
			World = WorldType.One;
			break;
		case 2:
			World = WorldType.Two;
			break;
		case 3:
			World = WorldType.Three;
			break;
		}
		
	}
}
