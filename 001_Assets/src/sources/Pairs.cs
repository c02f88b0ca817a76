/*
 * Runs a pairs memory game in Unity. Start reads a packed string of round layouts from the Master
 * object, initData splits it into one int array per round, and createGame builds a shuffled
 * two-row grid of card holders whose two cards in a pair share an index value. Update drives a
 * string state machine (waiting, turning, checking, evaluate, changing, ending) that reacts to
 * clicks, waits for Turncard flips, scores matches and then moves to the next round or to the star
 * screen. Turncard flips one holder by squashing one face's X scale to zero and growing the other.
 * Both classes share the Index component's two-slot face array, where slot 0 holds the back and
 * slot 1 the front.
 */
using System;
#pragma warning disable 109
#pragma warning disable 168
#pragma warning disable 219
#pragma warning disable 414
//
// Some more fancy cards...
//

[Serializable()]
public class Pairs : global::UnityEngine.MonoBehaviour
{
    /// <summary>
    /// One int array per round, filled by initData from masterstring; createGame copies the entry
    /// at gameCount into game.
    /// </summary>
    public global::UnityScript.Lang.Array games;
    /// <summary>
    /// Descriptor of the current round: [0] is the card count, split into two halves of pairs; [1]
    /// and [2] pick the face kind for the first and second half; [3] is the highest pair index.
    /// </summary>
    public global::System.Int32[] game;
    /// <summary>
    /// Number of rounds already built. createGame reads games[gameCount] and then increments it, so
    /// after the last round is built it equals games.length, which evaluateGame uses to decide the
    /// ending.
    /// </summary>
    public global::System.Int32 gameCount;
    /// <summary>
    /// Face prefab arrays read at pair index minus one, game[3] - (i + 1). For any kind that uses
    /// an array, the array needs at least game[3] entries.
    /// </summary>
    public global::UnityEngine.GameObject[] handFabs;
    public global::UnityEngine.GameObject[] numberFabs;
    public global::UnityEngine.GameObject[] itemFabs;
    public global::UnityEngine.GameObject additionFab;
    public global::UnityEngine.GameObject backsideFab;
    public global::UnityEngine.GameObject cardholderFab;
    public global::UnityEngine.GameObject cardFrontFab;
    /// <summary>
    /// Holders of the current round in creation order. Slots i and i + game[0]/2 form a pair, and
    /// removeCards sets matched slots to null.
    /// </summary>
    public global::UnityEngine.GameObject[] cards;
    /// <summary>
    /// Holders picked by the last two clicks. After a mismatch both stay set, so the next click can
    /// flip them back.
    /// </summary>
    public global::UnityEngine.GameObject selectedCardOne;
    public global::UnityEngine.GameObject selectedCardTwo;
    public global::UnityEngine.GameObject parentObject;
    public global::UnityEngine.Vector3 gameCentre;
    /// <summary>
    /// Uniform scale for parentObject, read at columns minus three. Each round therefore needs at
    /// least three pairs; a 6-card round reads gameScales[0] and an 8-card round reads
    /// gameScales[1].
    /// </summary>
    public global::System.Single[] gameScales;
    /// <summary>
    /// Gap between neighbouring cards, in the same units as backsideFab's local scale.
    /// </summary>
    public global::System.Single margin;
    /// <summary>
    /// Pairs matched in the current round; createGame resets it to zero.
    /// </summary>
    public global::System.Int32 score;
    public global::UnityEngine.GameObject correctObject;
    public global::System.Single timer;
    public global::System.Single cardScaleX;
    public global::System.Boolean cardFlipDir;
    public global::System.Boolean cardScaleSwitch;
    /// <summary>
    /// Current step read by Update. Any value not handled there, including an unset one, becomes
    /// waiting on the next frame.
    /// </summary>
    public global::System.String state;
    public global::UnityEngine.GameObject tutorialSlides;
    /// <summary>
    /// Round layouts as integer fields, separated by '%' within a round and by '&amp;' between
    /// rounds. For example, "6%0%1%5&amp;8%2%2%4" yields two rounds.
    /// </summary>
    public global::System.String masterstring;
    public global::UnityEngine.GameObject masterObject;
    public global::UnityEngine.GameObject fadeObj;
    public global::UnityEngine.GameObject stopwatch;
    /// <summary>
    /// Selects the help clip through Masterfunctions.getAudio, and the container.firstEntrance slot
    /// that records whether that clip has already played.
    /// </summary>
    public global::System.Int32 audioIndex;
    /// <summary>
    /// Seconds spent across all rounds while the menu is closed. The stopwatch shows it, and
    /// endGame passes it to the star rating.
    /// </summary>
    public global::System.Single totalTime;
    /// <summary>
    /// Count of mismatched pairs, incremented in checkCards and passed to the star rating.
    /// </summary>
    public global::System.Int32 totalWrongClicks;
    /// <summary>
    /// Carries QualedexAni. checkCards sets its animation flag, and changeGame and endGame wait for
    /// its canChange.
    /// </summary>
    public global::UnityEngine.GameObject aniObject;
    public global::UnityEngine.GameObject starObjectFab;
    /// <summary>
    /// Null until endGame spawns the rating; once set, it moves endGame on to its later stages.
    /// </summary>
    public global::UnityEngine.GameObject starObject;
    public global::UnityEngine.GameObject audioReminderFab;
    /// <summary>
    /// Wires scene objects and builds the first round. The Master block has to run before initGame
    /// because it fills masterstring, which initData parses. Without a Master, the value already in
    /// the field is used.
    /// </summary>
    public virtual void Start()
    {
        this.fadeObj = global::UnityEngine.GameObject.Find("FTBObj");
        this.masterObject = global::UnityEngine.GameObject.Find("Master");
        if (this.masterObject != null)
        {
            ((global::Masterfunctions)this.masterObject.GetComponent(typeof(global::Masterfunctions))).setMiniBG();
            // The help clip needs an object named helpAudio; without it, no clip plays.
            global::UnityEngine.GameObject referenceAudioObject = global::UnityEngine.GameObject.Find("helpAudio");
            if (referenceAudioObject != null)
            {
                referenceAudioObject.audio.clip = global::Masterfunctions.getAudio(this.audioIndex);
                // The clip plays only on the first visit for this audioIndex, and that visit is
                // recorded. On later visits it replays only when container.tens is set, and a
                // reminder object is spawned with it. Play(44100) delays start by 44100 samples,
                // about one second at 44.1 kHz.
                if (referenceAudioObject.audio.clip != null && global::container.firstEntrance[this.audioIndex] == false)
                {
                    global::container.firstEntrance[this.audioIndex] = true;
                    referenceAudioObject.audio.Play(44100);
                }
                else if (global::container.tens == true)
                {
                    referenceAudioObject.audio.Play(44100);
                    global::UnityEngine.GameObject temp = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.audioReminderFab)));
                }
            }
            ((global::Masterfunctions)this.masterObject.GetComponent(typeof(global::Masterfunctions))).setBarType();
            // Copies the layout string that initData will split into rounds.
            this.masterstring = ((global::container)this.masterObject.GetComponent(typeof(global::container))).masterString;
        }
        ((global::Menumaster)global::UnityEngine.GameObject.Find("Home").GetComponent(typeof(global::Menumaster))).tutorialSlideFab = this.tutorialSlides;
        // A Stopwatch object must exist in the scene, because both Start and Update send it
        // messages. It gets its target time before any fraction is sent.
        this.stopwatch = global::UnityEngine.GameObject.Find("Stopwatch");
        this.stopwatch.SendMessage("setTargetVal", global::container.timeCriteria);
        // Builds round one and sets state to waiting. The time and wrong-click counters are reset
        // afterwards.
        this.initGame();
        this.totalTime = 0;
        this.totalWrongClicks = 0;
    }
    /// <summary>
    /// Advances the state machine by one step per frame. While container.menuOpen is set nothing
    /// runs, so play and the clock pause together.
    /// </summary>
    public virtual void Update()
    {
        if (!global::container.menuOpen)
        {
            switch (this.state)
            {
                // Only this state reads the mouse, so clicks made during flips, checks or round
                // changes are dropped.
                case "waiting":
                {
                    if(global::UnityEngine.Input.GetKeyDown(global::UnityEngine.KeyCode.Mouse0))this.onClick();
                    break;
                }
                case "turning":
                {
                    this.turnCard();
                    break;
                }
                case "checking":
                {
                    this.checkCards();
                    break;
                }
                case "changing":
                {
                    this.changeGame();
                    break;
                }
                case "evaluate":
                {
                    this.evaluateGame();
                    break;
                }
                case "ending":
                {
                    this.endGame();
                    break;
                }
                // Covers a state that was never set or is unknown, so the machine always falls
                // back to waiting.
                default:
                {
                    this.state = "waiting";
                    break;
                }
            }
            // The clock stops once ending is reached, so the rating uses the time up to the last
            // match.
            if (this.state != "ending")
            {
                this.totalTime += global::UnityEngine.Time.deltaTime;
                this.stopwatch.SendMessage("setFraction", this.totalTime);
            }
        }
    }
    /// <summary>
    /// Splits masterstring on '&amp;' into rounds and each round on '%' into fields, parsing every
    /// field with parseInt. The shared values list is converted with ToBuiltin and then cleared for
    /// the next group. For example, "6%0%1%5&amp;8%2%2%4" gives games [[6,0,1,5],[8,2,2,4]].
    /// </summary>
    public virtual void initData()
    {
        global::UnityScript.Lang.Array values = new global::UnityScript.Lang.Array();
        this.games = new global::UnityScript.Lang.Array();
        global::System.Int32 index = 0;
        foreach (global::System.String group in masterstring.Split("&"[0]))
        {
            index = 0;
            foreach (global::System.String part in group.Split("%"[0]))
            {
                values.Add(global::UnityScript.Lang.UnityBuiltins.parseInt(part));
                index++;
            }
            this.games.Add(values.ToBuiltin(typeof(global::System.Int32)));
            values.Clear();
        }
    }
    /// <summary>
    /// Resets the round counter before parsing, so createGame starts from games[0].
    /// </summary>
    public virtual void initGame()
    {
        this.gameCount = 0;
        this.timer = 0;
        this.initData();
        this.createGame();
    }
    /// <summary>
    /// Builds the round at games[gameCount]. It creates one holder per card, draws a random
    /// placement order, fills each pair's faces, then lays the holders out in two rows under a new
    /// parent and scales it. It ends by advancing gameCount and setting state to waiting.
    /// parentObject and cards are replaced, so any previous round has to go through destroyGame
    /// first.
    /// </summary>
    public virtual void createGame()
    {
        this.parentObject = new global::UnityEngine.GameObject();
        this.parentObject.transform.position = this.gameCentre;
        this.score = 0;
        this.game = ((global::System.Int32[])global::Boo.Lang.Runtime.RuntimeServices.Coerce(this.games[this.gameCount], typeof(global::System.Int32[])));
        global::UnityScript.Lang.Array remaining = new global::UnityScript.Lang.Array();
        // Random permutation of holder indices: grid slot k shows cards[order[k]].
        global::System.Int32[] order = new global::System.Int32[this.game[0]];
        this.cards = new global::UnityEngine.GameObject[this.game[0]];
        {
            global::System.Int32 cardIndex = 0;
            global::System.Int32 cardCount = this.game[0];
            for (; cardIndex < cardCount; cardIndex++)
            {
                // Each holder gets an Index with a fresh two-slot face array, slot 0 for the back
                // and slot 1 for the front. remaining collects its index for the shuffle.
                this.cards[cardIndex] = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.cardholderFab, new global::UnityEngine.Vector3(0, 0, -0.1f), global::UnityEngine.Quaternion.identity)));
                ((global::Index)this.cards[cardIndex].GetComponent(typeof(global::Index))).varObjectArr = new global::UnityEngine.GameObject[2];
                remaining.Add(cardIndex);
            }
        }
        {
            global::System.Int32 i = 0;
            // Draws without repeats. Each step picks one of the remaining indices (integer
            // Random.Range excludes the upper bound) and removes it. With 4 cards, remaining
            // [0,1,2,3] could give order [2,0,3,1].
            for (; i < order.Length; i++)
            {
                global::System.Int32 pick = global::UnityEngine.Random.Range(0, remaining.length);
                order[i] = global::Boo.Lang.Runtime.RuntimeServices.UnboxInt32(remaining[pick]);
                remaining.RemoveAt(pick);
            }
        }
        {
            global::System.Int32 i = 0;
            // Each pass fills one pair. Holder i uses face kind game[1] and holder i + game[0]/2
            // uses game[2]. With game[0] = 6 and game[3] = 5, the pairs get indices 5, 4 and 3,
            // and the prefab arrays are read at 4, 3 and 2.
            for (; i < this.game[0] / 2; i++)
            {
                {
                    global::System.Int32 firstType = this.game[1];
                    if (firstType == 0)
                    {
                        // Kind 0 puts a backside in slot 0 and a handFabs front in slot 1, both
                        // parented to the holder. The front's X scale is set to 0, so only the
                        // back shows until Turncard grows it.
                        this.cards[i].GetComponent<Index>().varObjectArr[0] = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.backsideFab, this.cards[i].transform.position, global::UnityEngine.Quaternion.identity)));
                        this.cards[i].GetComponent<Index>().varObjectArr[0].transform.parent = this.cards[i].transform;
                        this.cards[i].GetComponent<Index>().varObjectArr[1] = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.handFabs[this.game[3] - (i + 1)], this.cards[i].transform.position, global::UnityEngine.Quaternion.identity)));
                        this.cards[i].GetComponent<Index>().varObjectArr[1].transform.parent = this.cards[i].transform;
                        {
                            global::System.Single scaleX = 0;
                            this.cards[i].GetComponent<Index>().varObjectArr[1].transform.localScale = new global::UnityEngine.Vector3(scaleX, this.cards[i].GetComponent<Index>().varObjectArr[1].transform.localScale.y, this.cards[i].GetComponent<Index>().varObjectArr[1].transform.localScale.z);
                        }
                    }
                    else 
                    {
                        if (firstType == 1)
                        {
                            // Kind 1 works like kind 0 but takes the front from numberFabs.
                            this.cards[i].GetComponent<Index>().varObjectArr[0] = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.backsideFab, this.cards[i].transform.position, global::UnityEngine.Quaternion.identity)));
                            this.cards[i].GetComponent<Index>().varObjectArr[0].transform.parent = this.cards[i].transform;
                            this.cards[i].GetComponent<Index>().varObjectArr[1] = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.numberFabs[this.game[3] - (i + 1)], this.cards[i].transform.position, global::UnityEngine.Quaternion.identity)));
                            this.cards[i].GetComponent<Index>().varObjectArr[1].transform.parent = this.cards[i].transform;
                            {
                                global::System.Single scaleX = 0;
                                this.cards[i].GetComponent<Index>().varObjectArr[1].transform.localScale = new global::UnityEngine.Vector3(scaleX, this.cards[i].GetComponent<Index>().varObjectArr[1].transform.localScale.y, this.cards[i].GetComponent<Index>().varObjectArr[1].transform.localScale.z);
                            }
                            // Tints the second MeshRenderer found under the number face orange, so
                            // that prefab needs at least two renderers in its hierarchy.
                            this.cards[i].GetComponent<Index>().varObjectArr[1].GetComponentsInChildren(typeof(global::UnityEngine.MeshRenderer))[1].renderer.material.color = new global::UnityEngine.Color(1, 0.5f, 0);
                        }
                        else 
                        {
                            if (firstType == 2)
                            {
                                // Kind 2 works like kind 0 but takes the front from itemFabs.
                                this.cards[i].GetComponent<Index>().varObjectArr[0] = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.backsideFab, this.cards[i].transform.position, global::UnityEngine.Quaternion.identity)));
                                this.cards[i].GetComponent<Index>().varObjectArr[0].transform.parent = this.cards[i].transform;
                                this.cards[i].GetComponent<Index>().varObjectArr[1] = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.itemFabs[this.game[3] - (i + 1)], this.cards[i].transform.position, global::UnityEngine.Quaternion.identity)));
                                this.cards[i].GetComponent<Index>().varObjectArr[1].transform.parent = this.cards[i].transform;
                                {
                                    global::System.Single scaleX = 0;
                                    this.cards[i].GetComponent<Index>().varObjectArr[1].transform.localScale = new global::UnityEngine.Vector3(scaleX, this.cards[i].GetComponent<Index>().varObjectArr[1].transform.localScale.y, this.cards[i].GetComponent<Index>().varObjectArr[1].transform.localScale.z);
                                }
                            }
                            else 
                            {
                                if (firstType == 3)
                                {
                                    this.cards[i].GetComponent<Index>().varObjectArr[0] = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.backsideFab, this.cards[i].transform.position, global::UnityEngine.Quaternion.identity)));
                                    this.cards[i].GetComponent<Index>().varObjectArr[0].transform.parent = this.cards[i].transform;
                                    // Kind 3 uses the shared cardFrontFab and adds an Addition
                                    // built from the pair index game[3] - i in orange. The
                                    // Addition is parented to the front before the front's X scale
                                    // is zeroed, so it hides and flips with the front.
                                    this.cards[i].GetComponent<Index>().varObjectArr[1] = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.cardFrontFab, this.cards[i].transform.position, global::UnityEngine.Quaternion.identity)));
                                    this.cards[i].GetComponent<Index>().varObjectArr[1].transform.parent = this.cards[i].transform;
                                    global::UnityEngine.GameObject additionField = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.additionFab, this.cards[i].transform.position, global::UnityEngine.Quaternion.identity)));
                                    additionField.GetComponent<Addition>().newAddition(this.game[3] - i, "aller", new global::UnityEngine.Color(1, 0.5f, 0));
                                    additionField.transform.parent = this.cards[i].GetComponent<Index>().varObjectArr[1].transform;
                                    {
                                        global::System.Single scaleX = 0;
                                        this.cards[i].GetComponent<Index>().varObjectArr[1].transform.localScale = new global::UnityEngine.Vector3(scaleX, this.cards[i].GetComponent<Index>().varObjectArr[1].transform.localScale.y, this.cards[i].GetComponent<Index>().varObjectArr[1].transform.localScale.z);
                                    }
                                }
                            }
                        }
                    }
                }
                {
                    global::System.Int32 secondType = this.game[2];
                    // The second half repeats the first-half kinds at holder i + game[0]/2, and
                    // also accepts kind 4.
                    if (secondType == 0)
                    {
                        this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[0] = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.backsideFab, this.cards[i + this.game[0] / 2].transform.position, global::UnityEngine.Quaternion.identity)));
                        this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[0].transform.parent = this.cards[i + this.game[0] / 2].transform;
                        this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1] = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.handFabs[this.game[3] - (i + 1)], this.cards[i + this.game[0] / 2].transform.position, global::UnityEngine.Quaternion.identity)));
                        this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.parent = this.cards[i + this.game[0] / 2].transform;
                        {
                            global::System.Single scaleX = 0;
                            this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.localScale = new global::UnityEngine.Vector3(scaleX, this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.localScale.y, this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.localScale.z);
                        }
                    }
                    else 
                    {
                        if (secondType == 1)
                        {
                            this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[0] = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.backsideFab, this.cards[i + this.game[0] / 2].transform.position, global::UnityEngine.Quaternion.identity)));
                            this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[0].transform.parent = this.cards[i + this.game[0] / 2].transform;
                            this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1] = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.numberFabs[this.game[3] - (i + 1)], this.cards[i + this.game[0] / 2].transform.position, global::UnityEngine.Quaternion.identity)));
                            this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.parent = this.cards[i + this.game[0] / 2].transform;
                            {
                                global::System.Single scaleX = 0;
                                this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.localScale = new global::UnityEngine.Vector3(scaleX, this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.localScale.y, this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.localScale.z);
                            }
                            this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].GetComponentsInChildren(typeof(global::UnityEngine.MeshRenderer))[1].renderer.material.color = new global::UnityEngine.Color(1, 0.5f, 0);
                        }
                        else 
                        {
                            if (secondType == 2)
                            {
                                this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[0] = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.backsideFab, this.cards[i + this.game[0] / 2].transform.position, global::UnityEngine.Quaternion.identity)));
                                this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[0].transform.parent = this.cards[i + this.game[0] / 2].transform;
                                this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1] = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.itemFabs[this.game[3] - (i + 1)], this.cards[i + this.game[0] / 2].transform.position, global::UnityEngine.Quaternion.identity)));
                                this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.parent = this.cards[i + this.game[0] / 2].transform;
                                {
                                    global::System.Single scaleX = 0;
                                    this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.localScale = new global::UnityEngine.Vector3(scaleX, this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.localScale.y, this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.localScale.z);
                                }
                            }
                            else 
                            {
                                if (secondType == 3)
                                {
                                    this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[0] = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.backsideFab, this.cards[i + this.game[0] / 2].transform.position, global::UnityEngine.Quaternion.identity)));
                                    this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[0].transform.parent = this.cards[i + this.game[0] / 2].transform;
                                    this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1] = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.cardFrontFab, this.cards[i + this.game[0] / 2].transform.position, global::UnityEngine.Quaternion.identity)));
                                    this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.parent = this.cards[i + this.game[0] / 2].transform;
                                    global::UnityEngine.GameObject additionField = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.additionFab, this.cards[i + this.game[0] / 2].transform.position, global::UnityEngine.Quaternion.identity)));
                                    additionField.GetComponent<Addition>().newAddition(this.game[3] - i, "aller", new global::UnityEngine.Color(1, 0.5f, 0));
                                    additionField.transform.parent = this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform;
                                    {
                                        global::System.Single scaleX = 0;
                                        this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.localScale = new global::UnityEngine.Vector3(scaleX, this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.localScale.y, this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.localScale.z);
                                    }
                                }
                                else 
                                {
                                    if (secondType == 4)
                                    {
                                        this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[0] = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.backsideFab, this.cards[i + this.game[0] / 2].transform.position, global::UnityEngine.Quaternion.identity)));
                                        this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[0].transform.parent = this.cards[i + this.game[0] / 2].transform;
                                        // Kind 4 reads numberFabs at 10 - index - 1, which is the
                                        // entry kind 1 would use for index 10 - index. With index
                                        // 7 it reads numberFabs[2], where kind 1 reads
                                        // numberFabs[6].
                                        this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1] = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.numberFabs[10 - (this.game[3] - i) - 1], this.cards[i + this.game[0] / 2].transform.position, global::UnityEngine.Quaternion.identity)));
                                        this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.parent = this.cards[i + this.game[0] / 2].transform;
                                        {
                                            global::System.Single scaleX = 0;
                                            this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.localScale = new global::UnityEngine.Vector3(scaleX, this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.localScale.y, this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].transform.localScale.z);
                                        }
                                        this.cards[i + this.game[0] / 2].GetComponent<Index>().varObjectArr[1].GetComponentsInChildren(typeof(global::UnityEngine.MeshRenderer))[1].renderer.material.color = new global::UnityEngine.Color(1, 0.5f, 0);
                                    }
                                }
                            }
                        }
                    }
                }
                // checkCards compares only these values, so the two halves of a pair match
                // whatever face kinds they show.
                this.cards[i].GetComponent<Index>().index = this.game[3] - i;
                this.cards[i + this.game[0] / 2].GetComponent<Index>().index = this.game[3] - i;
            }
        }
        // Cell pitch is the backside's width or height plus margin.
        global::System.Single columnStep = this.backsideFab.transform.localScale.x + this.margin;
        global::System.Single rowStep = this.backsideFab.transform.localScale.y + this.margin;
        // Puts the first column so the row is centred on x = 0. With 3 columns, width 1 and margin
        // 0.2, the row spans 3·1 + 2·0.2 = 3.4, so the first centre is -1.7 + 0.5 = -1.2 and the
        // columns sit at -1.2, 0 and 1.2.
        global::System.Single firstWidthPos = -(global::UnityScript.Lang.UnityBuiltins.parseFloat(this.game[0] / 2) * this.backsideFab.transform.localScale.x + global::UnityScript.Lang.UnityBuiltins.parseFloat(this.game[0] / 2 - 1) * this.margin) / 2 + this.backsideFab.transform.localScale.x / 2;
        // With rowStep = h + m, the two rows sit at -(h+m)/2 and +(h+m)/2, centred on y = 0.
        global::System.Single firstHeightPos = -((this.backsideFab.transform.localScale.y + this.margin) / 2);
        {
            // Row 0 fills grid slots 0 to columnCount - 1 and row 1 fills the rest, each slot
            // looking up its holder through order.
            global::System.Int32 columnCount = this.game[0] / 2;
            global::System.Int32 row = 0;
            for (; row < 2; row++)
            {
                global::System.Int32 column = 0;
                for (; column < columnCount; column++)
                {
                    global::UnityEngine.GameObject card = this.cards[order[row * columnCount + column]];
                    // Positions are set in world space before parenting, and assigning
                    // transform.parent keeps the world position.
                    card.transform.position = new global::UnityEngine.Vector3(firstWidthPos + column * columnStep, card.transform.position.y, card.transform.position.z);
                    card.transform.position = new global::UnityEngine.Vector3(card.transform.position.x, firstHeightPos + row * rowStep, card.transform.position.z);
                    card.transform.parent = this.parentObject.transform;
                }
            }
        }
        // The later uniform scale of parentObject scales all cards about gameCentre, picking the
        // size by column count.
        this.parentObject.transform.localScale = new global::UnityEngine.Vector3(this.gameScales[this.game[0] / 2 - 3], this.gameScales[this.game[0] / 2 - 3], this.gameScales[this.game[0] / 2 - 3]);
        // Advances gameCount past the round just built, which evaluateGame relies on.
        this.gameCount++;
        this.state = "waiting";
    }
    /// <summary>
    /// Destroys the remaining holders, any still-selected holders and the round's parent. Matched
    /// holders were already destroyed and set to null by removeCards, so the null checks skip them.
    /// </summary>
    public virtual void destroyGame()
    {
        foreach (global::UnityEngine.GameObject card in cards)
        {
            if (card != null)UnityEngine.Object.Destroy(card);
        }
        if (this.selectedCardOne != null)UnityEngine.Object.Destroy(this.selectedCardOne);
        if (this.selectedCardTwo != null)UnityEngine.Object.Destroy(this.selectedCardTwo);
        UnityEngine.Object.Destroy(this.parentObject);
        this.parentObject = null;
    }
    /// <summary>
    /// Handles a click in waiting. The first hit flips and stores one holder, and the second does
    /// the same and starts turning.
    /// </summary>
    public virtual void onClick()
    {
        global::UnityEngine.RaycastHit hit;
        global::UnityEngine.Ray ray = UnityEngine.Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
        // Both selections still set means the last pair did not match. This click flips both back,
        // since Turncard's direction is now face-down, then clears them. The same click can also
        // pick a new first card.
        if (this.selectedCardOne != null && this.selectedCardTwo != null)
        {
            this.selectedCardOne.GetComponent<Turncard>().animate = true;
            this.selectedCardTwo.GetComponent<Turncard>().animate = true;
            this.selectedCardOne = null;
            this.selectedCardTwo = null;
        }
        // Only colliders tagged field count, and their parent is treated as the holder.
        if (UnityEngine.Physics.Raycast(ray, out hit) && hit.transform.tag == "field")
        {
            if (this.selectedCardOne == null)
            {
                this.selectedCardOne = hit.transform.parent.gameObject;
                this.selectedCardOne.GetComponent<Turncard>().animate = true;
                // Turning off the back collider stops the same card from being picked again;
                // Turncard turns it back on after a face-down flip.
                this.selectedCardOne.GetComponent<Index>().varObjectArr[0].collider.enabled = false;
            }
            else 
            {
                this.selectedCardTwo = hit.transform.parent.gameObject;
                this.selectedCardTwo.GetComponent<Turncard>().animate = true;
                this.selectedCardTwo.GetComponent<Index>().varObjectArr[0].collider.enabled = false;
                // turnCard waits for both flips to finish before checking.
                this.state = "turning";
            }
        }
    }
    /// <summary>
    /// Compares the pair indices of the two selected holders. A match removes them, adds to score
    /// and plays flag 0 on the last pair or 1 otherwise. A mismatch plays flag 2 and leaves both
    /// selected for onClick to turn back.
    /// </summary>
    public virtual void checkCards()
    {
        if (this.selectedCardOne.GetComponent<Index>().index == this.selectedCardTwo.GetComponent<Index>().index)
        {
            this.removeCards();
            this.score++;
            if (this.score == this.game[0] / 2)
            {
                global::QualedexAni.setAnimationFlag(this.aniObject, 0);
            }
            else 
            {
                global::QualedexAni.setAnimationFlag(this.aniObject, 1);
            }
            // Goes on to evaluateGame to decide between the next pick, the next round and the
            // ending.
            this.state = "evaluate";
        }
        else 
        {
            global::QualedexAni.setAnimationFlag(this.aniObject, 2);
            this.state = "waiting";
            totalWrongClicks++;
        }
    }
    /// <summary>
    /// Waits until both Turncard flips end, so the player sees both fronts before the comparison.
    /// </summary>
    public virtual void turnCard()
    {
        if (this.selectedCardOne.GetComponent<Turncard>().animate == false && this.selectedCardTwo.GetComponent<Turncard>().animate == false)
        {
            this.state = "checking";
        }
    }
    /// <summary>
    /// Finds both selected holders in cards, spawns a correctObject at each one's position,
    /// destroys the holders and clears their slots and the selections.
    /// </summary>
    public virtual void removeCards()
    {
        global::UnityEngine.GameObject correctObjectOne = null;
        global::UnityEngine.GameObject correctObjectTwo = null;
        {
            global::System.Int32 i = 0;
            for (; i < this.cards.Length; i++)
            {
                if (this.cards[i] != null)
                {
                    if (this.selectedCardOne != null && this.selectedCardOne == this.cards[i])
                    {
                        correctObjectOne = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.correctObject, this.selectedCardOne.transform.position, global::UnityEngine.Quaternion.identity)));
                        UnityEngine.Object.Destroy(this.cards[i]);
                        this.cards[i] = null;
                        this.selectedCardOne = null;
                        // Skips the second test for this slot, since one holder can't be both
                        // selections.
                        continue;
                    }
                    if (this.selectedCardTwo != null && this.selectedCardTwo == this.cards[i])
                    {
                        correctObjectTwo = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.correctObject, this.selectedCardTwo.transform.position, global::UnityEngine.Quaternion.identity)));
                        UnityEngine.Object.Destroy(this.cards[i]);
                        this.cards[i] = null;
                        this.selectedCardTwo = null;
                    }
                }
                // Stops scanning once both matched holders are handled.
                if (this.selectedCardOne == null && this.selectedCardTwo == null)
                {
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Decides what follows a match. Unfinished rounds return to waiting, and a finished round goes
    /// to changing or to ending.
    /// </summary>
    public virtual void evaluateGame()
    {
        if (this.score == this.game[0] / 2)
        {
            // gameCount was already advanced by createGame, so with two rounds it is 2 after round
            // two is built, and equality means the last round is done.
            if (this.gameCount == this.games.length)
            {
                this.state = "ending";
            }
            else 
            {
                this.state = "changing";
            }
        }
        else 
        {
            this.state = "waiting";
        }
    }
    /// <summary>
    /// Checks every frame until QualedexAni reports canChange, then rebuilds. createGame sets state
    /// back to waiting.
    /// </summary>
    public virtual void changeGame()
    {
        if (((global::QualedexAni)this.aniObject.GetComponent(typeof(global::QualedexAni))).canChange == true)
        {
            this.destroyGame();
            this.createGame();
        }
    }
    /// <summary>
    /// Runs in stages across frames once QualedexAni allows it. It spawns the star rating once,
    /// starts the fade when the stars report canEnd, and leaves the scene when the fade is opaque.
    /// </summary>
    public virtual void endGame()
    {
        if (((global::QualedexAni)this.aniObject.GetComponent(typeof(global::QualedexAni))).canChange == true)
        {
            if (this.starObject == null)
            {
                this.starObject = ((global::UnityEngine.GameObject)(global::UnityEngine.Object.Instantiate(this.starObjectFab, new global::UnityEngine.Vector3(0, 4.7f, -2), global::UnityEngine.Quaternion.identity)));
                // The star count comes from Masterfunctions.setStars using total time and wrong
                // clicks.
                this.starObject.GetComponent<Stars>().numberOfStars = ((global::Masterfunctions)this.masterObject.GetComponent(typeof(global::Masterfunctions))).setStars(this.totalTime, this.totalWrongClicks);
            }
            else 
            {
                // Starts the fade only once. canEnd is cleared, and show stays true afterwards, so
                // this branch won't run again.
                if (this.starObject.GetComponent<Stars>().canEnd == true && ((global::Fadetoblack)this.fadeObj.GetComponent(typeof(global::Fadetoblack))).show == false)
                {
                    this.starObject.GetComponent<Stars>().canEnd = false;
                    this.fadeObj.renderer.enabled = true;
                    ((global::Fadetoblack)this.fadeObj.GetComponent(typeof(global::Fadetoblack))).show = true;
                }
                else 
                {
                    // Waits until the fade's alpha reaches 1 before leaving.
                    if (!(this.fadeObj.renderer.material.color.a < 1))
                    {
                        UnityEngine.Object.Destroy(this.starObject);
                        System.GC.Collect();
                        // Returns to the map if the game was entered from it, and otherwise to the
                        // level.
                        if (global::container.fromMap == true)
                        {
                            global::Masterfunctions.enterMap();
                        }
                        else 
                        {
                            global::Masterfunctions.enterLevel();
                        }
                    }
                }
            }
        }
    }
    public virtual void Main()
    {
    }
}

