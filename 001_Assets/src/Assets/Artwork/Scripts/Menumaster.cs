/*
 * Drives an in-game menu as a string-keyed state machine that Update polls each frame. A click on
 * the Menu button sets the state to opening; a page prefab is then built above the camera view and
 * slides down while this object rotates, and the state settles at waiting. In waiting, each mouse
 * press is raycast to find a Menuitem, and buttonClicked acts on the item's type according to the
 * tag of the current page. It can swap pages through tweenOut and tweenIn, close the page, or
 * start a fade and scene change through exiting. openMenu and closeMenu share the timer field and
 * reset it to 0 when they finish, so only one tween can run at a time, and the static
 * container.menuOpen flag marks a page as open until closing completes.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Menumaster : MonoBehaviour
{
    /// <summary>
    /// The page instance now shown, or null when no page is up. openMenu and closeMenu move it, so
    /// it must be set before either of them runs.
    /// </summary>
    public GameObject currentMenuScreen;

    public GameObject infoFab;

    /// <summary>
    /// Awake picks tutorialFab from this array. It uses index 0 when isPlatform is false, and index
    /// 1, 2 or 3 by level when it is true, so with isPlatform set the array needs at least four
    /// entries.
    /// </summary>
    public GameObject[] tutorialFabArr;

    public GameObject tutorialFab;

    /// <summary>
    /// Main page prefabs. Index 1 is used only when the array has exactly two entries and
    /// container.fromMap is set; in every other case index 0 is used.
    /// </summary>
    public GameObject[] menuPageFab;

    /// <summary>
    /// Spawned at a pressed button's position, offset by -0.2 on z, as click feedback. The square
    /// variant is used by sound, info and tutorial on the main page, and the circle variant by
    /// every other button that spawns one.
    /// </summary>
    public GameObject clickFabCircle;

    public GameObject clickFabSquare;

    /// <summary>
    /// Local y of a page while it is off screen. Awake sets it to twice the orthographic size,
    /// which is the full height of the camera view, so a page parented to the camera starts one
    /// view height above the centre.
    /// </summary>
    public float menuStartPos;

    /// <summary>
    /// Scale multiplier applied to each new page: the orthographic size divided by 3. For example,
    /// a size of 6 doubles each page's scale, and a size of 3 leaves it unchanged.
    /// </summary>
    public float varSize;

    /// <summary>
    /// Tween progress. It grows from 0 by twice the frame time until it reaches 1 or more, so one
    /// tween lasts about half a second.
    /// </summary>
    public float timer;

    /// <summary>
    /// Current Update state: opening, closing, tweenOut, tweenIn, waiting or exiting. Any other
    /// value, null included, is turned into waiting on the next frame.
    /// </summary>
    public string state;

    /// <summary>
    /// Page that tweenOut builds after the old page has left: info, tutorial or main. Any other
    /// value builds the main page.
    /// </summary>
    public string nextMenuItem;

    /// <summary>
    /// Read by the exiting state. The value Level calls Masterfunctions.enterLevel; any other value
    /// is stored in container.levelTransition before the Unloader scene is loaded.
    /// </summary>
    public string levelToLoad;

    public GameObject tutorialSlideFab;

    public AudioClip clickButton;

    /// <summary>
    /// Chooses how the tutorial prefab is picked in Awake. It also decides whether a tutorial page
    /// gets a slide object and the helpAudio clip.
    /// </summary>
    public bool isPlatform;

    /// <summary>
    /// Set by finishedPlayingTutorial. It is tested together with container.levelReached when the
    /// tutorial page's back button is pressed inside a level.
    /// </summary>
    public bool didPlayTutorial;

    public AudioClip menuToggleSound;

    public AudioClip changePageSound;

    public AudioClip buttonClickSound;

    public int audioState;

    /// <summary>
    /// Holds the value of container.audioOn while the intro movie plays, so that the setting can be
    /// put back afterwards.
    /// </summary>
    public bool forceSoundOff;

    public virtual void Awake()
    {
        // Scales this object by the orthographic size over 3, the same factor that is kept in
        // varSize below.
        transform.localScale = transform.localScale * (Camera.main.orthographicSize / 3);
        // This assignment and the next move the object to the world point of the screen's
        // top-right corner while keeping its z. Screen coordinates start at the bottom left, so
        // (width, height) is that corner.
        transform.position =
            new Vector3(
                Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height)).x,
                transform.position.y,
                transform.position.z
            );
        transform.position =
            new Vector3(
                transform.position.x,
                Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height)).y,
                transform.position.z
            );
        // Both values are taken from the camera once, so a later change to the orthographic size
        // does not move or rescale pages.
        menuStartPos = Camera.main.orthographicSize * 2;
        varSize = Camera.main.orthographicSize / 3;
        // When isPlatform is true, the tutorial is chosen by container.currentLevel on the Master
        // object: 3 or below gives index 1, 4 to 6 gives index 2, and anything higher gives index
        // 3. For example, level 5 fails the first test, passes the second and gets index 2.
        if (!isPlatform)
        {
            tutorialFab = tutorialFabArr[0];
        }
        else
        {
            tutorialFab =
                tutorialFabArr[
                    (
                        GameObject
                            .Find("Master")
                            .GetComponent<container>().currentLevel <= 3
                            ? 1
                            : GameObject
                                  .Find("Master")
                                  .GetComponent<container>().currentLevel <= 6
                                ? 2
                                : 3
                    )
                ];
        }
    }

    public virtual void Start()
    {
        // Clears the shared open flag when the scene starts. The Menu button opens a page only
        // while this flag is false and no page exists.
        container.menuOpen = false;
    }

    public virtual void Update()
    {
        // Runs once per frame. Each state either advances its tween by one step or polls for
        // input, and most states end in waiting.
        switch (this.state)
        {
            case "opening":
                // A page may already exist here, because showHelponly and showPlatformHelpOnly
                // build one before they set opening. Only when no page exists is the main page
                // built in this branch.
                if (this.currentMenuScreen == null)
                {
                    if (
                        this.menuPageFab.Length == 2
                        && container.fromMap
                    )
                    {
                        this.currentMenuScreen =
                            (GameObject)
                            Instantiate(this.menuPageFab[1]);
                    }
                    else
                    {
                        this.currentMenuScreen =
                            (GameObject)
                            Instantiate(this.menuPageFab[0]);
                    }
                    // Scaling the page, parenting it to the camera and placing it at menuStartPos
                    // on y (5.5 on z) puts it above the view, so that openMenu can slide it down
                    // to y 0.
                    this.currentMenuScreen.transform.localScale =
                        this.currentMenuScreen.transform.localScale
                        * this.varSize;
                    this.currentMenuScreen.transform.parent =
                        Camera.main.transform;
                    this.currentMenuScreen.transform.localPosition = new Vector3(
                            0f,
                            this.menuStartPos,
                            5.5f
                        );
                }
                // openMenu moves the page one step and returns true once the timer has reached 1.
                // From then on, input is taken in waiting.
                if (this.openMenu()) this.state = "waiting";
                break;

            case "closing":
                // When the slide up finishes, the page is destroyed and both the reference and the
                // open flag are cleared. The next Menu click then opens a fresh main page.
                if (this.closeMenu())
                {
                    UnityEngine.Object.Destroy(this.currentMenuScreen);
                    this.currentMenuScreen = null;
                    container.menuOpen = false;
                    this.state = "waiting";
                }
                break;

            case "tweenOut":
                // Swaps pages: the old page slides up and is destroyed, the page named by
                // nextMenuItem is built at the start position, and tweenIn slides it down.
                // container.menuOpen stays true throughout.
                if (this.closeMenu())
                {
                    UnityEngine.Object.Destroy(this.currentMenuScreen);
                    {
                        string menuItem = this.nextMenuItem + "";
                        // The value main and any unrecognised name both build the main page, using
                        // the same map-variant rule as opening.
                        switch (menuItem)
                        {
                            case "info":
                                this.currentMenuScreen =
                                    (GameObject)
                                    Instantiate(this.infoFab);
                                this.currentMenuScreen.transform.localScale =
                                    this.currentMenuScreen.transform.localScale
                                    * this.varSize;
                                this.currentMenuScreen.transform.parent =
                                    Camera.main.transform;
                                this.currentMenuScreen.transform.localPosition = new Vector3(
                                        0f,
                                        this.menuStartPos,
                                        5.5f
                                    );
                                // Both messages go by name to the new info page. With the default
                                // SendMessage options, Unity logs an error if no component there
                                // has the method.
                                this.currentMenuScreen.SendMessage(
                                    "setButtonStatus"
                                );
                                this.currentMenuScreen.SendMessage("setActive");
                                break;

                            case "tutorial":
                                // A tutorial built with isPlatform true only gets setActive.
                                // Otherwise the page also receives a new tutorialSlideFab instance
                                // through setSlideObject and may start the helpAudio clip.
                                if (this.isPlatform)
                                {
                                    this.currentMenuScreen =
                                        (GameObject)
                                        Instantiate(this.tutorialFab);
                                    this.currentMenuScreen.transform.localScale =
                                        this.currentMenuScreen.transform.localScale
                                        * this.varSize;
                                    this.currentMenuScreen.transform.parent =
                                        Camera.main.transform;
                                    this.currentMenuScreen.transform.localPosition = new Vector3(
                                            0f,
                                            this.menuStartPos,
                                            5.5f
                                        );
                                    this.currentMenuScreen.SendMessage(
                                        "setActive"
                                    );
                                }
                                else
                                {
                                    this.currentMenuScreen =
                                        (GameObject)
                                        Instantiate(this.tutorialFab);
                                    this.currentMenuScreen.transform.localScale =
                                        this.currentMenuScreen.transform.localScale
                                        * this.varSize;
                                    this.currentMenuScreen.transform.parent =
                                        Camera.main.transform;
                                    this.currentMenuScreen.transform.localPosition = new Vector3(
                                            0f,
                                            this.menuStartPos,
                                            5.5f
                                        );
                                    // The slide object is instantiated here and handed over by
                                    // message; this script keeps no reference to it.
                                    this.currentMenuScreen.SendMessage(
                                        "setSlideObject",
                                        (GameObject)
                                        Instantiate(this.tutorialSlideFab)
                                    );
                                    this.currentMenuScreen.SendMessage(
                                        "setActive"
                                    );
                                    // The clip plays only when an object named helpAudio exists
                                    // and its AudioSource has a clip. The number is passed to the
                                    // AudioSource.Play overload that takes a ulong delay.
                                    if (
                                        (GameObject.Find("helpAudio")
                                            != null)
                                        && GameObject
                                                .Find(
                                                    "helpAudio"
                                                ).audio.clip
                                            != null
                                    )
                                    {
                                        GameObject
                                            .Find("helpAudio").audio.Play(
                                                Convert.ToUInt64(44100)
                                            );
                                    }
                                }
                                break;

                            case "main":
                                if (
                                    this.menuPageFab.Length == 2
                                    && container.fromMap
                                )
                                {
                                    this.currentMenuScreen =
                                        (GameObject)
                                        Instantiate(this.menuPageFab[1]);
                                }
                                else
                                {
                                    this.currentMenuScreen =
                                        (GameObject)
                                        Instantiate(this.menuPageFab[0]);
                                }
                                this.currentMenuScreen.transform.localScale =
                                    this.currentMenuScreen.transform.localScale
                                    * this.varSize;
                                this.currentMenuScreen.transform.parent =
                                    Camera.main.transform;
                                this.currentMenuScreen.transform.localPosition = new Vector3(
                                        0f,
                                        this.menuStartPos,
                                        5.5f
                                    );
                                break;

                            default:
                                if (
                                    this.menuPageFab.Length == 2
                                    && container.fromMap
                                )
                                {
                                    this.currentMenuScreen =
                                        (GameObject)
                                        Instantiate(this.menuPageFab[1]);
                                }
                                else
                                {
                                    this.currentMenuScreen =
                                        (GameObject)
                                        Instantiate(this.menuPageFab[0]);
                                }
                                this.currentMenuScreen.transform.localScale =
                                    this.currentMenuScreen.transform.localScale
                                    * this.varSize;
                                this.currentMenuScreen.transform.parent =
                                    Camera.main.transform;
                                this.currentMenuScreen.transform.localPosition = new Vector3(
                                        0f,
                                        this.menuStartPos,
                                        5.5f
                                    );
                                break;
                        }
                    }
                    // Reached only after the old page has been destroyed and the new one built.
                    // The toggle sound starts as the new page begins to slide in.
                    this.state = "tweenIn";
                    this.playMenuAudio(0);
                }
                break;

            case "tweenIn":
                // openMenu starts again from 0 here, because closeMenu reset the timer when it
                // finished.
                if (this.openMenu()) this.state = "waiting";
                break;

            case "waiting":
                // Clicks are read only in this state, so presses made during a tween or a fade are
                // ignored.
                if (UnityEngine.Input.GetKeyDown(KeyCode.Mouse0)) this.onClick();
                break;

            case "exiting":
                // Waits until the alpha of the FTBObj renderer's material has reached 1, which
                // means the fade object is opaque, and only then leaves the scene.
                if (
                    !(
                        GameObject
                            .Find(
                                "FTBObj"
                            ).renderer.material.color.a
                        < 1
                    )
                )
                {
                    if (this.levelToLoad == "Level")
                        Masterfunctions.enterLevel();
                    else
                    {
                        // The Fadetoblack component's loadObject is kept across the scene load.
                        // The target name is stored in container.levelTransition before the
                        // Unloader scene loads.
                        UnityEngine.Object.DontDestroyOnLoad(
                            ((Fadetoblack)
                              GameObject.Find("FTBObj").GetComponent(
                                  typeof(Fadetoblack)
                              )).loadObject
                        );
                        container.levelTransition = this.levelToLoad;
                        Application.LoadLevel("Unloader");
                    }
                }
                break;

            default:
                // Recovers from any unknown state, including one that was never set, by falling
                // back to waiting.
                this.state = "waiting";
                break;
        }
    }

    public virtual void showHelponly()
    {
        // Opens the tutorial page directly, but only when currentStars[0] on the LevelObject's
        // Level component is 0; otherwise nothing changes.
        GameObject levelObject = GameObject.Find("LevelObject");
        if (((Level)levelObject.GetComponent(typeof(Level))).currentStars[0] == 0)
        {
            // Setting opening while a page already exists makes Update skip building one and only
            // slide it in.
            this.state = "opening";
            container.menuOpen = true;
            this.currentMenuScreen =
                (GameObject)
                Instantiate(this.tutorialFab);
            this.currentMenuScreen.transform.localScale =
                this.currentMenuScreen.transform.localScale * this.varSize;
            this.currentMenuScreen.transform.parent =
                Camera.main.transform;
            this.currentMenuScreen.transform.localPosition = new Vector3(
                    0f,
                    this.menuStartPos,
                    5.5f
                );
            // Because of the check above, the value passed to setActiveX is always 0 here.
            this.currentMenuScreen.SendMessage(
                "setActiveX",
                ((Level)levelObject.GetComponent(typeof(Level))).currentStars[0]
            );
        }
    }

    /// <summary>
    /// Plays one of three clips on this object's AudioSource: 0 is the toggle sound, 1 is the page
    /// change and 2 is the button click. Any other number, or a slot with no clip assigned, stops
    /// the sound and plays nothing. container.audioOn is not consulted here.
    /// </summary>
    public virtual void playMenuAudio(int sound)
    {
        // Stopping first cuts off any clip still playing, so the new sound replaces it rather than
        // being ignored.
        this.audio.Stop();
        switch (sound)
        {
            case 0:
                this.audio.clip = this.menuToggleSound;
                break;

            case 1:
                this.audio.clip = this.changePageSound;
                break;

            case 2:
                this.audio.clip = this.buttonClickSound;
                break;

            default:
                this.audio.clip = null;
                break;
        }
        if (this.audio.clip != null) this.audio.Play();
    }

    /// <summary>
    /// Works like showHelponly, but without the star check and with setActive instead of
    /// setActiveX. Because the page is built first, Update's opening state only slides it in.
    /// </summary>
    public virtual void showPlatformHelpOnly()
    {
        GameObject levelObject = GameObject.Find("LevelObject");
        this.state = "opening";
        container.menuOpen = true;
        this.currentMenuScreen =
            (GameObject)
            Instantiate(this.tutorialFab);
        this.currentMenuScreen.transform.localScale =
            this.currentMenuScreen.transform.localScale * this.varSize;
        this.currentMenuScreen.transform.parent =
            Camera.main.transform;
        this.currentMenuScreen.transform.localPosition = new Vector3(
                0f,
                this.menuStartPos,
                5.5f
            );
        this.currentMenuScreen.SendMessage("setActive");
    }

    /// <summary>
    /// Runs one frame of the open tween. It rotates this object from 0 to 270 degrees about z and
    /// slides the page from menuStartPos down to 0 on local y, both linear in the timer. The frame
    /// that finds the timer at 1 or more draws the end pose (Lerp clamps), resets the timer and
    /// returns true; earlier frames add twice deltaTime and return false. At 60 frames a second the
    /// timer gains about 0.033 per frame, so the tween ends after about 31 calls.
    /// </summary>
    public virtual bool openMenu()
    {
        this.transform.rotation = Quaternion.Euler(
                0f,
                0f,
                Mathf.Lerp(0f, 270f, this.timer)
            );
        this.currentMenuScreen.transform.localPosition =
            new Vector3(
                this.currentMenuScreen.transform.localPosition.x,
                Mathf.Lerp(this.menuStartPos, 0f, this.timer),
                this.currentMenuScreen.transform.localPosition.z
            );
        bool result;
        if (!(this.timer < 1))
        {
            this.timer = 0;
            result = true;
        }
        else
        {
            this.timer += Time.deltaTime * 2;
            result = false;
        }
        return result;
    }

    /// <summary>
    /// The reverse of openMenu: the rotation goes from 270 back to 0 and the page rises from local
    /// y 0 to menuStartPos. The same timer step applies, along with the reset and the true result
    /// on the finishing frame.
    /// </summary>
    public virtual bool closeMenu()
    {
        this.transform.rotation = Quaternion.Euler(
                0f,
                0f,
                Mathf.Lerp(270f, 0f, this.timer)
            );
        this.currentMenuScreen.transform.localPosition =
            new Vector3(
                this.currentMenuScreen.transform.localPosition.x,
                Mathf.Lerp(0f, this.menuStartPos, this.timer),
                this.currentMenuScreen.transform.localPosition.z
            );
        bool result;
        if (!(this.timer < 1))
        {
            this.timer = 0;
            result = true;
        }
        else
        {
            this.timer += Time.deltaTime * 2;
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Casts a ray from the main camera through the mouse position. The out-parameter Raycast
    /// reports only the nearest hit, so a collider without a Menuitem in front of a button blocks
    /// the click. Only a hit carrying a Menuitem starts buttonClicked, with the item's type and
    /// world position.
    /// </summary>
    public virtual void onClick()
    {
        RaycastHit raycastHit = default(RaycastHit);
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (
            Physics.Raycast(ray, out raycastHit)
            && ((Menuitem)raycastHit.transform.GetComponent(
                    typeof(Menuitem)
                )) != null
        )
        {
            this.StartCoroutine(
                    this.buttonClicked(
                            ((Menuitem)raycastHit.transform.GetComponent(
                                    typeof(Menuitem)
                                )).type,
                            raycastHit.transform.position
                        )
                );
        }
    }

    /// <summary>
    /// Runs as a coroutine so that the intro case can wait; every other branch completes in its
    /// first step. The Menu type is handled on its own. Any other type is matched against the tag
    /// of the current page (mMain, mInfo or mTutorial), so a page must exist when it arrives.
    /// </summary>
    public virtual System.Collections.IEnumerator buttonClicked(
        string buttonType,
        Vector3 buttonPos
    )
    {
        GameObject tmpObj = null;
        if (buttonType == "Menu")
        {
            // Menu toggles the menu. With no page and the flag clear, it opens one; with a page
            // present, it disables that page's buttons (without needing a receiver) and closes it.
            // If there is no page but the flag is still set, nothing happens.
            if (this.currentMenuScreen == null && !container.menuOpen)
            {
                container.menuOpen = true;
                this.state = "opening";
                this.playMenuAudio(0);
            }
            else if (this.currentMenuScreen != null)
            {
                this.currentMenuScreen.SendMessage(
                    "disableButtons",
                    SendMessageOptions.DontRequireReceiver
                );
                this.state = "closing";
                this.playMenuAudio(0);
            }
        }
        else if (this.currentMenuScreen.tag == "mMain")
        {
            {
                string mainButton = buttonType + "";
                switch (mainButton)
                {
                    case "sound":
                        // Flips the shared audio setting and tells the page through changeSound.
                        // The click sound still plays, because playMenuAudio does not check that
                        // setting.
                        container.audioOn = !container.audioOn;
                        this.currentMenuScreen.SendMessage("changeSound");
                        tmpObj =
                            (GameObject)
                            Instantiate(
                                this.clickFabSquare,
                                buttonPos + new Vector3(0f, 0f, -0.2f),
                                Quaternion.identity
                            );
                        this.playMenuAudio(2);
                        break;

                    case "info":
                        // info and tutorial only record the next page and start tweenOut. The
                        // actual page swap happens over the following frames in Update.
                        this.nextMenuItem = "info";
                        this.state = "tweenOut";
                        tmpObj =
                            (GameObject)
                            Instantiate(
                                this.clickFabSquare,
                                buttonPos + new Vector3(0f, 0f, -0.2f),
                                Quaternion.identity
                            );
                        this.playMenuAudio(0);
                        break;

                    case "tutorial":
                        this.nextMenuItem = "tutorial";
                        this.state = "tweenOut";
                        tmpObj =
                            (GameObject)
                            Instantiate(
                                this.clickFabSquare,
                                buttonPos + new Vector3(0f, 0f, -0.2f),
                                Quaternion.identity
                            );
                        this.playMenuAudio(0);
                        break;

                    case "intro":
                        print("Intro");
                        // Switches the shared audio flag off while the full-screen movie plays,
                        // keeping the old value in forceSoundOff, and restores it after a 0.1
                        // second wait.
                        this.forceSoundOff = container.audioOn;
                        container.audioOn = false;
                        Handheld.PlayFullScreenMovie(
                            "Qualedex_Intro.mp4",
                            Color.black,
                            FullScreenMovieControlMode.CancelOnInput
                        );
                        yield return new WaitForSeconds(0.1f);
                        container.audioOn = this.forceSoundOff;
                        break;

                    case "back":
                        // Closes the main page. The closing state clears container.menuOpen once
                        // the slide up has finished.
                        this.state = "closing";
                        tmpObj =
                            (GameObject)
                            Instantiate(
                                this.clickFabCircle,
                                buttonPos + new Vector3(0f, 0f, -0.2f),
                                Quaternion.identity
                            );
                        this.playMenuAudio(0);
                        break;

                    case "toMap":
                        // Starts the fade by setting show on FTBObj's Fadetoblack and enabling its
                        // renderer. It saves through the Master container and, if a LevelObject
                        // exists, sends it saveCoins. Exiting then waits for the fade and passes
                        // Map on through container.levelTransition.
                        this.levelToLoad = "Map";
                        this.state = "exiting";
                        tmpObj =
                            (GameObject)
                            Instantiate(
                                this.clickFabCircle,
                                buttonPos + new Vector3(0f, 0f, -0.2f),
                                Quaternion.identity
                            );
                        ((Fadetoblack)
                          GameObject.Find("FTBObj").GetComponent(
                              typeof(Fadetoblack)
                          )).show = true;
                        GameObject.Find("FTBObj").renderer.enabled = true;
                        ((container)
                          GameObject.Find("Master").GetComponent(
                              typeof(container)
                          )).saveGame();
                        this.playMenuAudio(2);
                        if (
                            GameObject.Find("LevelObject")
                            != null
                        )
                        {
                            print("saving");
                            GameObject.Find("LevelObject").SendMessage(
                                "saveCoins"
                            );
                        }
                        break;

                    case "toLevel":
                        // Uses the same fade as toMap but does not save. Once the fade is done,
                        // exiting calls Masterfunctions.enterLevel instead of loading Unloader.
                        this.levelToLoad = "Level";
                        this.state = "exiting";
                        tmpObj =
                            (GameObject)
                            Instantiate(
                                this.clickFabCircle,
                                buttonPos + new Vector3(0f, 0f, -0.2f),
                                Quaternion.identity
                            );
                        ((Fadetoblack)
                          GameObject.Find("FTBObj").GetComponent(
                              typeof(Fadetoblack)
                          )).show = true;
                        GameObject.Find("FTBObj").renderer.enabled = true;
                        this.playMenuAudio(2);
                        break;

                    case "quit":
                        // Moves FTBObj to z -5.1 while keeping its x and y, and enables its
                        // Fadetoblack component as well as setting show. It then saves in the same
                        // way as toMap, and Profiles takes the Unloader path in exiting.
                        this.levelToLoad = "Profiles";
                        this.state = "exiting";
                        tmpObj =
                            (GameObject)
                            Instantiate(
                                this.clickFabCircle,
                                buttonPos + new Vector3(0f, 0f, -0.2f),
                                Quaternion.identity
                            );
                        GameObject
                            .Find("FTBObj")
                            .transform.position =
                            new Vector3(
                                GameObject
                                    .Find(
                                        "FTBObj"
                                    ).transform.position.x,
                                GameObject
                                    .Find(
                                        "FTBObj"
                                    ).transform.position.y,
                                -5.1f
                            );
                        ((Fadetoblack)
                          GameObject.Find("FTBObj").GetComponent(
                              typeof(Fadetoblack)
                          )).enabled = true;
                        ((Fadetoblack)
                          GameObject.Find("FTBObj").GetComponent(
                              typeof(Fadetoblack)
                          )).show = true;
                        GameObject.Find("FTBObj").renderer.enabled = true;
                        ((container)
                          GameObject.Find("Master").GetComponent(
                              typeof(container)
                          )).saveGame();
                        this.playMenuAudio(2);
                        if (
                            GameObject.Find("LevelObject")
                            != null
                        )
                            GameObject.Find("LevelObject").SendMessage(
                                "saveCoins"
                            );
                        break;

                    default:
                        break;
                }
            }
        }
        else if (this.currentMenuScreen.tag == "mInfo")
        {
            {
                string infoButton = buttonType + "";
                switch (infoButton)
                {
                    case "back":
                        // Goes back to the main page through tweenOut. disableButtons and
                        // setActive are sent to the info page before it slides away.
                        this.nextMenuItem = "main";
                        this.state = "tweenOut";
                        tmpObj =
                            (GameObject)
                            Instantiate(
                                this.clickFabCircle,
                                buttonPos + new Vector3(0f, 0f, -0.2f),
                                Quaternion.identity
                            );
                        this.currentMenuScreen.SendMessage("disableButtons");
                        this.currentMenuScreen.SendMessage("setActive");
                        this.playMenuAudio(0);
                        break;

                    case "previous":
                        // previous and next only step the page's own content by message. The page,
                        // the state and the tween are left as they are.
                        tmpObj =
                            (GameObject)
                            Instantiate(
                                this.clickFabCircle,
                                buttonPos + new Vector3(0f, 0f, -0.2f),
                                Quaternion.identity
                            );
                        this.currentMenuScreen.SendMessage("previousItem");
                        this.playMenuAudio(1);
                        break;

                    case "next":
                        tmpObj =
                            (GameObject)
                            Instantiate(
                                this.clickFabCircle,
                                buttonPos + new Vector3(0f, 0f, -0.2f),
                                Quaternion.identity
                            );
                        this.currentMenuScreen.SendMessage("nextItem");
                        this.playMenuAudio(1);
                        break;

                    default:
                        break;
                }
            }
        }
        else if (this.currentMenuScreen.tag == "mTutorial")
        {
            {
                string tutorialButton = buttonType + "";
                switch (tutorialButton)
                {
                    case "back":
                        // Inside a level (when a LevelObject exists), back closes the tutorial:
                        // both sides of the levelReached and didPlayTutorial test set closing and
                        // spawn a circle marker. Outside a level, it returns to the main page
                        // through tweenOut without spawning a marker.
                        if (GameObject.Find("LevelObject") != null)
                        {
                            if (container.levelReached != 0 || this.didPlayTutorial)
                            {
                                this.state = "closing";
                                tmpObj =
                                    (GameObject)
                                    Instantiate(
                                        this.clickFabCircle,
                                        buttonPos + new Vector3(0f, 0f, -0.2f),
                                        Quaternion.identity
                                    );
                            }
                            else
                            {
                                this.state = "closing";
                                tmpObj =
                                    (GameObject)
                                    Instantiate(
                                        this.clickFabCircle,
                                        buttonPos + new Vector3(0f, 0f, -0.2f),
                                        Quaternion.identity
                                    );
                            }
                        }
                        else
                        {
                            this.nextMenuItem = "main";
                            this.state = "tweenOut";
                            this.currentMenuScreen.SendMessage("disableButtons");
                            this.currentMenuScreen.SendMessage("setActive");
                        }
                        // The toggle sound plays for every path of the tutorial's back button.
                        this.playMenuAudio(0);
                        break;

                    case "previous":
                        tmpObj =
                            (GameObject)
                            Instantiate(
                                this.clickFabCircle,
                                buttonPos + new Vector3(0f, 0f, -0.2f),
                                Quaternion.identity
                            );
                        this.currentMenuScreen.SendMessage("previousItem");
                        this.playMenuAudio(1);
                        break;

                    case "next":
                        tmpObj =
                            (GameObject)
                            Instantiate(
                                this.clickFabCircle,
                                buttonPos + new Vector3(0f, 0f, -0.2f),
                                Quaternion.identity
                            );
                        this.currentMenuScreen.SendMessage("nextItem");
                        this.playMenuAudio(1);
                        break;

                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Marks the tutorial as played, for the test made by the tutorial page's back button.
    /// </summary>
    public virtual void finishedPlayingTutorial()
    {
        this.didPlayTutorial = true;
    }

    public virtual void Main() { }
}
