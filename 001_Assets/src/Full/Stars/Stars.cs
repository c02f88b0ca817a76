/*
 * Runs a short result animation as a state machine driven from Update. The field slides down, a
 * crash sound plays, stars appear one at a time at set offsets, each with its own explosion clip,
 * and the eyes jump to match. After a final pause canEnd is raised, which an outside caller polls
 * and resets.
 */
using System;
using UnityEngine;

[Serializable]
public class Stars : MonoBehaviour
{
	public GameObject starFab;
	public GameObject gEyes;
	public Vector3[] starPositions;
	public Vector3[] eyePositions;
	public int numberOfStars;
	public int currentStar;
	public float delayTime;
	public float timer;
	public string state;
	public bool canEnd;
	public bool soundPlayed;
	public AudioClip[] starExplosions;
	public AudioClip crashSound;
	public virtual void Start()
	{
		state = "fieldAni";
	}
	public virtual void Update()
	{
		string currentState = state;
		if (currentState == "fieldAni") {
			animateField();
		} else if (currentState == "starAni") {
			setStars();
		} else if (currentState == "ending") {
			// canEnd is set only once, 1.5 seconds after the last star. An outside reader can
			// clear it again without this method raising it a second time.
			if (!canEnd) {
				if (timer >= 1.5f) {
					canEnd = true;
				} else {
					timer += Time.deltaTime;
				}
			}
		}
	}
	public virtual void animateField()
	{
		// The crash sound fires once, when the slide is about three quarters done. soundPlayed
		// prevents repeats.
		if (timer > 0.76f && soundPlayed == false) {
			audio.PlayOneShot(crashSound, audio.volume * container.Effects);
			soundPlayed = true;
		}
		// Setting timer to delayTime makes the first star appear on the very next frame. Later
		// stars wait a full delayTime each.
		if (timer >= 1) {
			timer = delayTime;
			state = "starAni";
		} else {
			// timer grows 1.5 times faster than real time, so y goes from 4.7 down to 0 in about
			// two thirds of a second.
			timer += Time.deltaTime * 1.5f;
			float y = Mathf.Lerp(4.7f, 0, timer);
			Vector3 pos = transform.position;
			pos.y = y;
			transform.position = pos;
		}
	}
	public virtual void setStars()
	{
		if (currentStar == numberOfStars) {
			state = "ending";
			timer = 0;
		} else {
			// Each star gets the clip and offsets at index currentStar, so starPositions,
			// eyePositions and starExplosions each need at least numberOfStars entries.
			if (timer >= delayTime) {
				GameObject obj = (GameObject) UnityEngine.Object.Instantiate(starFab, transform.position + starPositions[currentStar], Quaternion.identity);
				((ExplodeStar) obj.GetComponent(typeof(ExplodeStar))).eSound = starExplosions[currentStar];
				gEyes.transform.position = transform.position + eyePositions[currentStar];
				currentStar++;
				timer = 0;
			} else {
				timer += Time.deltaTime;
			}
		}
	}
}
