/*
 * Runs a dice-counting mini game. The player drags a cup until enough moving time has built up,
 * then releases it to show one or two dice, and types their total on a keyboard object. This
 * repeats once for each entry parsed from the shared master string. Start wires up scene objects
 * and audio, reads the master string and calls initGame, which resets the round state. Update then
 * alternates between rollDice and evaluateSelection according to diceRolled, feeding elapsed time
 * to the stopwatch, and after the last correct answer it calls endGame, which steps through stars,
 * fade-out and scene change; a keyVal of 100 on the Numberboard stands throughout for "no answer
 * entered".
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class DiceMaster : MonoBehaviour {

    public GameObject die1;
    public GameObject die2;
    public GameObject dieFab;
    /// <summary>
    /// One entry per round, filled by initData. An entry of 2 shows both dice and any other value
    /// shows only die1; the entry is also added to the dice indices when the answer is checked.
    /// </summary>
    public int[] dice;
    /// <summary>
    /// When true, the expected answer is the complement to 10 of the dice total instead of the
    /// total itself.
    /// </summary>
    public bool tensBln;
    /// <summary>
    /// Count of completed rolls. It indexes dice before being incremented on release, so
    /// evaluateSelection reads dice[rolls - 1].
    /// </summary>
    public int rolls;
    public float dieDiameter;
    public float cupDiameter;
    public GameObject diceCup;
    public Rect boundaries;
    public bool rolling;
    /// <summary>
    /// Seconds the cup must spend away from where it was grabbed before a release counts as a roll.
    /// </summary>
    public float rollTime;
    public GameObject slideKeyboard;
    public GameObject correctObj;
    public GameObject wrongObj;
    public bool activeGame;
    public bool diceRolled;
    public Vector3 prevPos;
    public float timer;
    public Array fps;
    public GameObject tutorialSlides;
    /// <summary>
    /// Round data in the form "values&amp;flag", copied from the Master object's container in
    /// Start.
    /// </summary>
    public string masterstring;
    public GameObject masterObject;
    public GameObject fadeObj;
    public GameObject stopwatch;
    public int audioIndex;
    public float totalTime;
    public int totalWrongClicks;
    public GameObject aniObject;
    public GameObject starObjectFab;
    public GameObject starObject;
    public GameObject audioReminderFab;

    public new virtual void Start() {
        fadeObj = GameObject.Find("FTBObj");
        masterObject = GameObject.Find("Master");
        
        // Background, help audio, keyboard and master string all come from the Master object.
        // initData reads masterstring during initGame, so it has to be filled here before that
        // call.
        if (masterObject != null) {
            ((Masterfunctions)masterObject.GetComponent(typeof(Masterfunctions))).setMiniBG();
            GameObject audioPlayer = GameObject.Find("helpAudio");
            if (audioPlayer != null) {
                audioPlayer.audio.clip = Masterfunctions.getAudio(audioIndex);
                // Help audio plays unprompted on the first entrance for this audioIndex. Otherwise
                // it plays, and a reminder object is created, only when container.tens is set.
                if (audioPlayer.audio.clip != null && !container.firstEntrance[audioIndex]) {
                    container.firstEntrance[audioIndex] = true;
                    audioPlayer.audio.Play(44100);
                } else if (container.tens) {
                    audioPlayer.audio.Play(44100);
                    GameObject reminder = (GameObject)GameObject.Instantiate(audioReminderFab);
                }
            }
            slideKeyboard = ((Masterfunctions)masterObject.GetComponent(typeof(Masterfunctions))).setKeyboardType();
            masterstring = ((container)masterObject.GetComponent(typeof(container))).masterString;
        }

        ((Menumaster)GameObject.Find("Home").GetComponent(typeof(Menumaster))).tutorialSlideFab = tutorialSlides;
        stopwatch = GameObject.Find("Stopwatch");
        stopwatch.SendMessage("setTargetVal", container.timeCriteria);
        
        fps = new Array();
        // Stretches die1's x scale to its first face texture's aspect ratio at the current y
        // scale. For example, a 128x64 texture with y scale 2 gives x scale 4; die2 gets the same
        // treatment below.
        float scaleX = (UnityBuiltins.parseFloat(((Index)die1.GetComponent(typeof(Index))).tex[0].width)/UnityBuiltins.parseFloat(((Index)die1.GetComponent(typeof(Index))).tex[0].height))*die1.transform.localScale.y;
        Vector3 tempScale = die1.transform.localScale;
        tempScale.x = scaleX;
        die1.transform.localScale = tempScale;
        scaleX = (UnityBuiltins.parseFloat(((Index)die2.GetComponent(typeof(Index))).tex[0].width)/UnityBuiltins.parseFloat(((Index)die2.GetComponent(typeof(Index))).tex[0].height))*die2.transform.localScale.y;
        tempScale = die2.transform.localScale;
        tempScale.x = scaleX;
        die2.transform.localScale = tempScale;
        initGame();

        // Totals are reset after initGame and feed the star rating in endGame.
        totalTime = 0;
        totalWrongClicks = 0;
        
    }
    
    public new virtual void Update() {
        // Nothing advances, including the stopwatch, while the menu is open.
        if (!container.menuOpen) { 
            if (activeGame) {
                if (diceRolled) {
                    evaluateSelection();
                } else {
                    rollDice();
                }
                totalTime += Time.deltaTime;
                stopwatch.SendMessage("setFraction", totalTime);
            } else { 
                // Once activeGame is false, endGame is called every frame and moves at most one
                // stage forward per call.
                endGame();
            }
        }
    }
    
    /// <summary>
    /// Resets round state for a fresh game: parses the dice entries, re-centres the cup at x = 0, y
    /// = 0 keeping its z, and zeroes the roll count.
    /// </summary>
    public virtual void initGame() {
        initData();
        timer = 0f;
        activeGame = true;
        
        dieDiameter = 1.0f;
        
        Vector3 tempPos = diceCup.transform.position;
        tempPos.x = 0;
        diceCup.transform.position = tempPos;
        
        tempPos = diceCup.transform.position;
        tempPos.y = 0;
        diceCup.transform.position = tempPos;
        
        rolls = 0;
    }
    
    public virtual void initData() {
        Array diceValues = new Array();
        string[] input = null;

        // The part after "&" must be exactly "1" for tens mode. For example, "1%2%1&1" gives dice
        // [1, 2, 1] with tensBln true, and "2%2&0" gives [2, 2] with tensBln false.
        tensBln = masterstring.Split(new Char[]{"&"[0]})[1] == "1";
        input = masterstring.Split(new Char[]{"&"[0]})[0].Split(new Char[]{"%"[0]});
        foreach(string value in input){diceValues.Add(UnityBuiltins.parseInt(value));}
        
        dice = (int[])diceValues.ToBuiltin(typeof(int));
    }
    
    public virtual void rollDice() {
         
        // keyVal is reset to 100 on any press while rolls remain. A drag only starts if the ray
        // also hits an object tagged "dicecup".
        if (Input.GetKeyDown(KeyCode.Mouse0) && rolls < dice.Length) {
            ((Numberboard)slideKeyboard.GetComponent(typeof(Numberboard))).keyVal = 100;
            RaycastHit hit = default(RaycastHit);
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit) && hit.transform.tag == "dicecup") {  
                prevPos = diceCup.transform.position;
                timer = 0f;
                rolling = true;
                audio.Play();
            }
        }

        if (Input.GetKey(KeyCode.Mouse0) && rolling) {
            Vector3 target = default(Vector3);
            target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            target.x = Mathf.Clamp(target.x, boundaries.xMin, boundaries.xMax);
            target.y = Mathf.Clamp(target.y, boundaries.yMin, boundaries.yMax);

            diceCup.transform.position = new Vector3(target.x, target.y, diceCup.transform.position.z );
            // prevPos is the grab position, not last frame's. Time therefore accrues on every
            // frame the cup sits more than 0.01 units from where it was picked up, even once it
            // has stopped moving.
            if (!((diceCup.transform.position - prevPos).magnitude <= 0.01f)) { 
                timer += Time.deltaTime;
            }
        }

         
        if (Input.GetKeyUp(KeyCode.Mouse0) && rolling) {
            // A release before rollTime just drops the drag without using up a roll; either way
            // the shaking sound stops.
            if (!(timer < rollTime)) {
                if (dice[rolls] == 2) {
                    // Dice land around a point below the cup's centre by half the difference of
                    // its y and x scales. For example, y scale 3 and x scale 2 put it 0.5 lower.
                    die1.transform.position = placeDice(true, new Vector3(diceCup.transform.position.x, diceCup.transform.position.y - (diceCup.transform.localScale.y - diceCup.transform.localScale.x) * 0.5f, diceCup.transform.position.z));

                } else {
                    die1.transform.position = placeDice(false, new Vector3(diceCup.transform.position.x, diceCup.transform.position.y - (diceCup.transform.localScale.y - diceCup.transform.localScale.x) * 0.5f, diceCup.transform.position.z));
                }
                // pickNumber reads dice[rolls] before rolls is incremented, so the die count and
                // the later sum use the same entry.
                pickNumber();
                diceRolled = true;
                rolling = false;
                rolls++;
            } else { 
                rolling = false;
            }
            audio.Stop();
        } 
    }

    /// <summary>
    /// Returns die1's position at a random whole-degree angle from 0 to 359 and a random distance
    /// from centre. When rollAgain is set, it also places die2 through a recursive call and pushes
    /// the two dice apart.
    /// </summary>
    public virtual Vector3 placeDice(bool rollAgain, Vector3 centre) {
        float degrees;
        degrees = default(float);
        float dist;
        dist = default(float);
        cupDiameter = diceCup.transform.localScale.x/2;
        degrees = UnityEngine.Random.Range(0, 360);

        // With a cup x scale of 8, cupDiameter is 4 and dist falls between 0 and 4/2 - 1 = 1.
        dist= UnityEngine.Random.Range(0f, cupDiameter/2 - dieDiameter);
        Vector3 firstPos;
        firstPos = default(Vector3);

        firstPos = Quaternion.Euler(0, 0, degrees) * Vector3.right * dist + centre;
        Vector3 secondPos;
        if (rollAgain) {
            secondPos = default(Vector3);
            secondPos = placeDice(false, centre);
            // When the dice are closer than one dieDiameter, the die nearer the centre is moved.
            // It ends up exactly one dieDiameter from the other, along the line from the farther
            // die toward the centre.
            if (!((firstPos - secondPos).magnitude >= dieDiameter)) { 
                if (!((firstPos - centre).magnitude <= (secondPos-centre).magnitude)) {
                    secondPos = (centre - firstPos).normalized * dieDiameter + firstPos;
                } else { 
                    firstPos = (centre - secondPos).normalized * dieDiameter + secondPos;
                }
            }
            // Both dice are put at z = -0.1 regardless of the cup's z.
            secondPos.z = -0.1f;
            die2.transform.position = secondPos;
        }
        firstPos.z = -0.1f;
        return firstPos;
    }
    
    /// <summary>
    /// Faces use zero-based indices 0 to 5 into each Index's tex array. The cup is hidden so the
    /// dice show in its place.
    /// </summary>
    public virtual void pickNumber() {
        ((Index)die1.GetComponent(typeof(Index))).index = UnityEngine.Random.Range(0, 6);
        die1.renderer.material.mainTexture = ((Index)die1.GetComponent(typeof(Index))).tex[((Index)die1.GetComponent(typeof(Index))).index];
        die1.renderer.enabled = true;

        // With a single die, die2's index is forced to 0 so it adds nothing to the expected sum,
        // and its renderer is left as it was.
        if (dice[rolls] == 2) {
            ((Index)die2.GetComponent(typeof(Index))).index = UnityEngine.Random.Range(0, 6);
            die2.renderer.material.mainTexture = ((Index)die2.GetComponent(typeof(Index))).tex[((Index)die2.GetComponent(typeof(Index))).index];
            die2.renderer.enabled = true;

        } else { 
            ((Index)die2.GetComponent(typeof(Index))).index = 0;
        }
        diceCup.renderer.enabled = false;

    }
    
    /// <summary>
    /// Runs every frame while diceRolled and compares the keyboard value to index1 + index2 + the
    /// round's entry. For example, entry 2 with indices 4 and 1 (faces 5 and 2) expects 7, and in
    /// tens mode expects 10 - 7 = 3.
    /// </summary>
    public virtual void evaluateSelection() {
        bool correct;
        correct = default(bool);
	
        correct = false;
        if (!(tensBln)) {
            if ((((Numberboard)slideKeyboard.GetComponent(typeof(Numberboard))).keyVal == (((Index)die1.GetComponent(typeof(Index))).index + ((Index)die2.GetComponent(typeof(Index))).index + dice[rolls-1]))) {
                correct = true;
            }
        } else { 
            if ((10 - ((Numberboard)slideKeyboard.GetComponent(typeof(Numberboard))).keyVal) == (((Index)die1.GetComponent(typeof(Index))).index + ((Index)die2.GetComponent(typeof(Index))).index + dice[rolls-1])) {
                correct = true;
            }
        }

        if (correct) {
            ((Numberboard)slideKeyboard.GetComponent(typeof(Numberboard))).keyVal = 100;
        	// The feedback object spawns at the mouse position, pulled to z = -1.5.
        	GameObject go = (GameObject)GameObject.Instantiate(correctObj, Camera.main.ScreenToWorldPoint(Input.mousePosition), correctObj.transform.rotation);
            Vector3 tempVect;
            tempVect = go.transform.position;
            tempVect.z = -1.5f;
            
            go.transform.position = tempVect;
            // With rounds left, the cup shows again and waits for another roll. After the last
            // round activeGame turns false and Update moves to endGame.
            if (rolls < dice.Length) {
                QualedexAni.setAnimationFlag(aniObject, 1);
                diceRolled = false;
                die1.renderer.enabled = false;
                die2.renderer.enabled = false;
                diceCup.renderer.enabled = true;
                
            } else {
                QualedexAni.setAnimationFlag(aniObject, 0);
                activeGame = false;
            }
        } else if (((Numberboard)slideKeyboard.GetComponent(typeof(Numberboard))).keyVal != 100) {
            // Reached only when a key has been entered (keyVal not 100) and it is wrong. Resetting
            // keyVal afterwards means one wrong entry is counted once.
            GameObject go = (GameObject)GameObject.Instantiate(wrongObj, Camera.main.ScreenToWorldPoint(Input.mousePosition), wrongObj.transform.rotation);
            Vector3 tempVect;
            tempVect = go.transform.position;
            tempVect.z = -1.5f;
            go.transform.position = tempVect;
            
            ((Numberboard)slideKeyboard.GetComponent(typeof(Numberboard))).keyVal = 100;
            QualedexAni.setAnimationFlag(aniObject, 2);
            // Wrong answers and totalTime together decide the star count in endGame.
            totalWrongClicks++;
        }
    }
    
    /// <summary>
    /// Waits for the animation object's canChange, then works through three stages on successive
    /// calls. First it creates the star display, with a count from totalTime and totalWrongClicks;
    /// next it starts the fade once the stars allow ending; finally it loads a scene once the fade
    /// material is fully opaque.
    /// </summary>
    public virtual void endGame() { 
        
        if ((((QualedexAni)aniObject.GetComponent(typeof(QualedexAni))).canChange)) {
            if (starObject == null) {
                starObject = (GameObject)GameObject.Instantiate(starObjectFab,new Vector3(0,4.7f,-2),Quaternion.identity);
                ((Stars)starObject.GetComponent(typeof(Stars))).numberOfStars = ((Masterfunctions)masterObject.GetComponent(typeof(Masterfunctions))).setStars(totalTime, totalWrongClicks);
            } else if (((Stars)starObject.GetComponent(typeof(Stars))).canEnd && !((Fadetoblack)fadeObj.GetComponent(typeof(Fadetoblack))).show) {
                ((Stars)starObject.GetComponent(typeof(Stars))).canEnd = false;
                fadeObj.renderer.enabled = true;
                ((Fadetoblack)fadeObj.GetComponent(typeof(Fadetoblack))).show = true;
            } else if (!(fadeObj.renderer.material.color.a < 1.0f)) {
                // fromMap decides whether to return to the map or to the level screen.
                if (container.fromMap) {
                    Masterfunctions.enterMap();
                } else { 
                    Masterfunctions.enterLevel();
                }
            }
        }
    }
}
