/*
 * Runs one colour-by-number round. A drawing prefab is spawned whose regions carry number labels
 * and whose trailing entries act as paint buckets. The player picks a bucket, then clicks regions
 * whose index matches it. `Update` drives a string state machine ("waiting", "evaluate",
 * "ending"), and `onClick` moves it from waiting to evaluate after each correct paint.
 * `evaluateGame` sends it to ending once `score` equals `pieces`. `endGame` waits for the
 * animation object to allow a change, destroys the round's objects, flags `gameEnd` on
 * `Threeinonemaster` and disables this component.
 */
using System;

[Serializable]
public class Coloring : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Selected by `gameInt` in `initGame`, so `gameInt` must be a valid index here.
	/// </summary>
	public UnityEngine.GameObject[] drawingFabs;

	/// <summary>
	/// Label prefabs indexed by a region's `Index.index` or by a bucket's position (starting at 1),
	/// so the array needs an entry for every number used.
	/// </summary>
	public UnityEngine.GameObject[] numberFabs;

	public UnityEngine.GameObject wrongFab;

	public UnityEngine.GameObject auraFab;

	public UnityEngine.GameObject currentDrawing;

	public int score;

	public UnityEngine.GameObject currentBucket;

	public UnityEngine.GameObject aura;

	/// <summary>
	/// Count of region slots, set in `initGame` even when a region's raycast misses; the round ends
	/// when `score` reaches it.
	/// </summary>
	public int pieces;

	/// <summary>
	/// Any value other than the three handled cases is reset to "waiting" on the next frame.
	/// </summary>
	public string state;

	public int gameInt;

	public UnityEngine.GameObject mObject;

	public UnityEngine.GameObject tutorialSlides;

	public UnityEngine.AudioClip dipBrushSound;

	public UnityEngine.AudioClip paintSound;

	public int audioIndex;

	public virtual void Start()
	{
		((Menumaster) UnityEngine.GameObject.Find("Home").GetComponent(typeof(Menumaster))).tutorialSlideFab = tutorialSlides;
		UnityEngine.GameObject audioPlayer;
		audioPlayer = UnityEngine.GameObject.Find("helpAudio");
		if (audioPlayer != null)
		{
			audioPlayer.audio.clip = Masterfunctions.getAudio(audioIndex);
			// `firstEntrance` makes the help clip play only on the first visit for this
			// `audioIndex`.
			if (audioPlayer.audio.clip != null && !container.firstEntrance[audioIndex])
			{
				container.firstEntrance[audioIndex] = true;
				audioPlayer.audio.Play(44100u);
			}
		}
		initGame();
	}

	public virtual void Update()
	{
		if (!container.menuOpen)
		{
			switch (state)
			{
				case "waiting":
				{
					if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Mouse0))
					{
						onClick();
					}
					break;
				}
				case "evaluate":
				{
					evaluateGame();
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

	public virtual void initGame()
	{
		currentDrawing = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(drawingFabs[gameInt], drawingFabs[gameInt].transform.position, drawingFabs[gameInt].transform.rotation);
		UnityEngine.RaycastHit hit;
		hit = default(UnityEngine.RaycastHit);
		UnityEngine.GameObject x;
		x = default(UnityEngine.GameObject);
		pieces = 0;
		// The drawing's `Index.index` is the bucket count: the first Length − index entries of
		// `varObjectArr` are region markers and the rest are buckets, e.g. Length 8 and index 3
		// give 5 regions and 3 buckets.
		for (int i = 0; i < ((Index) currentDrawing.GetComponent(typeof(Index))).varObjectArr.Length - ((Index) currentDrawing.GetComponent(typeof(Index))).index; i++)
		{
			x = ((Index) currentDrawing.GetComponent(typeof(Index))).varObjectArr[i];
			UnityEngine.Ray ray = new UnityEngine.Ray(x.transform.position, UnityEngine.Vector3.forward);
			// A ray cast forward from each marker finds the region behind it; that region keeps
			// the spawned label in `varObject` so a correct paint can destroy it.
			if (UnityEngine.Physics.Raycast(ray, out hit))
			{
				((Index) hit.transform.gameObject.GetComponent(typeof(Index))).varObject = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(numberFabs[((Index) x.GetComponent(typeof(Index))).index], x.transform.position, UnityEngine.Quaternion.identity);
				hit.transform.gameObject.renderer.material.mainTexture = ((Index) currentDrawing.GetComponent(typeof(Index))).tex[0];
			}
			pieces++;
		}
		int bucketNumber;
		bucketNumber = 1;
		// Buckets get labels `numberFabs[1]`, `numberFabs[2]`, … in array order, offset slightly
		// from the bucket.
		for (int j = ((Index) currentDrawing.GetComponent(typeof(Index))).varObjectArr.Length - ((Index) currentDrawing.GetComponent(typeof(Index))).index; j < ((Index) currentDrawing.GetComponent(typeof(Index))).varObjectArr.Length; j++)
		{
			x = ((Index) currentDrawing.GetComponent(typeof(Index))).varObjectArr[j];
			((Index) x.GetComponent(typeof(Index))).varObject = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(numberFabs[bucketNumber], x.transform.position + new UnityEngine.Vector3(0.02f, 0.1f, -0.01f), UnityEngine.Quaternion.identity);
			bucketNumber++;
		}
		// The aura starts hidden and is later moved onto the selected bucket, keeping this z.
		aura = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(auraFab, new UnityEngine.Vector3(0, 0, -0.01f), UnityEngine.Quaternion.identity);
		aura.renderer.enabled = false;
		aura.transform.localScale = UnityEngine.Vector3.one;
	}

	public virtual void onClick()
	{
		UnityEngine.RaycastHit vHit;
		vHit = default(UnityEngine.RaycastHit);
		UnityEngine.Ray ray;
		ray = UnityEngine.Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
		if (UnityEngine.Physics.Raycast(ray, out vHit))
		{
			UnityEngine.GameObject wrongMark;
			wrongMark = default(UnityEngine.GameObject);
			float fx;
			fx = default(float);
			float fy;
			fy = default(float);
			if (vHit.transform.tag == "bucket")
			{
				// Clicking a different bucket selects it and moves the aura there; clicking the
				// selected one again deselects and hides the aura.
				if (currentBucket != vHit.transform.gameObject)
				{
					currentBucket = vHit.transform.gameObject;
					fx = currentBucket.transform.position.x;
					UnityEngine.Vector3 vi;
					vi = aura.transform.position;
					vi.x = fx;
					aura.transform.position = vi;
					fy = currentBucket.transform.position.y;
					UnityEngine.Vector3 vj;
					vj = aura.transform.position;
					vj.y = fy;
					aura.transform.position = vj;
					if (this.audio.clip != dipBrushSound)
					{
						this.audio.clip = dipBrushSound;
					}
					this.audio.Play();
					if (!aura.renderer.enabled)
					{
						aura.renderer.enabled = true;
					}
				}
				else
				{
					aura.renderer.enabled = false;
					currentBucket = null;
				}
			}
			else if (vHit.transform.tag == "draw" && currentBucket != null)
			{
				// A match compares the bucket's own `Index.index` with the region's, not the label
				// number assigned in `initGame`.
				if (((Index) currentBucket.GetComponent(typeof(Index))).index == ((Index) vHit.transform.gameObject.GetComponent(typeof(Index))).index)
				{
					vHit.transform.gameObject.renderer.material.mainTexture = ((Index) currentDrawing.GetComponent(typeof(Index))).tex[1];
					// Disabling the collider stops later raycasts from hitting this region, so it
					// cannot be scored twice.
					vHit.transform.collider.enabled = false;
					score = score + 1;
					state = "evaluate";
					// Flag 0 plays on the final piece and flag 1 on the others; flag 2 is used for
					// a wrong paint.
					if (score == pieces)
					{
						QualedexAni.setAnimationFlag(((Threeinonemaster) mObject.GetComponent(typeof(Threeinonemaster))).aniObject, 0);
					}
					else
					{
						QualedexAni.setAnimationFlag(((Threeinonemaster) mObject.GetComponent(typeof(Threeinonemaster))).aniObject, 1);
					}
					if (this.audio.clip != paintSound)
					{
						this.audio.clip = paintSound;
					}
					this.audio.Play();
					UnityEngine.Object.Destroy(((Index) vHit.transform.gameObject.GetComponent(typeof(Index))).varObject);
				}
				else
				{
					wrongMark = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(wrongFab, UnityEngine.Camera.main.ScreenToWorldPoint(UnityEngine.Input.mousePosition), UnityEngine.Quaternion.identity);
					((Threeinonemaster) mObject.GetComponent(typeof(Threeinonemaster))).totalWrongClicks = ((Threeinonemaster) mObject.GetComponent(typeof(Threeinonemaster))).totalWrongClicks + 1;
					QualedexAni.setAnimationFlag(((Threeinonemaster) mObject.GetComponent(typeof(Threeinonemaster))).aniObject, 2);
					UnityEngine.Vector3 wi;
					wi = wrongMark.transform.position;
					// Pulls the wrong mark forward in z so it renders in front of the drawing.
					wi.z = -0.05f;
					wrongMark.transform.position = wi;
				}
			}
		}
	}

	public virtual void evaluateGame()
	{
		if (score == pieces)
		{
			state = "ending";
		}
		else
		{
			state = "waiting";
		}
	}

	public virtual void endGame()
	{
		// Teardown waits for the animation to report `canChange`; until then `Update` calls this
		// again every frame.
		if (((QualedexAni) ((Threeinonemaster) mObject.GetComponent(typeof(Threeinonemaster))).aniObject.GetComponent(typeof(QualedexAni))).canChange)
		{
			if (currentDrawing != null)
			{
				UnityEngine.Object.Destroy(currentDrawing);
			}
			if (aura != null)
			{
				UnityEngine.Object.Destroy(aura);
			}
			if (currentBucket != null)
			{
				UnityEngine.Object.Destroy(currentBucket);
			}
			((Threeinonemaster) mObject.GetComponent(typeof(Threeinonemaster))).gameEnd = true;
			// Disabling the component stops `Update`, so this teardown runs once.
			enabled = false;
		}
	}

	public virtual void Main()
	{
	}
}
