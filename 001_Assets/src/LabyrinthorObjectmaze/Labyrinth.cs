/*
 * Runs a maze mini-game in which a small character is steered by clicks from point to point along
 * a fixed route, leaving a textured trail behind it. Levels come from a space-separated master
 * string. createScene parses one level and places the route markers, distractors and end cross.
 * Update then drives a string state machine: waiting for a click, moving, checking, changing level
 * or ending. A correct click starts movement toward the clicked position, and each frame
 * moveQualedex stretches the newest quad of the trail mesh until arrive snaps the character onto
 * the target. Elapsed time and wrong clicks are accumulated and turned into stars once every level
 * is done.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]

public class Labyrinth : MonoBehaviour {
	//raycasting, die zu auswertenden Points, das Vertices-Array, die Indexdaten, das Mesh
	public Vector3 beginPoint;
	public Vector3 endPoint;
	/// <summary>
	/// Unit direction of the current segment in the XY plane; it both moves the character and
	/// offsets the trail corners sideways.
	/// </summary>
	public Vector3 v;
	public float zVal;
	//rechtwinkliger Vektor im 3D-Raum
	public float lineWidth;
	/// <summary>
	/// Corners of the current trail quad: P0 and P1 lie on either side of beginPoint, P2 and P3 on
	/// either side of endPoint.
	/// </summary>
	public Vector3 P0;
	public Vector3 P1;
	public Vector3 P2;
	public Vector3 P3;
	
	
	public Mesh mesh;
	public GameObject meshObject;
	
	
	/// <summary>
	/// Trail vertices as Vector3, four per segment; only the last four are rewritten while the
	/// character moves, so earlier segments stay as drawn.
	/// </summary>
	public Array vertices;
	public Array uvs;
	
	/// <summary>
	/// Triangle indices, six per segment, each set pointing at the four vertices appended together
	/// with it.
	/// </summary>
	public Array polygons;
	
	
	public Material _material;
	public Texture2D _texture;
	
	
	public Vector2[] uvTest;
	
	public Vector2 localCoords;
	public Vector2 scaleCoords;
	
	public Vector2 tmpUV;
	public Vector2 tmpVert;
	
	
	
	//Qualedex+Farbpunkte
	public Transform miniQualedexPrefab;
	public Transform miniQualedex;
	public float moveSpeed;
	public GameObject currentNumber;
	
	public Vector3 startPos;
	public Vector3 targetPos;
	//moving objects
	public string direction;
	public string prevDirection;
	public bool moving;
	/// <summary>
	/// Position in indexOrder of the next point the player must click; it starts at 1 because entry
	/// 0 is the start position.
	/// </summary>
	public int currentIndex;
	
	public Transform[] positions;
	/// <summary>
	/// 1-based indices into positions, so every lookup subtracts one.
	/// </summary>
	public int[] indexOrder;
	
	
	
	
	public Array points;
	public GameObject[] pointPrefabs;
	public GameObject[] allerPrefabs;
	public GameObject startarrowFab;
	
	public GameObject startarrow;
	
	public GameObject endcrossFab;
	
	public Array gameArr;
	public int games;
	public int currentGame;
	/// <summary>
	/// Entry 0 picks the prefab for the route markers and the guide number; entry 1 bounds the
	/// random distractor prefabs, or is 0 to use the two fixed alternatives.
	/// </summary>
	public int[] correctNumber;
	
	public bool activeGame;
	/// <summary>
	/// One of "waiting", "checking", "changing" or "ending", or empty while the character walks.
	/// </summary>
	public string state;
	
	//feedback
	public GameObject additionFab;
	public GameObject correctObject;
	public GameObject wrongObject;
	
	
	public GameObject guideObj;
	
	//MapTexturen
	public Texture2D bricks;
	public Texture2D rocks;
	public Texture2D hedges;
	
	
	//Tutorial
	public GameObject tutorialSlides;
	
	public string masterstring;
	public GameObject masterObject;
	//Ende am Ende
	public GameObject fadeObj;
	
	//Statistik
	public GameObject stopwatch;
	
	public int audioIndex;
	
	public float totalTime;
	public int totalWrongClicks;
	public GameObject aniObject;
	
	public GameObject starObjectFab;
	public GameObject starObject;
	
	
	public GameObject audioReminderFab;
	
	
	public void Start () {
		fadeObj = GameObject.Find("FTBObj");
		masterObject = GameObject.Find("Master");
		// Audio, bar type and the level string are only set up when a Master object exists;
		// otherwise masterstring keeps its serialized value.
		if(masterObject!=null)
		{
			((Masterfunctions)(masterObject.GetComponent(typeof(Masterfunctions)))).setMiniBG();
			//audio
			GameObject helpAudio = GameObject.Find("helpAudio");
			if(helpAudio!=null)
			{
				helpAudio.audio.clip = Masterfunctions.getAudio(audioIndex);
				// The help clip plays by itself only on the first entry for this audioIndex; later
				// it is replayed, together with a reminder object, only when container.tens is
				// set. Play(44100) delays the start by 44100 samples.
				if(helpAudio.audio.clip!=null&&!container.firstEntrance[audioIndex])
				{
					container.firstEntrance[audioIndex] = true;
					helpAudio.audio.Play(44100);
				}
				else if(container.tens)
				{
					helpAudio.audio.Play(44100);
					GameObject tmp = (GameObject)(Instantiate(audioReminderFab));
				}
			}
			((Masterfunctions)(masterObject.GetComponent(typeof(Masterfunctions)))).setBarType();
			masterstring = ((container)(masterObject.GetComponent(typeof(container)))).masterString;
		}
		
		((Menumaster)(GameObject.Find("Home").GetComponent(typeof(Menumaster)))).tutorialSlideFab = tutorialSlides;
		
		//stopwatch
		stopwatch = GameObject.Find("Stopwatch");
		stopwatch.SendMessage("setTargetVal", container.timeCriteria);
		
		
		// The start arrow must exist before initScene, because createScene moves it next to the
		// start position.
		startarrow = (GameObject)(Instantiate(startarrowFab, Vector3.zero, Quaternion.identity));
		initScene();
		// The trail arrays are created after initScene; createScene does not use them, and they
		// stay empty until the first correct click.
		vertices = new Array();
		uvs = new Array();
		polygons = new Array();
		//Viereck/Mesh
		meshObject = new GameObject("Line");
		meshObject.AddComponent(typeof(MeshFilter));
	    meshObject.AddComponent(typeof(MeshRenderer));
		if(_material!=null && _texture!=null )
	    	_material.mainTexture = _texture;
	    if(_material!=null )
	        meshObject.renderer.material = _material;
	    mesh = new Mesh();
		activeGame = true;
		totalTime = 0;
		totalWrongClicks = 0;
	}
	
	public void Update () {
		if(!container.menuOpen)
		{
		// The else-if chain belongs to the click test, so checking, changing and ending are only
		// handled while activeGame is true and no click was processed this frame.
		if(activeGame)
		if (Input.GetKeyDown(KeyCode.Mouse0)&&state=="waiting")
		{
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast (ray, out hit)) {
				evaluateClick(hit.transform.gameObject);
			}			
		}
		else if(state=="checking")
			evalScene();
		else if(state=="changing")
			changeScene();
		else if(state=="ending")
			endGame();
		
		//Stats
		if(state!="ending")
		{
			// Time keeps counting in every state except ending, including while the character
			// walks.
			totalTime+=Time.deltaTime;
			stopwatch.SendMessage("setFraction", totalTime);
		}
		
		if(moving)
			moveQualedex();
		// The mesh is rebuilt every frame once any segment exists, since the newest quad changes
		// while the character moves.
		if(polygons.length>0)
		{
		drawMesh();
		}
		}
	}
	
	
	/// <summary>
	/// Appends four placeholder vertices for a new segment plus its two triangles; calculatePoints
	/// must follow to give them real positions.
	/// </summary>
	public void createVertices()
	{
		vertices.Add(P0);
		vertices.Add(P0);
		vertices.Add(P0);
		vertices.Add(P0);
		insertPolygons();
	}
	
	public void calculatePoints()
	{
		// Rotating v by +90 and -90 degrees about z gives the two sideways normals, and half the
		// line width places the corners lineWidth apart. Example: v=(1,0,0) and lineWidth 0.155
		// give P0 = beginPoint+(0,0.0775,0) and P1 = beginPoint-(0,0.0775,0).
		P0 = Quaternion.Euler(0,0,90)*v*(lineWidth/2)+beginPoint;
		P1 = Quaternion.Euler(0,0,-90)*v*(lineWidth/2)+beginPoint;
		P2 = Quaternion.Euler(0,0,90)*v*(lineWidth/2)+endPoint;
		P3 = Quaternion.Euler(0,0,-90)*v*(lineWidth/2)+endPoint;
		P0.z=zVal;
		P1.z=zVal;
		P2.z=zVal;
		P3.z=zVal;
		calculateVertices();
	}
	
	public void calculateVertices()
	{
		if(vertices.length>0)
		{
			vertices[vertices.length-4] = P0;
			vertices[vertices.length-3] = P1;
			vertices[vertices.length-2] = P2;
			vertices[vertices.length-1] = P3;
		}
		calculateUVs();
	}
	
	
	public void insertPolygons()
	{
		// The two triangles share the edge between vertex n-3 (P1) and n-2 (P2), together covering
		// the quad P0, P1, P2, P3.
		polygons.Add(vertices.length-4);
		polygons.Add(vertices.length-2);
		polygons.Add(vertices.length-3);
		polygons.Add(vertices.length-2);
		polygons.Add(vertices.length-1);
		polygons.Add(vertices.length-3);
	}
	
	/// <summary>
	/// Rebuilds UVs for all vertices by mapping world XY onto this object's rectangle. localCoords
	/// moves the lower-left corner (position minus half the scale) to the origin, and dividing by
	/// the scale gives 0..1. Example: position (0,0) and scale (10,6) give localCoords (5,3), so a
	/// vertex at (2,1) becomes (7,4) and UV (0.7, 0.667).
	/// </summary>
	public void calculateUVs()
	{
		
		uvs.Clear();
		scaleCoords = new Vector2(transform.localScale.x,transform.localScale.y);
		localCoords = new Vector2(transform.position.x,transform.position.y) - scaleCoords*0.5f; 
		localCoords = Vector2.zero-localCoords;
		//Für alle Vertices der Mesh die UV-Koordinaten erzeugen
		for(int i=0; i<vertices.length; i++)
		{
			tmpVert = (Vector3)vertices[i];
			tmpVert += localCoords;
			tmpUV = new Vector2(tmpVert.x/scaleCoords.x, tmpVert.y/scaleCoords.y);
			uvs.Add(tmpUV);
		}
		uvTest = (Vector2[])uvs.ToBuiltin(typeof(Vector2));
	}
	
	//Knotenpunkte werden in das Mesh eingetragen und die notwendigen Dreiecke erstellt
	public void drawMesh()
	{	
		//After editing vertices, uvs or polygons, you can rebuild the mesh by calling Mesh.RecalculateNormals and MeshFilter.mesh:
		mesh.Clear();
		// The mesh is cleared first and vertices are set before triangles, so Unity never sees
		// indices beyond the current vertex count.
		mesh.vertices = (Vector3[])vertices.ToBuiltin(typeof(Vector3));
		mesh.uv = (Vector2[])uvs.ToBuiltin(typeof(Vector2));
		mesh.triangles = (int[])polygons.ToBuiltin(typeof(int));
		mesh.RecalculateNormals();
		Destroy(((MeshFilter)meshObject.GetComponent(typeof(MeshFilter))).mesh);
		
	    ((MeshFilter)meshObject.GetComponent(typeof(MeshFilter))).mesh = mesh;
	    meshObject.renderer.material = _material;
	}
	//Gameplay
	public void initScene()
	{
		gameArr = new Array();
		currentGame = 0;
		miniQualedex = (Transform)Instantiate(miniQualedexPrefab, Vector3.zero, miniQualedexPrefab.rotation);
		// Flooring a value in 0..30.5 gives 0 to 30, so bricks and rocks each get ten of the
		// values and hedges the remaining eleven.
		int index = (int)Mathf.Floor(Random.Range(0,30.5f));
		if(index < 10)
			renderer.material.mainTexture = bricks;
		else if(index < 20)
			renderer.material.mainTexture = rocks;
		else
			renderer.material.mainTexture = hedges;
		// initData builds the first level here, so startPos below already holds that level's
		// start.
		initData();
		
		
		// These are only initial values; beginMovement recomputes both points before any segment
		// is drawn.
		beginPoint = new Vector3(startPos.x, startPos.y, zVal);
		endPoint = beginPoint;
		v = Vector3.zero;
		zVal = -0.1f;
		moving = false;
		direction = "right";
		prevDirection = string.Empty;
		lineWidth = 0.155f;
		state = "waiting";
		moveSpeed = 1;
	}
	
	public void initData()
	{
		
		// Levels are separated by single spaces; each becomes one entry in gameArr, consumed in
		// order by createScene.
		string[] levels = masterstring.Split(" "[0]);
		foreach (string level in levels) {
          gameArr.Add(level);
        }
		createScene();
	}
	//change
	public void createScene()
	{
		//Punkte einlesen
		Array orderValues = new Array();
		Array numberValues = new Array();
		// A level has the form "route&numbers", with each list split on '%'. The route becomes
		// indexOrder (1-based position indices, the first being the start), and the numbers become
		// correctNumber.
		string[] parts = (gameArr[currentGame] as string).Split("&"[0])[0].Split("%"[0]);
		for(int j=0; j<parts.Length; ++j)
			orderValues.Add(UnityBuiltins.parseInt(parts[j]));
		parts = (gameArr[currentGame] as string).Split("&"[0])[1].Split("%"[0]);
		for(int j=0; j<parts.Length; ++j)
			numberValues.Add(UnityBuiltins.parseInt(parts[j]));
		
		indexOrder = (int[])orderValues.ToBuiltin(typeof(int));
		correctNumber = (int[])numberValues.ToBuiltin(typeof(int));
		
		// The character is placed on the first route position, with the start arrow just left of
		// it and slightly below.
		startPos = positions[(indexOrder[0])-1].transform.position;
		miniQualedex.transform.position = startPos;
		
		startarrow.transform.position = new Vector3(startPos.x-0.65f,startPos.y - .1f,startPos.z);
		
		initNumbers();

		//Punkte nach diesen Punkten zeichnen, Level initialisieren
		currentIndex = 1;
		// currentGame advances here, so afterwards it counts levels already built; evalScene
		// compares it with gameArr.length to detect the last level.
		currentGame++;
		state = "waiting";
	}
	//Zahlen
	public void initNumbers()
	{
		if(currentNumber != null)
			Destroy(currentNumber);
		
		// Numbers up to 12 take the guide figure from allerPrefabs, shown black at half size;
		// higher values take the pointPrefabs entry, doubled in size and red.
		if(correctNumber[0] <= 12)
		{
			currentNumber = (GameObject)(Instantiate(allerPrefabs[correctNumber[0]],((guideObj.transform.position + new Vector3(0,0.05f,-0.2f))), Quaternion.identity ));
			currentNumber.transform.localScale = currentNumber.transform.localScale*0.5f;
			currentNumber.renderer.material.color = Color.black;
		}
		else
		{
			currentNumber = (GameObject)(Instantiate(pointPrefabs[correctNumber[0]],((guideObj.transform.position + new Vector3(0,0.05f,-0.2f))), Quaternion.identity ));
			currentNumber.transform.localScale = currentNumber.transform.localScale*2;
			currentNumber.renderer.material.color = Color.red;
		}
		
	
		Array positionIndices = new Array();
		Array isFree = new Array();

		for(int x=0; x<positions.Length;x++)
		{
			positionIndices.Add(x);
			isFree.Add(true);
		}
		// Every route position is marked occupied. The start gets no object, intermediate
		// positions get the correctNumber[0] marker (tinted red for 13), and the last gets the end
		// cross lowered by 0.05.
		for(int x=0; x<indexOrder.Length; x++)
		{
			isFree[(indexOrder[x])-1] = false;
			if(x==0)
				continue;
			if(x!=indexOrder.Length-1)
			{
				((Index)(((positions[(indexOrder[x])-1]).GetComponent(typeof(Index))))).varObject = (GameObject)(Instantiate(pointPrefabs[correctNumber[0]], positions[(indexOrder[x])-1].position, (pointPrefabs[correctNumber[0]]).transform.rotation ));
				if(correctNumber[0]==13)
					((Index)(((positions[(indexOrder[x])-1]).GetComponent(typeof(Index))))).varObject.renderer.material.color = Color.red;
			}
			else
				((Index)(((positions[(indexOrder[x])-1]).GetComponent(typeof(Index))))).varObject = (GameObject)(Instantiate(endcrossFab, positions[(indexOrder[x])-1].position + new Vector3(0,-0.05f,0), (endcrossFab).transform.rotation ));
		}


		if(correctNumber[1] > 0)
		{
			// Each free position gets a distractor whose prefab index is the floor of a random
			// value from 0.5 up to correctNumber[1], e.g. 3.7 gives 3. If the draw equals the
			// correct number, x is decremented so the same position draws again.
			for(int x=0; x<positionIndices.length; x++)
			{
				if((bool)isFree[x]==true)
				{
					int rand = (int)Mathf.Floor(Random.Range(0.5f,(float)correctNumber[1]));
					if(rand == correctNumber[0])
						x--;
					else
						((Index)(((positions[(int)positionIndices[x]]).GetComponent(typeof(Index))))).varObject = (GameObject)(Instantiate(pointPrefabs[rand], positions[(int)positionIndices[x]].position, (pointPrefabs[rand]).transform.rotation ));
				}
			}
		}
		else
		{
			for(int x=0; x<positionIndices.length; x++)
			{
				if((bool)isFree[x]==true)
				{
					// Flooring a value in 0.5..1.5 yields 0 or 1, choosing pointPrefabs 14 or 15,
					// both tinted red.
					if(Mathf.Floor(Random.Range(0.5f,1.5f))==0)
						((Index)(((positions[(int)positionIndices[x]]).GetComponent(typeof(Index))))).varObject = (GameObject)(Instantiate(pointPrefabs[14], positions[(int)positionIndices[x]].position, (pointPrefabs[14]).transform.rotation ));
					else
						((Index)(((positions[(int)positionIndices[x]]).GetComponent(typeof(Index))))).varObject = (GameObject)(Instantiate(pointPrefabs[15], positions[(int)positionIndices[x]].position, (pointPrefabs[15]).transform.rotation ));
					((Index)(((positions[(int)positionIndices[x]]).GetComponent(typeof(Index))))).varObject.renderer.material.color=Color.red;
				}
			}
		}
	}
	
	/// <summary>
	/// v is a unit vector, so each frame's step is Time.deltaTime*moveSpeed. When the 2D distance
	/// to targetPos is no more than that step, arrive snaps the character there instead of
	/// overshooting. Example: moveSpeed 1 at 0.02 s per frame moves 0.02 units, and arrival
	/// triggers within 0.02 of the target.
	/// </summary>
	public void moveQualedex()
	{
		if((new Vector2(targetPos.x,targetPos.y) - new Vector2(miniQualedex.transform.position.x, miniQualedex.transform.position.y)).magnitude <= (v*Time.deltaTime*moveSpeed).magnitude)
		{
			arrive();
		}
		else
		{
			miniQualedex.transform.position = (miniQualedex.transform.position + v*Time.deltaTime*moveSpeed);
			endPoint = new Vector3((miniQualedex.transform.position).x, (miniQualedex.transform.position).y, zVal);
			calculatePoints();
		}
	}
	//raycast and clickevaluation
	public void evaluateClick(GameObject obj)
	{
		// Only the position listed next in indexOrder counts as correct; any other collider hit by
		// the ray is a wrong click.
		if(obj == (positions[indexOrder[currentIndex]-1].gameObject))
		{
			
			((Index)(obj.GetComponent(typeof(Index)))).varObject.renderer.enabled = false;
			// currentIndex advances before the animation choice, so reaching indexOrder.Length
			// means the end cross was clicked and flag 0 is set instead of 1.
			currentIndex++;
			beginMovement(obj.transform.position);
			
			
			if(currentIndex==indexOrder.Length)
				QualedexAni.setAnimationFlag(aniObject, 0);
			else
				QualedexAni.setAnimationFlag(aniObject, 1);
			
			
			var tmp = (GameObject)(Instantiate(correctObject, obj.transform.position, correctObject.transform.rotation));
			
		}
		else
		{
			var tmp1 = ((GameObject)Instantiate(wrongObject, obj.transform.position, wrongObject.transform.rotation));
			QualedexAni.setAnimationFlag(aniObject, 2);
			totalWrongClicks++;
		}
	}
	
	public void beginMovement(Vector3 pos)
	{
		// Direction is taken in the XY plane only, ignoring the z of both points.
		v = ((new Vector3(pos.x,pos.y,0)) - (new Vector3(miniQualedex.transform.position.x,(miniQualedex.transform.position).y,0))).normalized;
		// beginPoint starts half a line width behind the character so the new quad overlaps the
		// joint with the previous segment.
		beginPoint = new Vector3((miniQualedex.transform.position).x, (miniQualedex.transform.position).y, zVal) - (v*(lineWidth/2));
		endPoint = new Vector3((miniQualedex.transform.position).x, (miniQualedex.transform.position).y, zVal);
		targetPos = pos;
		//direction
		if(Vector3.Angle(v, Vector3.up) < 20)
			direction = "up";
		if(Vector3.Angle(v, -Vector3.up) < 20)
			direction = "down";
		if(Vector3.Angle(v, Vector3.right) < 20)
			direction = "right";
		if(Vector3.Angle(v, -Vector3.right) < 20)
			direction = "left";
		
		
		moving = true;
		// Clearing state stops click handling until arrive sets "checking".
		state = string.Empty;
		controlState();
		// createVertices must run before calculatePoints, which overwrites the last four vertices
		// just appended.
		createVertices();
		calculatePoints();
	}
	
	public void arrive()
	{
		moving = false;
		((Minisprite)(miniQualedex.GetComponent(typeof(Minisprite)))).animate = moving;
		// The snap takes the target's x and y but keeps the character's own z, removing any
		// distance left over from the last frame.
		miniQualedex.transform.position = new Vector3(targetPos.x, targetPos.y, miniQualedex.transform.position.z);
		endPoint = new Vector3((miniQualedex.transform.position).x, (miniQualedex.transform.position).y, zVal);
		calculatePoints();
		state = "checking";
	}
	
	/// <summary>
	/// Picks the sprite animation for direction (up, down, left, right at ani 0 to 3) and resets
	/// its frame offset; the texture is only swapped when ani has entries.
	/// </summary>
	public void controlState()
	{
		((Minisprite)(miniQualedex.GetComponent(typeof(Minisprite)))).animate = moving;
		if(((Minisprite)(miniQualedex.GetComponent(typeof(Minisprite)))).ani.Length>0)
		{
			switch(direction)
			{
				case "up": //spritenr 1
					((Minisprite)(miniQualedex.GetComponent(typeof(Minisprite)))).currentAnimation = ((Minisprite)(miniQualedex.GetComponent(typeof(Minisprite)))).ani[0];
				break;
				case "down": //spritenr 2
					((Minisprite)(miniQualedex.GetComponent(typeof(Minisprite)))).currentAnimation = ((Minisprite)(miniQualedex.GetComponent(typeof(Minisprite)))).ani[1];
				break;
				case "left": //spritenr 3
					((Minisprite)(miniQualedex.GetComponent(typeof(Minisprite)))).currentAnimation = ((Minisprite)(miniQualedex.GetComponent(typeof(Minisprite)))).ani[2];
				break;
				case "right": //spritenr 4
					((Minisprite)(miniQualedex.GetComponent(typeof(Minisprite)))).currentAnimation = ((Minisprite)(miniQualedex.GetComponent(typeof(Minisprite)))).ani[3];
				break;
				default:
				break;
			}
			miniQualedex.renderer.material.mainTexture = ((Minisprite)(miniQualedex.GetComponent(typeof(Minisprite)))).currentAnimation.tex;
		}
		
		((Minisprite)(miniQualedex.GetComponent(typeof(Minisprite)))).offsetX =0;
		prevDirection = direction;
	}
	
	public void evalScene()
	{
		// currentIndex reaches indexOrder.Length only after the end cross; the game then ends if
		// every level in gameArr has been built, otherwise the next level loads.
		if(currentIndex == indexOrder.Length)
			if(currentGame == gameArr.length)
				state = "ending";
			else
				state = "changing";
		else
			state="waiting";
	}
	
	public void changeScene()
	{
		// While QualedexAni has not reported canChange, state stays "changing" and this check
		// repeats every frame.
		if(((QualedexAni)(aniObject.GetComponent(typeof(QualedexAni)))).canChange)
		{
			resetScene();
			createScene();
		}
	}
	
	/// <summary>
	/// Empties the trail data and destroys every object placed on a position, so createScene starts
	/// from bare positions; with polygons empty, Update stops redrawing until the next correct
	/// click.
	/// </summary>
	public void resetScene()
	{
		vertices.Clear();
		uvs.Clear();
		polygons.Clear();
		for(int i=0; i<positions.Length; i++)
		{
			Destroy(((Index)(positions[i].GetComponent(typeof(Index)))).varObject);
			((Index)(((positions[i]).GetComponent(typeof(Index))))).varObject = null;
		}
		mesh.Clear();
		
	    ((MeshFilter)meshObject.GetComponent(typeof(MeshFilter))).mesh = mesh;
	}
	
	public void endGame()
	{
		// Runs over several frames in three phases. First it creates the stars object and scores
		// it from totalTime and totalWrongClicks. Once Stars reports canEnd and no fade is
		// running, it starts the fade to black. When the fade is fully opaque, it calls enterMap
		// or enterLevel.
		if(((QualedexAni)(aniObject.GetComponent(typeof(QualedexAni)))).canChange)
		{
			if(starObject==null)
			{
				starObject = (GameObject)(Instantiate(starObjectFab, new Vector3(0,4.7f,-2), Quaternion.identity));
				((Stars)(starObject.GetComponent(typeof(Stars)))).numberOfStars = ((Masterfunctions)(masterObject.GetComponent(typeof(Masterfunctions)))).setStars(totalTime, totalWrongClicks);
			}
			else if(((Stars)(starObject.GetComponent(typeof(Stars)))).canEnd&&!((Fadetoblack)(fadeObj.GetComponent(typeof(Fadetoblack)))).show)
			{
				((Stars)((starObject.GetComponent(typeof(Stars))))).canEnd = false;
				fadeObj.renderer.enabled = true;
				((Fadetoblack)(fadeObj.GetComponent(typeof(Fadetoblack)))).show = true;
			}
			else if((fadeObj.renderer.material.color.a >= 1))
			{
				if(container.fromMap)
					Masterfunctions.enterMap();
				else
					Masterfunctions.enterLevel();
			}
		}
	}
}
