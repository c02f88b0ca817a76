/*
 * Runs a series of matching rounds. Each round spawns a game field of drawings with drop targets
 * and an item field of pieces the player drags onto the matching targets. masterstring from the
 * Master object holds rounds separated by '&'. Each round is a '%'-separated list of integers: the
 * first picks the field layout and the rest are drawing indices. Update drives a string state
 * machine through waiting, dragging, return, evaluate, changing and ending, and keeps totalTime
 * running until ending. Each correct drop raises score; when score equals the round's drawing
 * count, the next round is built, or after the last round the star rating and fade run.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Mirror : MonoBehaviour
{
    /// <summary>
    /// Parsed rounds, each an int[]; gameCount is the index of the next round to build.
    /// </summary>
    public Array games;
    /// <summary>
    /// The round being played: game[0] is the layout, and game[1] onward are drawing indices.
    /// </summary>
    public int[] game;
    public int gameCount;
    public GameObject[] gameFieldFabs;
    public GameObject[] itemFieldFabs;
    /// <summary>
    /// Drawing prefabs, indexed by game values.
    /// </summary>
    public GameObject[] leftsideFabs;
    /// <summary>
    /// Draggable piece prefabs, indexed by the same values. Indices from EASY_ITEMS upward also
    /// serve as extra pieces in layout 1.
    /// </summary>
    public GameObject[] rightsideFabs;
    public GameObject greyFieldFab;
    /// <summary>
    /// Target object used for every layout except 0.
    /// </summary>
    public GameObject emptyFieldCollider;
    public GameObject wrongFab;
    public GameObject currentGameField;
    public GameObject currentItemField;
    public GameObject selectedItem;
    /// <summary>
    /// Where the picked piece started; returnItem animates the piece back here from animatePos.
    /// </summary>
    public Vector3 returnPos;
    public Vector3 animatePos;
    /// <summary>
    /// Used only by the return animation, running from 0 to 1.
    /// </summary>
    public float timer;
    /// <summary>
    /// Correct drops in the current round; deleteGame resets it.
    /// </summary>
    public int score;
    public string state;
    public GameObject tutorialSlides;
    public string masterstring;
    public GameObject masterObject;
    public GameObject fadeObj;
    public AudioClip snapSound;
    public GameObject stopwatch;
    public int audioIndex;
    public float totalTime;
    public int totalWrongClicks;
    public GameObject aniObject;
    public GameObject starObjectFab;
    public GameObject starObject;
    [System.NonSerialized]
    private static int EASY_ITEMS = 10;
    public virtual void Start()
    {
        fadeObj = GameObject.Find("FTBObj");
        masterObject = GameObject.Find("Master");
        ((Masterfunctions)masterObject.GetComponent(typeof(Masterfunctions))).setMiniBG();
        masterstring = ((container)masterObject.GetComponent(typeof(container))).masterString;
        GameObject helpAudio = GameObject.Find("helpAudio");
        if(helpAudio != null)
        {
            helpAudio.audio.clip = Masterfunctions.getAudio(audioIndex);
            if(helpAudio.audio.clip != null && !container.firstEntrance[audioIndex])
            {
                container.firstEntrance[audioIndex] = true;
                helpAudio.audio.Play(44100);
            }
        }
        ((Menumaster)GameObject.Find("Home").GetComponent(typeof(Menumaster))).tutorialSlideFab = tutorialSlides;
        stopwatch = GameObject.Find("Stopwatch");
        stopwatch.SendMessage("setTargetVal", container.timeCriteria);
        // initGame parses masterstring, so it runs after masterstring is read.
        initGame();
        totalTime = 0;
        totalWrongClicks = 0;
    }
    public virtual void Update()
    {
        if(!container.menuOpen)
        {
            // The chain runs at most one handler per frame; an unknown state falls back to
            // waiting.
            string currentState = state;
            if(currentState == "waiting")
            {
                if(Input.GetKeyDown(KeyCode.Mouse0))
                {
                    onClick();
                }
            }
            else
            {
                if(currentState == "dragging")
                {
                    dragItem();
                }
                else
                {
                    if(currentState == "return")
                    {
                        returnItem();
                    }
                    else
                    {
                        if(currentState == "evaluate")
                        {
                            evaluateGame();
                        }
                        else
                        {
                            if(currentState == "changing")
                            {
                                changeGame();
                            }
                            else
                            {
                                if(currentState == "ending")
                                {
                                    endGame();
                                }
                                else
                                {
                                    state = "waiting";
                                }
                            }
                        }
                    }
                }
            }
            // The clock stops in ending, so the rating sees the time up to the last round.
            if(state != "ending")
            {
                totalTime += Time.deltaTime;
                stopwatch.SendMessage("setFraction", totalTime);
            }
        }
    }
    /// <summary>
    /// For example, "0%3%5&amp;1%2" gives games {{0,3,5},{1,2}}. values is cleared after each group
    /// so the next group starts empty. int.Parse throws on an empty or non-numeric part.
    /// </summary>
    public virtual void initData()
    {
        Array values = new Array();
        int i = 0;
        string[] groups = masterstring.Split('&');
        i = 0;
        int groupCount = groups.Length;
        for(; i < groupCount; i++)
        {
            int j = 0;
            string[] parts = groups[i].Split('%');
            j = 0;
            int partCount = parts.Length;
            for(; j < partCount; j++)
            {
                values.Add(int.Parse(parts[j]));
            }
            games.Add(values.ToBuiltin(typeof(int)));
            values.Clear();
        }
    }
    public virtual void initGame()
    {
        // games must exist before initData adds to it, and createGame reads games[0] right after.
        games = new Array();
        gameCount = 0;
        timer = 0;
        score = 0;
        initData();
        createGame();
    }
    public virtual void createGame()
    {
        // game[0] picks both field prefabs. Drawing k sits at varTransforms[2k] and its target at
        // varTransforms[2k+1] of the game field.
        game = ((int[])games[gameCount]);
        currentGameField = ((GameObject)UnityEngine.Object.Instantiate(gameFieldFabs[game[0]], gameFieldFabs[game[0]].transform.position, Quaternion.identity));
        currentItemField = ((GameObject)UnityEngine.Object.Instantiate(itemFieldFabs[game[0]], itemFieldFabs[game[0]].transform.position, Quaternion.identity));
        ((Index)currentGameField.GetComponent(typeof(Index))).varObjectArr = new GameObject[(game.Length - 1) * 2];
        ((Index)currentItemField.GetComponent(typeof(Index))).varObjectArr = new GameObject[((Index)currentItemField.GetComponent(typeof(Index))).varTransforms.Length];
        // For i = 2, the drawing goes in varObjectArr[2] and its target in varObjectArr[3].
        // varObjectArr was sized to twice the drawing count to hold both.
        int i;
        for(i = 1; i < game.Length; i++)
        {
            ((Index)currentGameField.GetComponent(typeof(Index))).varObjectArr[(i - 1) * 2] = ((GameObject)UnityEngine.Object.Instantiate(leftsideFabs[game[i]], ((Index)currentGameField.GetComponent(typeof(Index))).varTransforms[(i - 1) * 2].position, leftsideFabs[game[i]].transform.rotation));
            ((Index)currentGameField.GetComponent(typeof(Index))).varObjectArr[(i - 1) * 2].renderer.material.mainTexture = ((Index)((Index)currentGameField.GetComponent(typeof(Index))).varObjectArr[(i - 1) * 2].GetComponent(typeof(Index))).tex[0];
            // Layout 0 mirrors the drawing's texture horizontally, because a U scale of -1 with
            // offset 1 flips the texture across its width. Its target is a grey field with its own
            // texture.
            if(game[0] == 0)
            {
                Vector2 scale = ((Index)currentGameField.GetComponent(typeof(Index))).varObjectArr[(i - 1) * 2].renderer.material.mainTextureScale;
                scale.x = -1;
                ((Index)currentGameField.GetComponent(typeof(Index))).varObjectArr[(i - 1) * 2].renderer.material.mainTextureScale = scale;
                Vector2 offset = ((Index)currentGameField.GetComponent(typeof(Index))).varObjectArr[(i - 1) * 2].renderer.material.mainTextureOffset;
                offset.x = 1;
                ((Index)currentGameField.GetComponent(typeof(Index))).varObjectArr[(i - 1) * 2].renderer.material.mainTextureOffset = offset;
                ((Index)currentGameField.GetComponent(typeof(Index))).varObjectArr[(i - 1) * 2 + 1] = ((GameObject)UnityEngine.Object.Instantiate(greyFieldFab, ((Index)currentGameField.GetComponent(typeof(Index))).varTransforms[(i - 1) * 2 + 1].position, Quaternion.identity));
                ((Index)currentGameField.GetComponent(typeof(Index))).varObjectArr[(i - 1) * 2 + 1].renderer.material.mainTexture = ((Index)((Index)currentGameField.GetComponent(typeof(Index))).varObjectArr[(i - 1) * 2 + 1].GetComponent(typeof(Index))).tex[0];
            }
            else
            {
                ((Index)currentGameField.GetComponent(typeof(Index))).varObjectArr[(i - 1) * 2 + 1] = ((GameObject)UnityEngine.Object.Instantiate(emptyFieldCollider, ((Index)currentGameField.GetComponent(typeof(Index))).varTransforms[(i - 1) * 2 + 1].position, Quaternion.identity));
            }
            ((Index)((Index)currentGameField.GetComponent(typeof(Index))).varObjectArr[(i - 1) * 2 + 1].GetComponent(typeof(Index))).index = game[i];
            // The target's Index.index was just set to game[i], which dragItem compares with the
            // dropped piece. Both objects are then moved to z -0.08.
            Vector3 fieldPos = ((Index)currentGameField.GetComponent(typeof(Index))).varObjectArr[(i - 1) * 2 + 1].transform.position;
            fieldPos.z = -0.08f;
            ((Index)currentGameField.GetComponent(typeof(Index))).varObjectArr[(i - 1) * 2 + 1].transform.position = fieldPos;
            Vector3 drawingPos = ((Index)currentGameField.GetComponent(typeof(Index))).varObjectArr[(i - 1) * 2].transform.position;
            drawingPos.z = -0.08f;
            ((Index)currentGameField.GetComponent(typeof(Index))).varObjectArr[(i - 1) * 2].transform.position = drawingPos;
        }
        // A random order of item slots, so the pieces appear at shuffled positions.
        int[] slots = randomArray(((Index)currentItemField.GetComponent(typeof(Index))).varTransforms.Length);
        int[] items = null;
        // Layout 1 always shows 8 pieces: the round's correct pieces first, then extra pieces
        // drawn at random without repeats. For example, game {1,4,7,12} places 4, 7 and 12 and
        // draws 5 extras. This needs at most 8 drawings, at least 8 item slots and enough extras.
        if(game[0] == 1)
        {
            Array extras = new Array();
            extraItems(extras);
            items = new int[8];
            int f = 0;
            int h = 0;
            int r = 0;
            for(; f < game.Length - 1; f++)
            {
                items[f] = game[f + 1];
            }
            h = 0;
            int extraCount = 8 - (game.Length - 1);
            for(; h < extraCount; h++)
            {
                r = UnityEngine.Random.Range(0, extras.length);
                // Entries are boxed ints; RemoveAt keeps the same extra from being drawn twice.
                items[h + (game.Length - 1)] = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(extras[r]);
                extras.RemoveAt(r);
            }
            int t = 0;
            for(; t < items.Length; t++)
            {
                ((Index)currentItemField.GetComponent(typeof(Index))).varObjectArr[t] = ((GameObject)UnityEngine.Object.Instantiate(rightsideFabs[items[t]], ((Index)currentItemField.GetComponent(typeof(Index))).varTransforms[slots[t]].position, rightsideFabs[items[t]].transform.rotation));
                ((Index)currentItemField.GetComponent(typeof(Index))).varObjectArr[t].renderer.material.mainTexture = ((Index)((Index)currentItemField.GetComponent(typeof(Index))).varObjectArr[t].GetComponent(typeof(Index))).tex[0];
                Vector3 itemPos = ((Index)currentItemField.GetComponent(typeof(Index))).varObjectArr[t].transform.position;
                itemPos.z = -0.08f;
                ((Index)currentItemField.GetComponent(typeof(Index))).varObjectArr[t].transform.position = itemPos;
            }
        }
        else
        {
            // Other layouts show only the correct pieces, one per shuffled slot.
            int u = 1;
            for(; u < game.Length; u++)
            {
                ((Index)currentItemField.GetComponent(typeof(Index))).varObjectArr[u - 1] = ((GameObject)UnityEngine.Object.Instantiate(rightsideFabs[game[u]], ((Index)currentItemField.GetComponent(typeof(Index))).varTransforms[slots[u - 1]].position, rightsideFabs[game[u]].transform.rotation));
                ((Index)currentItemField.GetComponent(typeof(Index))).varObjectArr[u - 1].renderer.material.mainTexture = ((Index)((Index)currentItemField.GetComponent(typeof(Index))).varObjectArr[u - 1].GetComponent(typeof(Index))).tex[0];
                Vector3 itemPos = ((Index)currentItemField.GetComponent(typeof(Index))).varObjectArr[u - 1].transform.position;
                itemPos.z = -0.08f;
                ((Index)currentItemField.GetComponent(typeof(Index))).varObjectArr[u - 1].transform.position = itemPos;
            }
        }
        // Advanced after building, so evaluateGame can tell the final round by gameCount equal to
        // games.length.
        gameCount++;
        state = "waiting";
    }
    /// <summary>
    /// Fills items with piece indices from EASY_ITEMS to the end of rightsideFabs, then removes any
    /// that belong to the current round. For example, with 14 piece prefabs and game {1,11}, the
    /// result is {10,12,13}.
    /// </summary>
    public virtual void extraItems(Array items)
    {
        int i = EASY_ITEMS;
        for(; i < rightsideFabs.Length; i++)
        {
            items.Add(i);
        }
        int j = 1;
        int n = game.Length;
        for(; j < n; j++)
        {
            int index = arrayContains(items, game[j]);
            if(index >= 0)
            {
                items.RemoveAt(index);
            }
        }
    }
    /// <summary>
    /// Linear search using the Boo runtime's equality, so a boxed element compares equal to an int
    /// of the same value; returns the first match or -1.
    /// </summary>
    public virtual int arrayContains(Array items, int num)
    {
        int i = 0;
        for(; i < items.length; i++)
        {
            if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(items[i], num))
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Returns 0..length-1 shuffled by swapping each position from the end with a random one at or
    /// before it; Random.Range's int form excludes its maximum, hence last + 1. A length of 0 or 1
    /// comes back unshuffled.
    /// </summary>
    public virtual int[] randomArray(int length)
    {
        int[] result = new int[length];
        int i = 0;
        int last = 0;
        i = 0;
        for(; i < length; i++)
        {
            result[i] = i;
        }
        last = length - 1;
        for(; last > 0; last--)
        {
            int swapIndex = UnityEngine.Random.Range(0, last + 1);
            int tmp = result[last];
            result[last] = result[swapIndex];
            result[swapIndex] = tmp;
        }
        return result;
    }
    /// <summary>
    /// Clears the round so createGame can build the next; score returns to 0 for the new round.
    /// </summary>
    public virtual void deleteGame()
    {
        UnityEngine.Object.Destroy(currentGameField);
        UnityEngine.Object.Destroy(currentItemField);
        if(selectedItem != null)
        {
            UnityEngine.Object.Destroy(selectedItem);
        }
        score = 0;
    }
    /// <summary>
    /// Waits on the animation's canChange before swapping rounds; until then the state stays
    /// changing.
    /// </summary>
    public virtual void changeGame()
    {
        if(((QualedexAni)aniObject.GetComponent(typeof(QualedexAni))).canChange)
        {
            deleteGame();
            createGame();
        }
    }
    /// <summary>
    /// Only objects tagged field can be picked. The piece jumps to the cursor, moves 0.1 lower in z
    /// and has its collider disabled, so the drop raycast in dragItem hits what lies beneath it.
    /// </summary>
    public virtual void onClick()
    {
        RaycastHit hit = new RaycastHit();
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if(Physics.Raycast(ray, out hit))
        {
            if(hit.transform.tag == "field")
            {
                selectedItem = hit.transform.gameObject;
                returnPos = selectedItem.transform.position;
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector3 itemPos = selectedItem.transform.position;
                itemPos.x = mousePos.x;
                selectedItem.transform.position = itemPos;
                itemPos = selectedItem.transform.position;
                itemPos.y = mousePos.y;
                selectedItem.transform.position = itemPos;
                itemPos = selectedItem.transform.position;
                itemPos.z = selectedItem.transform.position.z - 0.1f;
                selectedItem.transform.position = itemPos;
                selectedItem.collider.enabled = false;
                state = "dragging";
            }
        }
    }
    public virtual void dragItem()
    {
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 itemPos = selectedItem.transform.position;
        itemPos.x = mousePos.x;
        selectedItem.transform.position = itemPos;
        itemPos = selectedItem.transform.position;
        itemPos.y = mousePos.y;
        selectedItem.transform.position = itemPos;
        // Release is detected here, in the dragging state, not in Update.
        if(Input.GetKeyUp(KeyCode.Mouse0))
        {
            RaycastHit hit = new RaycastHit();
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if(Physics.Raycast(ray, out hit))
            {
                if(hit.transform.tag == "drawing")
                {
                    // A drop matches when the target's index equals the piece's index, as set up
                    // in createGame.
                    if(((Index)((hit.transform).gameObject.GetComponent(typeof(Index)))).index == ((Index)selectedItem.GetComponent(typeof(Index))).index)
                    {
                        // The piece snaps onto the target, and the target is destroyed so it
                        // cannot take a second match. The piece's collider stays off, so it cannot
                        // be picked again.
                        selectedItem.transform.position = hit.transform.position;
                        selectedItem = null;
                        score++;
                        // Filling the last target selects flag 0; any other correct drop selects
                        // flag 1.
                        if(score == game.Length - 1)
                        {
                            QualedexAni.setAnimationFlag(aniObject, 0);
                        }
                        else
                        {
                            QualedexAni.setAnimationFlag(aniObject, 1);
                        }
                        if(audio.clip != snapSound)
                        {
                            audio.clip = snapSound;
                        }
                        audio.Play();
                        UnityEngine.Object.Destroy((hit.transform).gameObject);
                        state = "evaluate";
                        return;
                    }
                    else
                    {
                        // A wrong target spawns a marker and counts a wrong click; the piece then
                        // flies back like any other miss.
                        GameObject wrongObj = (GameObject)UnityEngine.Object.Instantiate(wrongFab, hit.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
                        QualedexAni.setAnimationFlag(aniObject, 2);
                        totalWrongClicks++;
                    }
                }
            }
            // Any release that is not a correct match animates the piece back from where it was
            // let go.
            animatePos = selectedItem.transform.position;
            state = "return";
        }
    }
    public virtual void returnItem()
    {
        // Multiplying by 3 makes the return take about a third of a second, and squaring timer
        // eases it in: at timer 0.5 the piece is a quarter of the way. Lerp clamps t, so the last
        // frame lands exactly on returnPos.
        timer += Time.deltaTime * 3f;
        selectedItem.transform.position = Vector3.Lerp(animatePos, returnPos, timer * timer);
        if(timer >= 1)
        {
            timer = 0;
            state = "waiting";
            // The collider is turned back on so the piece can be clicked again.
            selectedItem.collider.enabled = true;
            selectedItem = null;
        }
    }
    public virtual void evaluateGame()
    {
        // The round is complete when every drawing has a piece. gameCount equal to games.length
        // means the completed round was the last one.
        if(score == game.Length - 1)
        {
            state = "changing";
            if(gameCount == games.length)
            {
                state = "ending";
            }
        }
        else
        {
            state = "waiting";
        }
    }
    /// <summary>
    /// Runs over several frames. It waits for canChange, spawns the stars with a rating from time
    /// and wrong clicks, starts the fade once the stars allow ending, and loads the map or the
    /// level when the fade's alpha reaches 1.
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