/// <summary>
/// Flips one card holder in two phases. The visible face's X scale shrinks from 1.17 to 0, then the
/// other face grows from 0 to 1.17. Pairs starts a flip by setting animate, and direction
/// alternates between face-up and face-down flips.
/// </summary>
[Serializable()]
public class Turncard : global::UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Set by Pairs to start a flip and cleared here when the flip ends; Pairs.turnCard waits on
    /// it.
    /// </summary>
    public global::System.Boolean animate;
    /// <summary>
    /// True while the next flip turns the card face up, false while it turns it face down. It
    /// toggles at the end of every flip.
    /// </summary>
    public global::System.Boolean direction;
    /// <summary>
    /// Phase inside a flip: false while the back is the face being shown, true once the front is.
    /// </summary>
    public global::System.Boolean backFrontSwitch;
    /// <summary>
    /// Progress through the current phase. It grows by deltaTime times speed and resets to 0 at
    /// each phase end.
    /// </summary>
    public global::System.Single timer;
    public global::System.Single speed;
    public global::UnityEngine.AudioClip flipCardFront;
    public global::UnityEngine.AudioClip flipCardBack;
    /// <summary>
    /// Speed 6 makes each phase take about 1/6 second, so a full flip takes about 1/3 second.
    /// </summary>
    public virtual void Start()
    {
        this.animate = false;
        this.direction = true;
        this.timer = 0;
        this.speed = 6;
    }
    public virtual void Update()
    {
        if (this.animate == true)
        {
            if (this.direction == true)
            {
                // Face-up flip: shrink the back in phase one, then grow the front.
                this.timer += global::UnityEngine.Time.deltaTime * this.speed;
                if (!this.backFrontSwitch)
                {
                    ((global::Index)this.GetComponent(typeof(global::Index))).varObjectArr[0].transform.localScale = new global::UnityEngine.Vector3(global::UnityEngine.Mathf.Lerp(1.17f, 0, this.timer), ((global::Index)this.GetComponent(typeof(global::Index))).varObjectArr[0].transform.localScale.y, ((global::Index)this.GetComponent(typeof(global::Index))).varObjectArr[0].transform.localScale.z);
                    if (!(this.timer < 1))
                    {
                        this.timer = 0;
                        this.backFrontSwitch = true;
                    }
                }
                else 
                {
                    ((global::Index)this.GetComponent(typeof(global::Index))).varObjectArr[1].transform.localScale = new global::UnityEngine.Vector3(global::UnityEngine.Mathf.Lerp(0, 1.17f, this.timer), ((global::Index)this.GetComponent(typeof(global::Index))).varObjectArr[1].transform.localScale.y, ((global::Index)this.GetComponent(typeof(global::Index))).varObjectArr[1].transform.localScale.z);
                    if (!(this.timer < 1))
                    {
                        // Ends the face-up flip and sets direction, so the next flip turns the
                        // card face down.
                        this.timer = 0;
                        this.direction = false;
                        this.animate = false;
                    }
                }
                // The clip switches each time direction changes, so the sound plays once at the
                // start of a flip rather than every frame.
                if (this.audio.clip != this.flipCardFront)
                {
                    this.audio.clip = this.flipCardFront;
                    this.audio.Play();
                }
            }
            else 
            {
                // Face-down flip: shrink the front first, then grow the back again.
                this.timer += global::UnityEngine.Time.deltaTime * this.speed;
                if (this.backFrontSwitch)
                {
                    ((global::Index)this.GetComponent(typeof(global::Index))).varObjectArr[1].transform.localScale = new global::UnityEngine.Vector3(global::UnityEngine.Mathf.Lerp(1.17f, 0, this.timer), ((global::Index)this.GetComponent(typeof(global::Index))).varObjectArr[1].transform.localScale.y, ((global::Index)this.GetComponent(typeof(global::Index))).varObjectArr[1].transform.localScale.z);
                    if (!(this.timer < 1))
                    {
                        this.timer = 0;
                        this.backFrontSwitch = false;
                    }
                }
                else 
                {
                    ((global::Index)this.GetComponent(typeof(global::Index))).varObjectArr[0].transform.localScale = new global::UnityEngine.Vector3(global::UnityEngine.Mathf.Lerp(0, 1.17f, this.timer), ((global::Index)this.GetComponent(typeof(global::Index))).varObjectArr[0].transform.localScale.y, ((global::Index)this.GetComponent(typeof(global::Index))).varObjectArr[0].transform.localScale.z);
                    if (!(this.timer < 1))
                    {
                        // Only the face-down flip turns the back collider on again, making the
                        // card clickable after a mismatch.
                        this.timer = 0;
                        this.direction = true;
                        this.animate = false;
                        ((global::Index)this.GetComponent(typeof(global::Index))).varObjectArr[0].collider.enabled = true;
                    }
                }
                // Same single-play check as the face-up sound, using the face-down clip.
                if (this.audio.clip != this.flipCardBack)
                {
                    this.audio.clip = this.flipCardBack;
                    this.audio.Play();
                }
            }
        }
    }
    public virtual void Main()
    {
    }
}
