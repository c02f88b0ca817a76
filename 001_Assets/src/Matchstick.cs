/*
 * Runs a sequence of rounds in which the player drags rulers over a figure and then answers on a
 * number keyboard. Start reads a '%'-separated string from the Master object into games, a list of
 * figure indices, and initScene spawns the first figure. While no menu is open, Update sends mouse
 * input to onClick, dragRuler and onRelease and polls the keyboard. A correct answer clears
 * activeGame; Update then waits one second in changeGame before spawning the next figure, or runs
 * endGame once every index has been used. totalTime and totalWrongClicks build up across all
 * rounds and feed the star rating at the end.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Matchstick : MonoBehaviour
{
    /// <summary>
    /// Figure prefabs, indexed by the values stored in games.
    /// </summary>
    public GameObject[] figures;
    public GameObject currentFigure;
    /// <summary>
    /// Figure indices parsed from masterstring and used in order; currentGame is the position of
    /// the next one to spawn.
    /// </summary>
    public int[] games;
    public GameObject rulerFab;
    /// <summary>
    /// Rulers spawned in the current round. onClick caps them at 10 and changeGame destroys them.
    /// </summary>
    public Array rulers;
    public GameObject currentRuler;
    public Vector3 currentPosition;
    public bool prevDistCheck;
    /// <summary>
    /// Figure child the dragged ruler last snapped to. calcOrientation compares against it so
    /// setRotation is sent only when the nearest piece changes.
    /// </summary>
    public Transform prevPiece;
    public GameObject wrongObject;
    public GameObject correctObject;
    public bool dragging;
    public Transform paper;
    /// <summary>
    /// Greatest 2D distance between the ruler and a figure piece that still counts as a snap;
    /// initScene sets it to 0.5.
    /// </summary>
    public float tholdDist;
    /// <summary>
    /// Reset on click, release and a correct answer; changeGame counts it up to one second.
    /// </summary>
    public float timer;
    public GameObject slideKeyboard;
    public bool activeGame;
    public int currentGame;
    public GameObject tutorialSlides;
    public string masterstring;
    public GameObject masterObject;
    public GameObject fadeObj;
    public GameObject stopwatch;
    public int audioIndex;
    public AudioClip matchOnPaperSound;
    public float totalTime;
    public int totalWrongClicks;
    public GameObject aniObject;
    public GameObject starObjectFab;
    public GameObject starObject;
    public virtual void Start()
    {
        fadeObj = GameObject.Find("FTBObj");
        masterObject = GameObject.Find("Master");
        // Without a Master object, the help audio and keyboard setup are skipped.
        if(masterObject != null)
        {
            ((Masterfunctions)masterObject.GetComponent(typeof(Masterfunctions))).setMiniBG();
            GameObject helpAudio = GameObject.Find("helpAudio");
            if(helpAudio != null)
            {
                helpAudio.audio.clip = Masterfunctions.getAudio(audioIndex);
                // The firstEntrance flag for audioIndex makes the help clip play only while that
                // flag is still unset, and the flag is set before playing.
                if(helpAudio.audio.clip != null && !container.firstEntrance[audioIndex])
                {
                    container.firstEntrance[audioIndex] = true;
                    helpAudio.audio.Play(44100);
                }
            }
            slideKeyboard = ((Masterfunctions)masterObject.GetComponent(typeof(Masterfunctions))).setKeyboardType();
            masterstring = ((container)masterObject.GetComponent(typeof(container))).masterString;
        }
        ((Menumaster)GameObject.Find("Home").GetComponent(typeof(Menumaster))).tutorialSlideFab = tutorialSlides;
        stopwatch = GameObject.Find("Stopwatch");
        // The stopwatch gets its target here; Update then sends totalTime to it every active
        // frame.
        stopwatch.SendMessage("setTargetVal", container.timeCriteria);
        // initScene parses masterstring, so it must run after masterstring is read above.
        initScene();
        totalTime = 0;
        totalWrongClicks = 0;
    }
    public virtual void Update()
    {
        // While a menu is open nothing advances, including timer and totalTime.
        if(!container.menuOpen)
        {
            if(activeGame)
            {
                // Press is checked before release and release before hold, so at most one of the
                // three handlers runs per frame.
                if(Input.GetKeyDown(KeyCode.Mouse0))
                {
                    onClick();
                }
                else
                {
                    if(Input.GetKeyUp(KeyCode.Mouse0) && dragging)
                    {
                        onRelease();
                    }
                    else
                    {
                        if(Input.GetKey(KeyCode.Mouse0) && dragging)
                        {
                            dragRuler();
                        }
                    }
                }
                totalTime += Time.deltaTime;
                stopwatch.SendMessage("setFraction", totalTime);
                checkKeyboardClick();
            }
            else
            {
                // createGame has already incremented currentGame, so this tests whether a figure
                // remains. For example, with three games, currentGame is 3 once the third figure
                // is shown, so solving that figure leads to endGame.
                if(currentGame < games.Length)
                {
                    changeGame();
                }
                else
                {
                    endGame();
                }
            }
        }
    }
    public virtual void initScene()
    {
        initData();
        ((Numberboard)slideKeyboard.GetComponent(typeof(Numberboard))).keyVal = 100;
        timer = 0;
        tholdDist = 0.5f;
        activeGame = true;
        dragging = false;
        currentGame = 0;
        createGame();
    }
    public virtual void initData()
    {
        // A fresh list, so later Add calls start from an empty set of rulers.
        rulers = new Array();
        Array values = new Array();
        int i = 0;
        // For example, "2%0%1" gives games {2, 0, 1}. int.Parse throws on any part that is not an
        // integer, including an empty part.
        string[] parts = masterstring.Split('%');
        i = 0;
        int n = parts.Length;
        for(; i < n; i++)
        {
            values.Add(int.Parse(parts[i]));
        }
        games = ((int[])values.ToBuiltin(typeof(int)));
    }
    public virtual void createGame()
    {
        // Spawns the figure at the paper's position with the prefab's own rotation, then moves
        // currentGame on to the next index.
        currentFigure = ((GameObject)UnityEngine.Object.Instantiate(figures[games[currentGame]], paper.position, figures[games[currentGame]].transform.rotation));
        currentGame++;
    }
    public virtual void onClick()
    {
        RaycastHit hit = new RaycastHit();
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if(Physics.Raycast(ray, out hit))
        {
            if(hit.transform.tag == "ruler")
            {
                currentRuler = hit.transform.gameObject;
                dragging = true;
                timer = 0;
            }
            else
            {
                // Clicking a box spawns a new ruler 0.1 lower in z than the box, up to 10 per
                // round, and starts dragging it at once.
                if(hit.transform.tag == "box" && rulers.length < 10)
                {
                    GameObject newObject = null;
                    newObject = ((GameObject)UnityEngine.Object.Instantiate(rulerFab, hit.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity));
                    rulers.Add(newObject);
                    currentRuler = newObject;
                    dragging = true;
                    timer = 0;
                }
            }
        }
    }
    public virtual void onRelease()
    {
        // The release sound is scaled by the global Effects volume.
        audio.PlayOneShot(matchOnPaperSound, audio.volume * container.Effects);
        dragging = false;
        timer = 0;
        currentRuler = null;
    }
    public virtual void dragRuler()
    {
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Only x and y follow the mouse; the ruler keeps its own z.
        currentRuler.transform.position = new Vector3(mousePos.x, mousePos.y, currentRuler.transform.position.z);
        calcOrientation();
    }
    /// <summary>
    /// Finds the figure child nearest to the ruler within tholdDist. nearestDist starts at 1, so
    /// with tholdDist 0.5 the threshold is the limit that decides. For example, pieces at 0.3 and
    /// 0.4 choose the 0.3 one, and pieces at 0.6 choose none.
    /// </summary>
    public virtual void calcOrientation()
    {
        Vector2 rulerPos = (Vector2)currentRuler.transform.position;
        Vector2 piecePos;
        bool foundPiece = false;
        float nearestDist = 1f;
        float currentDist;
        Transform currentPiece = null;
        Component[] children = currentFigure.GetComponentsInChildren(typeof(Transform));
        int i = 0;
        int n = children.Length;
        for(; i < n; i++)
        {
            // GetComponentsInChildren also returns the figure's own transform, which is skipped
            // here.
            if((Transform)children[i] != currentFigure.transform)
            {
                piecePos = (Vector2)((Transform)children[i]).position;
                currentDist = Vector2.Distance(rulerPos, piecePos);
                if(currentDist <= tholdDist && currentDist < nearestDist)
                {
                    nearestDist = currentDist;
                    currentPiece = (Transform)children[i];
                    foundPiece = true;
                }
            }
        }
        if(foundPiece)
        {
            // setRotation is sent only when the nearest piece changes, not on every drag frame.
            if(currentPiece != prevPiece)
            {
                prevPiece = currentPiece;
                currentRuler.SendMessage("setRotation", prevPiece.transform.rotation);
            }
        }
        else
        {
            // outOfRange is sent once, when the ruler leaves range; later frames out of range find
            // prevPiece already null.
            if(prevPiece != null)
            {
                currentRuler.SendMessage("outOfRange");
            }
            prevPiece = null;
        }
    }
    /// <summary>
    /// Compares the pressed key with the figure's Index.index, counting a wrong answer or ending
    /// the round.
    /// </summary>
    public virtual void checkKeyboardClick()
    {
        if(((Numberboard)slideKeyboard.GetComponent(typeof(Numberboard))).keyVal != 100)
        {
            GameObject newObj = null;
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if(((Numberboard)slideKeyboard.GetComponent(typeof(Numberboard))).keyVal == ((Index)currentFigure.GetComponent(typeof(Index))).index)
            {
                timer = 0;
                // currentGame equals games.Length only while the last figure is shown, which
                // selects flag 0 over 1.
                if(currentGame == games.Length)
                {
                    QualedexAni.setAnimationFlag(aniObject, 0);
                }
                else
                {
                    QualedexAni.setAnimationFlag(aniObject, 1);
                }
                newObj = ((GameObject)UnityEngine.Object.Instantiate(correctObject, new Vector3(mousePos.x, mousePos.y, slideKeyboard.transform.position.z - 0.3f), Quaternion.identity));
                // Clearing activeGame hands control in Update to changeGame or endGame.
                activeGame = false;
            }
            else
            {
                // keyVal is reset after either branch, so each key press is evaluated once.
                newObj = ((GameObject)UnityEngine.Object.Instantiate(wrongObject, new Vector3(mousePos.x, mousePos.y, slideKeyboard.transform.position.z - 0.3f), Quaternion.identity));
                QualedexAni.setAnimationFlag(aniObject, 2);
                totalWrongClicks++;
            }
            ((Numberboard)slideKeyboard.GetComponent(typeof(Numberboard))).keyVal = 100;
        }
    }
    public virtual void changeGame()
    {
        // timer grows by deltaTime each frame, giving a one-second pause before the swap.
        if(timer >= 1)
        {
            timer = 0;
            UnityEngine.Object.Destroy(currentFigure);
            foreach(object rulerRef in rulers)
            {
                UnityEngine.Object.Destroy((GameObject)rulerRef);
            }
            // The list is cleared so the next round's limit of 10 rulers counts from zero.
            rulers.clear();
            createGame();
            activeGame = true;
        }
        else
        {
            timer += Time.deltaTime;
        }
    }
    /// <summary>
    /// Runs over several frames. It waits for the animation's canChange, then spawns the stars with
    /// their rating. When the stars allow ending, it starts the fade, and once the fade's alpha
    /// reaches 1 it loads the map or the level. After the fade starts, canEnd is false, so later
    /// frames only reach the alpha check.
    /// </summary>
    public virtual void endGame()
    {
        if(((QualedexAni)aniObject.GetComponent(typeof(QualedexAni))).canChange)
        {
            if(starObject == null)
            {
                starObject = ((GameObject)UnityEngine.Object.Instantiate(starObjectFab, new Vector3(0, 4.7f, -2), Quaternion.identity));
                ((Stars)starObject.GetComponent(typeof(Stars))).numberOfStars = ((Masterfunctions)masterObject.GetComponent(typeof(Masterfunctions))).setStars(totalTime, totalWrongClicks);
            }
            else
            {
                if(((Stars)starObject.GetComponent(typeof(Stars))).canEnd && !((Fadetoblack)fadeObj.GetComponent(typeof(Fadetoblack))).show)
                {
                    ((Stars)starObject.GetComponent(typeof(Stars))).canEnd = false;
                    fadeObj.renderer.enabled = true;
                    ((Fadetoblack)fadeObj.GetComponent(typeof(Fadetoblack))).show = true;
                }
                else
                {
                    if(fadeObj.renderer.material.color.a >= 1)
                    {
                        if(container.fromMap)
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
        }
    }
}
