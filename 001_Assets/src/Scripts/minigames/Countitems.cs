/*
 * Runs a counting minigame in which cards move down through five slots and the player types the
 * item count of the card in slot 2 on a number keyboard. The configuration string from the master
 * object gives one item count per card. Update drives a string state machine. In "waiting" it
 * reads the keyboard; in "evaluate" it chooses between sliding and ending; in "changing" it runs
 * one slide step per frame; in "ending" it shows the stars, fades out and leaves the scene. Cards
 * are kept in the cards array by slot number. gameCount counts the cards created so far, and both
 * card creation and the end check read it. Total time and wrong answers build up for the star
 * rating.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Countitems : MonoBehaviour
{
	/// <summary>
	/// Item count for each card in play order, parsed from masterstring; createCard reads entry
	/// gameCount for the next card.
	/// </summary>
	public int[] game;
	/// <summary>
	/// Cards created so far, which is also the index of the next entry in game; it is 3 right after
	/// initGame.
	/// </summary>
	public int gameCount;
	public int score;
	/// <summary>
	/// Five slot positions: slot 2 is the answer slot, new cards appear at slot 4, and each slide
	/// moves every card one slot lower.
	/// </summary>
	public Vector3[] positions;
	public GameObject cardFab;
	public GameObject starFab;
	public GameObject[] itemFabs;
	public GameObject[] cards;
	public GameObject star;
	/// <summary>
	/// Slide progress from 0 to 1; changeCard adds twice the frame time, so one slide takes about
	/// half a second.
	/// </summary>
	public float timer;
	/// <summary>
	/// Scale for a card in slot 2; scaleModified is used in every other slot, and changeCard blends
	/// between the two as cards cross slot 2.
	/// </summary>
	public Vector3 scaleOriginal;
	public Vector3 scaleModified;
	public float itemScale;
	public GameObject wrongObject;
	public GameObject correctObject;
	public GameObject keyboard;
	/// <summary>
	/// Current state name; Update sends any value it does not handle, such as null on the first
	/// frame, to "waiting".
	/// </summary>
	public string state;
	public GameObject tutorialSlides;
	public string masterstring;
	public GameObject masterObject;
	public GameObject fadeObj;
	public GameObject stopwatch;
	public int audioIndex;
	public AudioClip swooshSound;
	public float totalTime;
	public int totalWrongClicks;
	public GameObject aniObject;
	public GameObject starObjectFab;
	public GameObject starObject;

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
				// The help clip plays only when container.firstEntrance has no mark for this
				// audioIndex, and setting the mark keeps later loads of the minigame from playing
				// it.
				if (helpAudio.audio.clip != null && !container.firstEntrance[this.audioIndex])
				{
					container.firstEntrance[this.audioIndex] = true;
					helpAudio.audio.Play(44100u);
				}
			}
			this.keyboard = ((Masterfunctions)this.masterObject.GetComponent(typeof(Masterfunctions))).setKeyboardType();
			this.masterstring = ((container)this.masterObject.GetComponent(typeof(container))).masterString;
		}
		((Menumaster)GameObject.Find("Home").GetComponent(typeof(Menumaster)))
			.tutorialSlideFab = this.tutorialSlides;
		this.stopwatch = GameObject.Find("Stopwatch");
		this.stopwatch.SendMessage("setTargetVal", container.timeCriteria);
		// initGame must run after masterstring is read, because initData parses it into game.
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
					this.getInput();
					break;
				case "evaluate":
					this.evaluateGame();
					break;
				case "changing":
					this.changeCard();
					break;
				case "ending":
					this.endGame();
					break;
				case "animate":
					break;
				default:
					this.state = "waiting";
					break;
			}
			// Time stops in the ending state, so setStars gets the time up to the last answer.
			if (this.state != "ending")
			{
				this.totalTime += Time.deltaTime;
				this.stopwatch.SendMessage("setFraction", this.totalTime);
			}
		}
	}

	public void initData()
	{
		// Splits masterstring on '%' and parses each part; for example, "3%5%2" gives game = {3,
		// 5, 2}.
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		foreach (string text
			in this.masterstring.Split(new char[] { '%' }))
		{
			array.Add(UnityBuiltins.parseInt(text));
		}
		this.game = (int[])array.ToBuiltin(typeof(int));
	}

	public void initGame()
	{
		// Three cards are created at once in slots 2 to 4, so game needs at least three entries.
		this.cards = new GameObject[5];
		this.initData();
		this.star = (GameObject)UnityEngine.Object.Instantiate(this.starFab,
			positions[2], starFab.transform.rotation);
		Vector3 position = this.star.transform.position;
		position.z = -0.05f;
		this.star.transform.position = position;
		this.cards[2] = this.createCard(this.positions[2]);
		this.cards[3] = this.createCard(this.positions[3]);
		this.cards[4] = this.createCard(this.positions[4]);
	}

	public GameObject createCard(Vector3 pos)
	{
		GameObject card = null;
		var itemIndex = 0;
		card = (GameObject)UnityEngine.Object.Instantiate(this.cardFab,
			pos, cardFab.transform.rotation);
		((Index)card.GetComponent(typeof(Index)))
			.index = this.game[this.gameCount];
		((Index)card.GetComponent(typeof(Index)))
			.varObjectArr = new GameObject[((Index)card
				.GetComponent(typeof(Index))).index];
		// One item prefab is picked per card: Range(0.5, n - 0.5) floored gives 0 to n - 1, so
		// with 4 prefabs 0.5..3.5 floors to 0, 1, 2 or 3.
		itemIndex = UnityEngine.Mathf.FloorToInt(
			UnityEngine.Random.Range(0.5f, UnityBuiltins.parseFloat(this.itemFabs.Length) - 0.5f)
		);
		// Items go to the card's varTransforms positions, are scaled by itemScale and are parented
		// to the card so they move and scale with it.
		for (var i = 0;
			i < ((Index)card.GetComponent(typeof(Index)))
				.index;
			i++)
		{
			((Index)card.GetComponent(typeof(Index)))
				.varObjectArr[i]
					= (GameObject)UnityEngine
						.Object.Instantiate(this.itemFabs[itemIndex],
							((Index)card.GetComponent(typeof(Index)))
								.varTransforms[i].position,
							this.itemFabs[itemIndex].transform.rotation);
			((Index)card.GetComponent(typeof(Index)))
				.varObjectArr[i].transform
					.localScale = Vector3.Scale(
						((Index)card.GetComponent(typeof(Index)))
							.varObjectArr[i]
							.transform.localScale,
						Vector3.one * this.itemScale);
			((Index)card.GetComponent(typeof(Index)))
				.varObjectArr[i]
					.transform.parent = card.transform;
		}
		// Only a card created in slot 2 gets the full size; cards added later at slot 4 start at
		// scaleModified.
		if (pos != this.positions[2])
			card.transform
				.localScale = this.scaleModified;
		else
			card.transform
				.localScale = this.scaleOriginal;
		this.gameCount++;
		return card;
	}

	public void changeCard()
	{
		// The card pushed into slot 0 by the previous slide is removed now, and clearing it first
		// keeps the loop below from using positions[i - 1] with i = 0.
		if (this.cards[0] != null)
		{
			UnityEngine.Object.Destroy(this.cards[0]);
			this.cards[0] = null;
		}
		for (int i = 0; i < this.cards.Length; i++)
		{
			if (this.cards[i] != null)
			{
				this.cards[i]
					.transform
					.position = Vector3.Lerp(this.positions[i],
						this.positions[i - 1], this.timer);
				// The card leaving slot 2 shrinks while the card coming from slot 3 grows.
				if (i == 2)
					cards[i]
						.transform
						.localScale = Vector3.Lerp(this.scaleOriginal,
							this.scaleModified, this.timer);
				if (i == 3)
					cards[i]
						.transform
						.localScale = Vector3.Lerp(this.scaleModified,
							this.scaleOriginal, this.timer);
			}
		}
		// Positions are set before this check, and Lerp clamps timer to 1, so on the frame that
		// ends the slide each card reaches its target slot before shiftCards renumbers the slots.
		if (timer >= 1)
		{
			this.timer = 0;
			this.shiftCards();
			// A new card enters at slot 4 only while game has entries left.
			if (this.gameCount < this.game.Length)
				this.cards[4] = this.createCard(this.positions[4]);
			((Pulse)this.star.GetComponent(typeof(Pulse))).modDir = "up";
			((Pulse)this.star.GetComponent(typeof(Pulse))).timer = 0;
			this.state = "waiting";
		}
		else
			this.timer += Time.deltaTime * 2;
	}

	public void shiftCards()
	{
		for (var i = 1; i < this.cards.Length; i++)
			this.cards[i - 1] = this.cards[i];
		this.cards[4] = null;
	}

	public void getInput()
	{
		// keyVal 100 means no key is pending; both branches reset it to 100 so each key press is
		// judged once.
		if (((Numberboard)this.keyboard.GetComponent(typeof(Numberboard))).keyVal != 100)
		{
			GameObject feedback = null;
			Vector3 mousePos = UnityEngine.Camera
				.main.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
			if (((Numberboard)this.keyboard.GetComponent(typeof(Numberboard))).keyVal == ((Index)this.cards[2].GetComponent(typeof(Index))).index)
			{
				feedback = (GameObject)UnityEngine.Object.Instantiate(this.correctObject,
					new Vector3(mousePos.x, mousePos.y, this.keyboard.transform.position.z - 0.3f),
					Quaternion.identity);
				this.score++;
				// score equals gameCount only on the last correct answer, after every entry has
				// become a card; for example, with five entries the fifth correct answer meets
				// gameCount 5. Flag 0 is set then, and flag 1 for other correct answers.
				if (this.score == this.gameCount)
					QualedexAni.setAnimationFlag(this.aniObject, 0);
				else
					QualedexAni.setAnimationFlag(this.aniObject, 1);
				((Numberboard)this.keyboard.GetComponent(typeof(Numberboard))).keyVal
					= 100;
				this.state = "evaluate";
			}
			else
			{
				feedback = (GameObject)UnityEngine.Object.Instantiate(this.wrongObject,
					new Vector3(mousePos.x, mousePos.y, this.keyboard.transform.position.z - 0.3f),
					Quaternion.identity);
				((Numberboard)this.keyboard.GetComponent(typeof(Numberboard))).keyVal = 100;
				// A wrong answer leaves the state at waiting and adds to totalWrongClicks for
				// setStars.
				QualedexAni.setAnimationFlag(this.aniObject, 2);
				this.totalWrongClicks++;
			}
		}
	}

	public void evaluateGame()
	{
		if (this.score >= this.gameCount)
			this.state = "ending";
		else
		{
			// The volume is the source volume times container.Effects.
			this.audio.PlayOneShot(this.swooshSound,
				this.audio.volume * container.Effects);
			// Starts the slide and sets the star's Pulse to "down" from its modifier; changeCard
			// sets it back to "up" when the slide ends.
			this.state = "changing";
			((Pulse)this.star.GetComponent(typeof(Pulse))).varMod =
					((Pulse)this.star.GetComponent(typeof(Pulse))).modifier;
			((Pulse)this.star.GetComponent(typeof(Pulse))).modDir = "down";
			((Pulse)this.star.GetComponent(typeof(Pulse))).timer = 0;
		}
	}

	public void endGame()
	{
		// Once canChange holds, this moves through one stage per frame: create the stars, then
		// start the fade, then leave the scene once the fade is opaque.
		if (((QualedexAni)this.aniObject
			.GetComponent(typeof(QualedexAni))).canChange)
		{
			if (this.starObject == null)
			{
				this.starObject
					= (GameObject)UnityEngine.Object.Instantiate(this.starObjectFab,
						new Vector3(0, 4.7f, -2), Quaternion.identity);
				((Stars)this.starObject
						.GetComponent(typeof(Stars))).numberOfStars
					= ((Masterfunctions)this.masterObject
						.GetComponent(typeof(Masterfunctions)))
							.setStars(this.totalTime, this.totalWrongClicks);
				return;
			}
			// Clearing canEnd makes the fade start only once.
			if (((Stars)this.starObject.GetComponent(typeof(Stars))).canEnd
				&&
				!((Fadetoblack)this.fadeObj.GetComponent(typeof(Fadetoblack))).show)
			{
				((Stars)starObject.GetComponent(typeof(Stars))).canEnd = false;
				this.fadeObj
					.renderer.enabled = true;
				((Fadetoblack)this.fadeObj.GetComponent(typeof(Fadetoblack)))
						.show = true;
				return;
			}
			if (this.fadeObj.renderer.material.color.a >= 1)
			{
				if (container.fromMap)
					Masterfunctions.enterMap();
				else
					Masterfunctions.enterLevel();
			}
		}
	}

	public new void Main()
    {
    }
}
