/*
 * Runs a make-ten minigame over several rounds. Each container bar shows a frame with one to nine
 * items. The player drags a loose frame from inside boundaries onto the bar whose backside asks
 * for its count. Update works through string states. "waiting" starts a drag on a click and
 * "dragging" follows the mouse. onRelease then places the frame, sends it back through
 * "resetting", or drops it inside the area. "evaluating" chooses between waiting, another round
 * and ending. Each bar's Index holds two slots: the backside target at 0 and the bar's item frame
 * at 1, and a placed frame replaces the backside at slot 0. createGame builds a round and
 * destroyGame removes it.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Countitems10 : MonoBehaviour
{
	/// <summary>
	/// Number of rounds, parsed from masterstring as one integer.
	/// </summary>
	public int games;
	/// <summary>
	/// Rounds built so far; createGame raises it, so it is 1 during the first round.
	/// </summary>
	public int game;
	public int score;
	public GameObject[] containerBars;
	public GameObject[] itemFabs;
	/// <summary>
	/// Frame prefabs by size: index k is used for a frame holding k + 1 items, so nine entries are
	/// needed.
	/// </summary>
	public GameObject[] itemFrameFabs;
	public GameObject backsideFab;
	/// <summary>
	/// Loose frames of the current round, one per bar; a slot is set to null when its frame is
	/// placed.
	/// </summary>
	public GameObject[] activeFrames;
	/// <summary>
	/// Area where loose frames appear and can be picked up; a release outside it counts as an
	/// attempt to place the frame on a bar.
	/// </summary>
	public Rect boundaries;
	public GameObject currentSelected;
	/// <summary>
	/// Position of the selected frame before it was lifted; resetObject moves the frame back to it.
	/// </summary>
	public Vector3 returnPos;
	public bool doAnimate;
	public float timer;
	public string state;
	public GameObject tutorialSlides;
	public string masterstring;
	public GameObject masterObject;
	public GameObject fadeObj;
	public AudioClip returnSound;
	public AudioClip wrongSound;
	public AudioClip correctSound;
	public GameObject stopwatch;
	public int audioIndex;
	public float totalTime;
	public int totalWrongClicks;
	public GameObject aniObject;
	public GameObject starObjectFab;
	public GameObject starObject;
	public GameObject audioReminderFab;

	public void Start()
	{
		this.fadeObj = GameObject.Find("FTBObj");
		this.masterObject = GameObject.Find("Master");
		if (this.masterObject != null)
		{
			((Masterfunctions)this.masterObject.GetComponent(typeof(Masterfunctions))).setMiniBG();
			GameObject helpAudio = GameObject.Find("helpAudio");
			if (helpAudio != null)
			{
				helpAudio.audio.clip = Masterfunctions.getAudio(this.audioIndex);
				if (helpAudio.audio.clip != null && !container.firstEntrance[this.audioIndex])
				{
					container.firstEntrance[this.audioIndex] = true;
					helpAudio.audio.Play(44100u);
				}
				else
				{
					// When the clip was already played, and container.tens is set, the help clip
					// plays again and an audio reminder object is spawned.
					if (container.tens)
					{
						helpAudio.audio.Play(44100u);
						GameObject reminder = (GameObject)UnityEngine.Object.Instantiate(
							this.audioReminderFab);
					}
				}
			}
			((Masterfunctions)this.masterObject.GetComponent(typeof(Masterfunctions))).setBarType();
			this.masterstring = ((container)this.masterObject.GetComponent(typeof(container))).masterString;
		}
		((Menumaster)GameObject.Find("Home").GetComponent(typeof(Menumaster)))
			.tutorialSlideFab = this.tutorialSlides;
		this.stopwatch = GameObject.Find("Stopwatch");
		this.stopwatch.SendMessage("setTargetVal", container.timeCriteria);
		// initGame must run after masterstring is read, because initData parses it.
		this.initGame();
		this.totalTime = 0;
		this.totalWrongClicks = 0;
	}

	public void Update()
	{
		if (!container.menuOpen)
		{
			switch (this.state)
			{
				case "waiting":
					// A click starts a drag only from waiting.
					if (UnityEngine.Input.GetKeyDown(KeyCode.Mouse0))
						this.onClick();
					break;
				case "dragging":
					this.dragObject();
					break;
				case "resetting":
					this.resetObject();
					break;
				case "evaluating":
					this.evaluateGame();
					break;
				case "changing":
					this.changeGame();
					break;
				case "ending":
					this.endGame();
					break;
				default:
					this.state = "waiting";
					break;
			}
			// Time stops in the ending state, so setStars gets the time up to the last placement.
			if (this.state != "ending")
			{
				this.totalTime += Time.deltaTime;
				this.stopwatch.SendMessage("setFraction", this.totalTime);
			}
		}
	}

	public void initData()
	{
		// masterstring holds only the round count; for example, "3" gives three rounds.
		this.games = UnityBuiltins.parseInt(this.masterstring);
		this.game = 0;
		this.doAnimate = false;
		this.timer = 0;
		// Each bar gets two fresh slots: 0 for the backside and 1 for the item frame.
		foreach (GameObject bar in this.containerBars)
			((Index)bar.GetComponent(typeof(Index))).varObjectArr = new GameObject[2];
	}

	public void initGame()
	{
		this.initData();
		this.createGame();
	}

	public void createGame()
	{
		var itemCount = 0;
		// One item prefab is drawn per round and used for every frame in it.
		var itemIndex = UnityEngine.Mathf.FloorToInt(
			UnityEngine.Random.Range(0.5f, UnityBuiltins.parseFloat(this.itemFabs.Length) - 0.5f)
		);
		var barIndex = 0;
		this.activeFrames = new GameObject[this.containerBars.Length];
		foreach (GameObject bar in this.containerBars)
		{
			// Range with int arguments excludes 95, so the value is 15 to 94; divided by 10 and
			// floored it gives 1 to 9, so 47 gives 4.
			itemCount = Mathf.FloorToInt(UnityEngine
				.Random.Range(15, 95) / 10f);
			((Index)bar.GetComponent(typeof(Index))).varObjectArr[1]
				= (GameObject)UnityEngine.Object.Instantiate(this.itemFrameFabs[itemCount - 1],
					bar.transform.position + ((Index)bar
						.GetComponent(typeof(Index))).varVec3[1],
					this.itemFrameFabs[itemCount - 1].transform.rotation
				);
			((Index)bar.GetComponent(typeof(Index))).varObjectArr[0]
				= (GameObject)UnityEngine.Object.Instantiate(this.backsideFab,
					bar.transform.position + ((Index)bar
						.GetComponent(typeof(Index))).varVec3[0],
					this.backsideFab.transform.rotation
				);
			((Index)((Index)bar
				.GetComponent(typeof(Index))).varObjectArr[0]
				.GetComponent(typeof(Index))).index = 10 - itemCount;
			((Index)((Index)bar
					.GetComponent(typeof(Index))).varObjectArr[1]
				.GetComponent(typeof(Index))).varObjectArr = new GameObject[itemCount];
			// The backside asks for 10 - itemCount, and the loose frame built here holds that many
			// items from prefab 9 - itemCount; for example, itemCount 4 gives a bar frame from
			// prefab 3 with 4 items and a loose frame from prefab 5 with 6 items.
			this.activeFrames[barIndex]
				= (GameObject)UnityEngine.Object.Instantiate(this.itemFrameFabs[9 - itemCount],
					this.randomPosition(), this.itemFrameFabs[9 - itemCount].transform.rotation);
			var position = this.activeFrames[barIndex].transform.position;
			// Each loose frame gets its own depth, -0.02 for bar 0, -0.04 for bar 1 and so on,
			// replacing the -0.5 from randomPosition so overlapping frames never share a depth.
			position.z = -0.02f - barIndex * 0.02f;
			this.activeFrames[barIndex].transform.position = position;
			((Index)this.activeFrames[barIndex]
					.GetComponent(typeof(Index))).varObjectArr
				= new GameObject[10 - itemCount];
			GameObject barFrame = ((Index)bar.GetComponent(typeof(Index))).varObjectArr[1];
			// Items go to the frame's varVec3 offsets scaled by (0.66, 0.715, 1.1), are parented
			// to the bar frame and are shrunk to 0.15 of their prefab scale.
			for (var i = 0; i < ((Index)barFrame.GetComponent(typeof(Index))).varObjectArr.Length; i++)
			{
				((Index)barFrame.GetComponent(typeof(Index))).varObjectArr[i]
					= (GameObject)UnityEngine.Object.Instantiate(this.itemFabs[itemIndex],
						barFrame.transform.position
						+ Vector3.Scale(((Index)barFrame.GetComponent(typeof(Index))).varVec3[i],
							new Vector3(0.6f, 0.65f, 1) * 1.1f),
						this.itemFabs[itemIndex].transform.rotation);
				((Index)barFrame.GetComponent(typeof(Index))).varObjectArr[i].transform
					.parent = ((Index)bar.GetComponent(typeof(Index))).varObjectArr[1].transform;
				((Index)barFrame.GetComponent(typeof(Index))).varObjectArr[i].transform
					.localScale = Vector3.Scale(((Index)barFrame.GetComponent(typeof(Index))).varObjectArr[i].transform.localScale,
						Vector3.one * 0.15f);
			}
			// Same layout for the loose frame; parenting the items to it lets a drag carry them
			// along.
			for (int j = 0;
				j < ((Index)this.activeFrames[barIndex]
					.GetComponent(typeof(Index))).varObjectArr.Length;
				j++)
			{
				((Index)this.activeFrames[barIndex]
						.GetComponent(typeof(Index))).varObjectArr[j]
					= (GameObject)UnityEngine.Object.Instantiate(this.itemFabs[itemIndex],
						this.activeFrames[barIndex].transform.position
						+ Vector3.Scale(((Index)this.activeFrames[barIndex]
								.GetComponent(typeof(Index))).varVec3[j],
							new Vector3(0.6f, 0.65f, 1) * 1.1f),
						this.itemFabs[itemIndex].transform.rotation);
				((Index)this.activeFrames[barIndex].GetComponent(typeof(Index))).varObjectArr[j].transform
					.parent = this.activeFrames[barIndex].transform;
				((Index)this.activeFrames[barIndex].GetComponent(typeof(Index))).varObjectArr[j].transform
					.localScale = Vector3.Scale(((Index)this.activeFrames[barIndex].GetComponent(typeof(Index))).varObjectArr[j].transform.localScale,
						Vector3.one * 0.15f);
			}
			barIndex++;
		}
		// score restarts each round because evaluateGame compares it with the bar count.
		this.game++;
		this.score = 0;
	}

	public Vector3 randomPosition()
	{
		// x and y are uniform inside boundaries, and z is fixed at -0.5.
		return new Vector3
		{
			x = UnityEngine.Random.Range(this.boundaries.xMin, this.boundaries.xMax),
			y = UnityEngine.Random.Range(this.boundaries.yMin, this.boundaries.yMax),
			z = -0.5f
		};
	}

	public void destroyGame()
	{
		foreach (GameObject bar in this.containerBars)
		{
			// Slot 0 holds either the backside or the frame placed on it, and destroying slot 1
			// also removes the items parented to that frame.
			UnityEngine.Object.Destroy(((Index)bar.GetComponent(typeof(Index))).varObjectArr[0]);
			UnityEngine.Object.Destroy(((Index)bar.GetComponent(typeof(Index))).varObjectArr[1]);
		}
		this.activeFrames = null;
	}

	public void onClick()
	{
		RaycastHit raycastHit;
		var ray = UnityEngine.Camera.main.ScreenPointToRay(
			UnityEngine.Input.mousePosition);
		// Only an object tagged "field" whose position lies inside boundaries can be picked up.
		if (Physics.Raycast(ray, out raycastHit) &&
			raycastHit.transform.tag == "field" &&
			this.boundaries.Contains(raycastHit.transform.position))
		{
			this.currentSelected = raycastHit.transform.gameObject;
			// returnPos is taken before the lift, so a return also restores the original depth.
			this.returnPos = this.currentSelected.transform.position;
			var position = this.currentSelected.transform.position;
			// Moves the frame 0.5 toward negative z while it is dragged; a drop inside the area
			// adds the 0.5 back.
			position.z = this.currentSelected.transform.position.z - 0.5f;
			this.currentSelected.transform.position = position;
			var mousePos = UnityEngine.Camera.main.ScreenToWorldPoint(
				UnityEngine.Input.mousePosition);
			this.currentSelected.transform.position = new Vector3(mousePos.x, mousePos.y, this.currentSelected.transform.position.z);
			this.state = "dragging";
		}
	}

	public void dragObject()
	{
		// Release is checked before hold, so the frame stops moving on the frame the button goes
		// up.
		if (UnityEngine.Input.GetKeyUp(KeyCode.Mouse0))
			this.onRelease();
		else if (UnityEngine.Input.GetKey(KeyCode.Mouse0))
		{
			var mousePos = UnityEngine.Camera.main.ScreenToWorldPoint(
				UnityEngine.Input.mousePosition);
			this.currentSelected.transform.position = new Vector3(mousePos.x, mousePos.y, this.currentSelected.transform.position.z);
		}
	}

	public void onRelease()
	{
		Vector3 backside;
		Vector2 backsidePos;
		Vector2 selectedPos;
		// Rect.Contains with a Vector3 tests only x and y.
		if (!this.boundaries.Contains(this.currentSelected.transform.position))
		{
			foreach (var bar in this.containerBars)
			{
				backside = ((Index)bar.GetComponent(typeof(Index))).varObjectArr[0].transform
					.position;
				backsidePos = new Vector2(backside.x, backside.y);
				selectedPos = new Vector2(this.currentSelected.transform.position.x, this.currentSelected.transform.position.y);
				// Only bars whose backside lies within 0.5 units in x and y are considered.
				if (Vector2.Distance(backsidePos, selectedPos) > 0.5f)
				{
					continue;
				}
				// The dragged frame's own Index.index must equal the backside's 10 - itemCount.
				if (((Index)((Index)bar
							.GetComponent(typeof(Index))).varObjectArr[0]
						.GetComponent(typeof(Index))).index == ((Index)this.currentSelected
							.GetComponent(typeof(Index))).index)
				{
					// The frame snaps onto the backside, depth included, and takes its place in
					// slot 0, so destroyGame removes it with the bar.
					this.currentSelected.transform.position = ((Index)bar
						.GetComponent(typeof(Index))).varObjectArr[0].transform
						.position;
					UnityEngine.Object.Destroy(((Index)bar
						.GetComponent(typeof(Index))).varObjectArr[0]);
					((Index)bar
						.GetComponent(typeof(Index))).varObjectArr[0]
						= this.currentSelected;
					this.removeFromArray(this.currentSelected);
					this.currentSelected = null;
					this.returnPos = Vector3.zero;
					this.score++;
					// Flag 0 marks the drop that fills the last bar of the round; flag 1 marks any
					// other correct drop.
					if (this.score == this.containerBars.Length)
						QualedexAni.setAnimationFlag(this.aniObject, 0);
					else
						QualedexAni.setAnimationFlag(this.aniObject, 1);
					this.state = "evaluating";
					this.audio.PlayOneShot(this.correctSound,
						this.audio.volume * container.Effects);
					return;
				}
				// Each nearby bar that does not match counts one wrong click and the loop goes on,
				// so the frame still goes back below with both sounds.
				this.totalWrongClicks++;
				this.audio.PlayOneShot(this.wrongSound,
					this.audio.volume * container.Effects);
				QualedexAni.setAnimationFlag(this.aniObject, 2);
			}
			// Reached when no bar accepted the frame, whether or not one was near; resetObject
			// then moves the frame back.
			this.audio.PlayOneShot(this.returnSound,
				this.audio.volume * container.Effects);
			this.state = "resetting";
		}
		else
		{
			// A drop inside the area leaves the frame where it is and only undoes the lift.
			var position = this.currentSelected.transform.position;
			position.z = this.currentSelected.transform.position.z + 0.5f;
			this.currentSelected.transform.position = position;
			this.currentSelected = null;
			this.returnPos = Vector3.zero;
			this.state = "waiting";
		}
	}

	public void removeFromArray(GameObject obj)
	{
		// Clears the first slot holding obj and does nothing if no slot does; slots are set to
		// null, not removed.
		for (var i = 0; i < this.activeFrames.Length; i++)
		{
			if (this.activeFrames[i] != obj)
			{
				continue;
			}
			this.activeFrames[i] = null;
			break;
		}
	}

	public void resetObject()
	{
		if (this.timer >= 1)
		{
			this.timer = 0;
			this.returnPos = Vector3.zero;
			this.currentSelected = null;
			this.state = "waiting";
		}
		else
		{
			// Each step covers a share t = timer of the remaining distance, so the motion slows
			// near returnPos; timer rises by twice the frame time and is reset to 0 for the next
			// return.
			this.currentSelected.transform.position = Vector3.Lerp(this.currentSelected.transform.position,
				this.returnPos, this.timer);
			this.timer += Time.deltaTime * 2f;
		}
	}

	public void evaluateGame()
	{
		// A score below the bar count means the round goes on.
		if (this.score != this.containerBars.Length)
			this.state = "waiting";
		else
		{
			// game counts rounds built, so with games = 3 rounds 1 and 2 go to changing and round
			// 3 ends.
			if (this.game != this.games)
				this.state = "changing";
			else
				this.state = "ending";
		}
	}

	public void changeGame()
	{
		// Waits for canChange before the old round is removed and the next one built.
		if (((QualedexAni)this.aniObject.GetComponent(typeof(QualedexAni)))
			.canChange)
		{
			this.destroyGame();
			this.createGame();
			this.state = "waiting";
		}
	}

	public void endGame()
	{
		// Once canChange holds, this moves through one stage per frame: spawn the stars with
		// setStars from time and wrong clicks, start the fade when Stars.canEnd is set, then go to
		// the map or the level, by container.fromMap, after the fade is opaque.
		if (((QualedexAni)this.aniObject.GetComponent(typeof(QualedexAni)))
			.canChange)
		{
			if (this.starObject == null)
			{
				this.starObject = (GameObject)UnityEngine.Object.Instantiate(
					this.starObjectFab, new Vector3(0, 4.7f, -2), Quaternion.identity);
				((Stars)starObject.GetComponent(typeof(Stars)))
						.numberOfStars = ((Masterfunctions)this.masterObject
					.GetComponent(typeof(Masterfunctions)))
						.setStars(this.totalTime, this.totalWrongClicks);
			}
			else
			{
				if (((Stars)starObject.GetComponent(typeof(Stars)))
						.canEnd
					&&
					!((Fadetoblack)this.fadeObj.GetComponent(typeof(Fadetoblack)))
						.show)
				{
					((Stars)starObject.GetComponent(typeof(Stars)))
						.canEnd = false;
					this.fadeObj.renderer.enabled = true;
					((Fadetoblack)this.fadeObj.GetComponent(typeof(Fadetoblack)))
							.show = true;
				}
				else
				{
					if (this.fadeObj.renderer.material.color.a >= 1)
					{
						if (container.fromMap)
							Masterfunctions.enterMap();
						else
							Masterfunctions.enterLevel();
					}
				}
			}
		}
	}

	public new void Main()
    {
    }
}
