/*
 * Runs a "missing numbers" puzzle over a sequence of number rows decoded from the master string.
 * `initData` decodes the string into `lines` and `fill`. Each `initScene` call lays out one row of
 * cells, blank and locked, then advances `currentGame`. In the "waiting" state, a click selects a
 * blank cell with `fieldClick`, and a key from the on-screen number board is checked by
 * `numberClick`. A correct key moves the state to "evaluating", which leads to "changing" (rebuild
 * the next row) or "ending". Elapsed time and wrong answers accumulate during play and feed the
 * star rating shown in `endGame` before a fade and a return to the map or level.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class Missingnumbers : UnityEngine.MonoBehaviour
{
	public float distanceBetweenX;

	public float distanceBetweenY;

	public float cellWidth;

	public float cellHeight;

	public float z;

	/// <summary>
	/// One int array per row, holding the cell numbers; `currentGame` indexes it.
	/// </summary>
	public UnityScript.Lang.Array lines;

	/// <summary>
	/// One bool array per row, parallel to `lines`; true marks a cell that is already shown and
	/// locked.
	/// </summary>
	public UnityScript.Lang.Array fill;

	public int[] currentLine;

	public bool[] currentFill;

	/// <summary>
	/// Cells of the current row, destroyed by `destroyGame` before the next row is built.
	/// </summary>
	public UnityScript.Lang.Array sceneObjects;

	public int currentGame;

	public UnityEngine.GameObject[] gridFabs;

	public int progress;

	/// <summary>
	/// Number of blank cells in the current row; the row is finished when `progress` equals it.
	/// </summary>
	public int targetNum;

	public UnityEngine.GameObject activeAura;

	public UnityEngine.GameObject currentActive;

	public UnityEngine.GameObject slideKeyboard;

	public UnityEngine.GameObject correctClick;

	public UnityEngine.GameObject wrongClick;

	public UnityEngine.GameObject tutorialSlides;

	public string masterstring;

	public UnityEngine.GameObject masterObject;

	public UnityEngine.GameObject fadeObj;

	public UnityEngine.AudioClip tickSound;

	public UnityEngine.AudioClip unTickSound;

	public UnityEngine.AudioClip lockedSelectionSound;

	/// <summary>
	/// Any unknown value falls back to "waiting" on the next frame.
	/// </summary>
	public string state;

	public UnityEngine.GameObject stopwatch;

	public int audioIndex;

	public float totalTime;

	public int totalWrongClicks;

	public UnityEngine.GameObject aniObject;

	public UnityEngine.GameObject starObjectFab;

	public UnityEngine.GameObject starObject;

	public virtual void Start()
	{
		lines = new UnityScript.Lang.Array();
		fill = new UnityScript.Lang.Array();
		sceneObjects = new UnityScript.Lang.Array();
		currentGame = 0;
		fadeObj = UnityEngine.GameObject.Find("FTBObj");
		masterObject = UnityEngine.GameObject.Find("Master");
		// Without a master object, `slideKeyboard` and `masterstring` keep their serialized
		// values, and `initData` and `Update` depend on both.
		if (masterObject != null)
		{
			((Masterfunctions) masterObject.GetComponent(typeof(Masterfunctions))).setMiniBG();
			UnityEngine.GameObject audioPlayer = UnityEngine.GameObject.Find("helpAudio");
			if (audioPlayer != null)
			{
				audioPlayer.audio.clip = Masterfunctions.getAudio(audioIndex);
				if (audioPlayer.audio.clip != null && !container.firstEntrance[audioIndex])
				{
					container.firstEntrance[audioIndex] = true;
					audioPlayer.audio.Play(44100u);
				}
			}
			slideKeyboard = ((Masterfunctions) masterObject.GetComponent(typeof(Masterfunctions))).setKeyboardType();
			masterstring = ((container) masterObject.GetComponent(typeof(container))).masterString;
		}
		((Menumaster) UnityEngine.GameObject.Find("Home").GetComponent(typeof(Menumaster))).tutorialSlideFab = tutorialSlides;
		stopwatch = UnityEngine.GameObject.Find("Stopwatch");
		stopwatch.SendMessage("setTargetVal", container.timeCriteria);
		initData();
		initScene();
		totalTime = 0;
		totalWrongClicks = 0;
	}

	public virtual void Update()
	{
		if (!container.menuOpen)
		{
			switch (state)
			{
				case "waiting":
				{
					// `keyVal` 100 means no key is pending; `numberClick` always resets it to 100,
					// so each key press is handled once.
					if (((Numberboard) slideKeyboard.GetComponent(typeof(Numberboard))).keyVal != 100)
					{
						numberClick();
					}
					else if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Mouse0))
					{
						UnityEngine.RaycastHit vHit = default(UnityEngine.RaycastHit);
						UnityEngine.Ray ray = UnityEngine.Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
						if (UnityEngine.Physics.Raycast(ray, out vHit))
						{
							if (vHit.transform.tag == "field")
							{
								fieldClick(vHit.transform.gameObject);
							}
						}
					}
					// Time accrues only while waiting, so the transition and ending states are not
					// counted.
					totalTime += UnityEngine.Time.deltaTime;
					stopwatch.SendMessage("setFraction", totalTime);
					break;
				}
				case "evaluating":
				{
					evaluateProgress();
					break;
				}
				case "changing":
				{
					changeGame();
					break;
				}
				case "ending":
				{
					endGame();
					break;
				}
				default:
				{
					state = "waiting";
					break;
				}
			}
		}
	}

	public virtual void initScene()
	{
		currentLine = (int[]) lines[currentGame];
		currentFill = (bool[]) fill[currentGame];
		((Numberboard) slideKeyboard.GetComponent(typeof(Numberboard))).keyVal = 100;
		targetNum = 0;
		for (int i = 0; i < UnityScript.Lang.Extensions.get_length(currentFill); i++)
		{
			if (!currentFill[i])
			{
				// Only blank cells count toward the target.
				targetNum++;
			}
		}
		cellHeight = gridFabs[0].transform.localScale.y;
		cellWidth = gridFabs[0].transform.localScale.x;
		distanceBetweenX = 0.03f;
		distanceBetweenY = 0.04f;
		z = -0.5f;
		progress = 0;
		float startOffsetX = 0;
		int v = 0;
		int g = 0;
		g = 0;
		// Centres the row on x = 0: e.g. 3 cells of width 1 with gap 0.03 give (3 + 0.06 − 1)/2 =
		// 1.03, so centres sit at −1.03, 0 and 1.03.
		startOffsetX = (currentLine.Length * cellWidth + (currentLine.Length - 1) * distanceBetweenX - cellWidth) / 2f;
		int i2 = v;
		int l = currentLine.Length;
		UnityEngine.GameObject field;
		while (i2 < l)
		{
			// The cell's number value selects its prefab, so `gridFabs` needs an entry for every
			// number used; `currentFill[g]` requires the fill row to be at least as long as the
			// line row.
			field = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(gridFabs[currentLine[g]], new UnityEngine.Vector3(-startOffsetX + i2 * (cellWidth + distanceBetweenX), 0f, z), gridFabs[g].transform.rotation);
			((Index) field.GetComponent(typeof(Index))).varBool = currentFill[g];
			if (((Index) field.GetComponent(typeof(Index))).varBool)
			{
				// Filled cells show `tex[0]` and blank cells `tex[1]`; a correct answer later
				// switches a blank cell to `tex[0]`.
				field.renderer.material.mainTexture = ((Index) field.GetComponent(typeof(Index))).tex[0];
			}
			else
			{
				field.renderer.material.mainTexture = ((Index) field.GetComponent(typeof(Index))).tex[1];
			}
			sceneObjects.Add(field);
			g++;
			i2++;
		}
		// After building, `currentGame` counts the rows built so far, which `evaluateProgress`
		// compares with `lines.length`.
		currentGame++;
		state = "waiting";
	}

	public virtual void initData()
	{
		string linesText = null;
		string fillText = null;
		// Expects "rows fill" separated by a space, with rows joined by '&' and values by '%';
		// e.g. "3%5%7&1%2 1%0%1&0%1" yields rows [3,5,7], [1,2] and fills [true,false,true],
		// [false,true].
		linesText = masterstring.Split(' ')[0];
		fillText = masterstring.Split(' ')[1];
		string[] lineRanges = linesText.Split('&');
		int i = 0;
		for (int j = lineRanges.Length; i < j; i++)
		{
			UnityScript.Lang.Array numbers;
			numbers = new UnityScript.Lang.Array();
			string[] values = lineRanges[i].Split('%');
			int l = 0;
			for (int m = values.Length; l < m; l++)
			{
				numbers.Add(UnityScript.Lang.UnityBuiltins.parseInt(values[l]));
			}
			lines.Add(numbers.ToBuiltin(typeof(int)));
			numbers.Clear();
		}
		string[] fillRanges = fillText.Split('&');
		int d;
		d = 0;
		for (int a = fillRanges.Length; d < a; d++)
		{
			UnityScript.Lang.Array flags;
			flags = new UnityScript.Lang.Array();
			int b;
			b = 0;
			string[] values;
			values = fillRanges[d].Split('%');
			for (int v = values.Length; b < v; b++)
			{
				// Only the exact text "1" counts as filled; any other value becomes a blank cell.
				flags.Add(values[b] == "1");
			}
			fill.Add(flags.ToBuiltin(typeof(bool)));
		}
	}

	public virtual void fieldClick(UnityEngine.GameObject obj)
	{
		// Locked cells cannot be selected and only play the locked sound.
		if (!((Index) obj.GetComponent(typeof(Index))).varBool)
		{
			if (currentActive == null)
			{
				currentActive = obj;
				activeAura.renderer.enabled = true;
				// The aura sits just behind the selected cell in z.
				activeAura.transform.position = new UnityEngine.Vector3(currentActive.transform.position.x, currentActive.transform.position.y, currentActive.transform.position.z + 0.01f);
				this.audio.PlayOneShot(tickSound, this.audio.volume * container.Effects);
			}
			else if (currentActive != obj)
			{
				currentActive = obj;
				activeAura.transform.position = new UnityEngine.Vector3(currentActive.transform.position.x, currentActive.transform.position.y, currentActive.transform.position.z + 0.01f);
				this.audio.PlayOneShot(tickSound, this.audio.volume * container.Effects);
			}
			else
			{
				// Clicking the selected cell again deselects it.
				currentActive = null;
				activeAura.renderer.enabled = false;
				this.audio.PlayOneShot(unTickSound, this.audio.volume * container.Effects);
			}
		}
		else
		{
			this.audio.PlayOneShot(lockedSelectionSound, this.audio.volume * container.Effects);
		}
	}

	public virtual void numberClick()
	{
		UnityEngine.GameObject clickMark = null;
		UnityEngine.Vector3 createPos = UnityEngine.Camera.main.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
		if (currentActive != null)
		{
			// A correct key locks the cell, so a later `fieldClick` treats it as filled.
			if (((Index) currentActive.GetComponent(typeof(Index))).index == ((Numberboard) slideKeyboard.GetComponent(typeof(Numberboard))).keyVal)
			{
				((Index) currentActive.GetComponent(typeof(Index))).varBool = true;
				currentActive.renderer.material.mainTexture = ((Index) currentActive.GetComponent(typeof(Index))).tex[0];
				activeAura.renderer.enabled = false;
				clickMark = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(correctClick, new UnityEngine.Vector3(createPos.x, createPos.y, -1f), correctClick.transform.rotation);
				progress++;
				if (progress == targetNum)
				{
					QualedexAni.setAnimationFlag(aniObject, 0);
				}
				else
				{
					QualedexAni.setAnimationFlag(aniObject, 1);
				}
				currentActive = null;
				state = "evaluating";
			}
			else if (((Numberboard) slideKeyboard.GetComponent(typeof(Numberboard))).keyVal != 100)
			{
				QualedexAni.setAnimationFlag(aniObject, 2);
				clickMark = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(wrongClick, new UnityEngine.Vector3(createPos.x, createPos.y, -1f), wrongClick.transform.rotation);
				totalWrongClicks++;
			}
		}
		((Numberboard) slideKeyboard.GetComponent(typeof(Numberboard))).keyVal = 100;
	}

	public virtual void evaluateProgress()
	{
		state = "waiting";
		if (progress == targetNum)
		{
			UnityEngine.MonoBehaviour.print("changing");
			state = "changing";
			// When the last row has been built and solved, the game ends instead of rebuilding.
			if (currentGame == lines.length)
			{
				state = "ending";
			}
		}
	}

	public virtual void changeGame()
	{
		// `initScene` increments `currentGame`, so each change loads the next row.
		destroyGame();
		initScene();
		state = "waiting";
	}

	public virtual void destroyGame()
	{
		for (int i = 0; i < sceneObjects.length; i++)
		{
			if ((UnityEngine.GameObject) sceneObjects[i] != null)
			{
				object x = sceneObjects[i];
				// Entries in the untyped array are coerced to `UnityEngine.Object` before
				// `Destroy`.
				if (!(x is UnityEngine.Object))
				{
					x = Boo.Lang.Runtime.RuntimeServices.Coerce(x, typeof(UnityEngine.Object));
				}
				UnityEngine.Object.Destroy((UnityEngine.Object) x);
			}
		}
		sceneObjects.Clear();
	}

	public virtual void endGame()
	{
		// Runs every frame in "ending": the first pass spawns the stars, a later pass starts the
		// fade once the stars allow it, and the scene switches when the fade alpha reaches 1.
		if (((QualedexAni) aniObject.GetComponent(typeof(QualedexAni))).canChange)
		{
			if (starObject == null)
			{
				starObject = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(starObjectFab, new UnityEngine.Vector3(0, 4.7f, -2f), UnityEngine.Quaternion.identity);
				((Stars) starObject.GetComponent(typeof(Stars))).numberOfStars = ((Masterfunctions) masterObject.GetComponent(typeof(Masterfunctions))).setStars(totalTime, totalWrongClicks);
			}
			else if (((Stars) starObject.GetComponent(typeof(Stars))).canEnd && !((Fadetoblack) fadeObj.GetComponent(typeof(Fadetoblack))).show)
			{
				((Stars) starObject.GetComponent(typeof(Stars))).canEnd = false;
				fadeObj.renderer.enabled = true;
				((Fadetoblack) fadeObj.GetComponent(typeof(Fadetoblack))).show = true;
			}
			else if (!(fadeObj.renderer.material.color.a < 1))
			{
				// `fromMap` decides whether play returns to the map or to the level.
				if (container.fromMap)
				{
					Masterfunctions.enterMap();
				}
				else
				{
					Masterfunctions.enterLevel();
				}
			}
		}
	}

	public virtual void Main()
	{
	}
}
