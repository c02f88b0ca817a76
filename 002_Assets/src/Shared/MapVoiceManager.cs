/*
 * Queues voice clips for the level map and plays them one at a time through this object's
 * AudioSource. init and the public methods only add clips to playQueue, and Update starts the head
 * clip whenever nothing is playing. The clips chosen depend on container.levelReached and on star
 * counts in the Master object's container, where a zero in stars[n][0] is read as level n not yet
 * played. playMovie pauses the queue for the final movie.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MapVoiceManager : MonoBehaviour {

	public AudioClip[] LevelsOpen;
	public AudioClip StartLVLNull;
	public AudioClip DirekteTilOpgaveFraKort;
	public AudioClip TrykQualedexForStart;
	public AudioClip TreStjernetal;
	public AudioClip SeksStjernetal;
	public AudioClip AlleStjernetal;
	public AudioClip TrykPaaLaas;
	public AudioClip AskAdult;
	public AudioClip Hej;
	public AudioClip KlarTilAtHjaelpe;
	public AudioClip Awwwww;
	public AudioClip VisitShop;

	public GameObject ClickCircle;
	/// <summary>
	/// Time since the last click circle was spawned while VisitShop plays.
	/// </summary>
	float clicCircleTimer = 0.0f;

	List<AudioClip> playQueue = new List<AudioClip>();
	// Use this for initialization
	void Start () 
	{
	}

	/// <summary>
	/// Makes init run once, from the first Update.
	/// </summary>
	bool INIT = false;
	bool savedAudioOn = false;
	/// <summary>
	/// While this is true, Update starts no clips and spawns no circles.
	/// </summary>
	bool pauseThis = false;

	void init()
	{
		//only sound if this is first time playing
		if (GameObject.Find ("Master").GetComponent<container>().stars [0] [0] == 0) 
		{
			playQueue.Add (Hej);
			playQueue.Add(KlarTilAtHjaelpe);
			playQueue.Add(StartLVLNull);
		}

		//new level voice - only sound if this is the first time they are playing that level.
		if(container.levelReached == 1 && GameObject.Find("Master").GetComponent<container>().stars[1][0] == 0)
		{
			// Levels 1, 4 and 7 each add a helper line and that level's unlock clip, at index
			// level minus one.
			playQueue.Add(KlarTilAtHjaelpe);
			playQueue.Add(LevelsOpen[0]);
		}
		if(container.levelReached == 4 && GameObject.Find("Master").GetComponent<container>().stars[4][0] == 0)
		{
			playQueue.Add(KlarTilAtHjaelpe);
			playQueue.Add(LevelsOpen[3]);
		}
		if(container.levelReached == 7 && GameObject.Find("Master").GetComponent<container>().stars[7][0] == 0)
		{
			playQueue.Add(KlarTilAtHjaelpe);
			playQueue.Add(LevelsOpen[6]);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!INIT)
		{
			init ();
			INIT = true;
		}

		if(!pauseThis)
		{
			if(playQueue.Count > 0)
			{
				if(!audio.isPlaying)
				{
					// Only the head is taken, and only after the previous clip stops, so clips
					// play in the order they were added.
					audio.clip = playQueue[0];
					audio.Play();

					if(audio.clip == VisitShop)
					{
						// The circle is placed at the shop button's position, one unit lower on z.
						Instantiate(ClickCircle, GameObject.Find ("DressUpGameBtn").transform.position + new Vector3(0,0,-1), Quaternion.identity);
					}

					playQueue.RemoveAt(0);
				}
			}

			if(audio.clip == VisitShop && audio.isPlaying)
			{
				clicCircleTimer += Time.deltaTime;
				// While VisitShop plays, another circle is spawned every 0.5 s.
				if(clicCircleTimer >= 0.5f)
				{
					Instantiate(ClickCircle, GameObject.Find ("DressUpGameBtn").transform.position + new Vector3(0,0,-1), Quaternion.identity);

					clicCircleTimer = 0.0f;
				}
			}
		}
	}

	IEnumerator playMovie()
	{
		pauseThis = true;

		// The audio flag is saved and cleared for the movie and restored afterwards.
		// AlleStjernetal is queued after the queue resumes.
		savedAudioOn = container.audioOn;
		container.audioOn = false;
		audio.Pause();

		Handheld.PlayFullScreenMovie("outro_wSpeak.mp4", Color.black, FullScreenMovieControlMode.Full);
		yield return new WaitForSeconds(0.1f);

		container.audioOn = savedAudioOn;
		audio.Play();

		pauseThis = false;
		playQueue.Add(AlleStjernetal);
	}

	public void PlayNewLevelVoice()
	{
		//get level
		int curlvl = container.levelReached;

		// Example: level 4 queues TreStjernetal and then LevelsOpen[3]. Level 3 queues
		// LevelsOpen[2] and then VisitShop, and level 10 plays only the movie. Below 10, the level
		// must be at least 1 for the index to exist.
		if(curlvl == 4)
		{
			playQueue.Add(TreStjernetal);
		}
		if(curlvl == 7)
		{
			playQueue.Add(SeksStjernetal);
		}

		if(curlvl == 10)
		{
			StartCoroutine(playMovie());
		}

		//play new level voice clip [levelReached - 1]
		if(curlvl < 10)
		{
			playQueue.Add(LevelsOpen[curlvl - 1]);
		}

		//play visit shop clip if appropriate.
		if(curlvl == 3)
		{
			playQueue.Add(VisitShop);
		}
		if(curlvl == 6)
		{
			playQueue.Add(VisitShop);
		}
		if(curlvl == 9)
		{
			playQueue.Add(VisitShop);
		}
	}

	public void MapOpenVoice()
	{
		//play click qualedex sound
		if(GameObject.Find ("Master").GetComponent<container>().stars [0] [0] == 0) 
		{
			playQueue.Add(TrykQualedexForStart);
		}
	}

	public void AskAnAdult()
	{
		//play ask an adult again...
		if(!playQueue.Contains(AskAdult))
		{
			// AskAdult is added only if it is neither queued nor currently playing, so repeated
			// calls do not stack it.
			if(audio.clip != AskAdult || !audio.isPlaying)
			{
				playQueue.Add (AskAdult);
			}
		}
	}

	public void AwwSound()
	{
		// This has no duplicate check, so each call queues another copy.
		playQueue.Add(Awwwww);
	}
}
