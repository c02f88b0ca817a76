/*
 * Runs the profile selection screen as a string state machine. After an intro delay it waits for
 * clicks and lets the player pick a profile, or delete one through a yes/no confirmation. After a
 * pick it fades to black and hands the chosen profile to the container on Master before loading
 * the Unloader scene. Clicks are resolved by raycasting from the mouse and checking the hit
 * object's tag, and confirmationObject doubles as the flag that a delete dialog is open.
 */
using UnityEngine;

public class Profileselection : MonoBehaviour
{
    public string state;
    public float timer;
    public float suspendTime;
    public string profileToLoad;
    public GameObject masterObject;
    public GameObject clickFlashObjectFab;
    public GameObject ftbObj;
    public GameObject confirmationFab;
    public GameObject confirmationObject;
    public GameObject selectedProfile;
    public string profileToDelete;
    public AudioClip confirmDeleteAudio;
    public AudioClip cancelDeleteAudio;
    public AudioClip wantToDeleteSpeak;
    public AudioClip chooseProfileSpeak;
    
    public virtual void Start()
    {
        QualitySettings.antiAliasing = 2;
        state = "timing";
        masterObject = GameObject.Find("Master");
        // SendMessage with default options logs an error if nothing on Master receives
        // resetTempVars.
        masterObject.SendMessage("resetTempVars");
    }
    
    public virtual void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
        var currentState = state;
        if (currentState == "timing")
        {
            counter();
        }
        else if (currentState == "waiting")
        {
            if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                onClick();
            }
        }
        else if (currentState == "loading")
        {
            loadGame();
        }
        else
        {
            // Any unknown state falls back to waiting.
            state = "waiting";
        }
    }
    
    public virtual void counter()
    {
        timer += Time.deltaTime;
        // Once at least suspendTime seconds have accumulated, the timer resets, clicks are enabled
        // and the choose-profile prompt plays once; e.g. suspendTime 2 at 60 fps switches on after
        // about 120 frames.
        if (!(timer < suspendTime))
        {
            timer = 0;
            state = "waiting";
            audio.PlayOneShot(chooseProfileSpeak);
        }
    }
    
    public virtual void onClick()
    {
        var hit = new RaycastHit();
        var r = (Camera.main.ScreenPointToRay(Input.mousePosition));
        if (Physics.Raycast(r, out hit))
        {
            // With no dialog open, only the enter and delete buttons respond; while a dialog is
            // open, only yes and no do, and every other hit is ignored.
            if (confirmationObject == null)
            {
                if (hit.transform.tag == "enter")
                {
                    var g = (((GameObject)(Instantiate(clickFlashObjectFab, hit.transform.position, Quaternion.identity))));
                    var flashPos = g.transform.position;
                    flashPos.z = -2;
                    g.transform.position = flashPos;
                    profileToLoad = hit.transform.GetComponent<ProfileButton>().profile;
                    // The flash is tinted after the profile name; any other name keeps the
                    // prefab's colour.
                    var profileColor = profileToLoad;
                    if (profileColor == "Blue")
                    {
                        g.renderer.material.color = new Color(0, 0, 1);
                    }
                    else if (profileColor == "Green")
                    {
                        g.renderer.material.color = new Color(0, 1, 0);
                    }
                    else if (profileColor == "Red")
                    {
                        g.renderer.material.color = new Color(1, 0, 0);
                    }
                    else
                    {
                    }
                    // Entering loading makes Update call loadGame every frame, and loadGame waits
                    // for the fade started below.
                    state = "loading";
                    Destroy(g, 0.6f);
                    ftbObj.renderer.enabled = true;
                    ftbObj.GetComponent<Fadetoblack>().show = true;
                }
                else if (hit.transform.tag == "delete")
                {
                    // The delete icon is a child of the profile button, so the profile name is
                    // read from its parent.
                    profileToDelete = hit.transform.parent.GetComponent<ProfileButton>().profile;
                    // The dialog is offset by -0.1 on z from the delete icon.
                    confirmationObject = (((GameObject)(Instantiate(confirmationFab, hit.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity))));
                    selectedProfile = hit.transform.parent.gameObject;
                    audio.PlayOneShot(wantToDeleteSpeak);
                }
            }
            else if (hit.transform.tag == "yes")
            {
                var g = (((GameObject)(Instantiate(clickFlashObjectFab, hit.transform.position, Quaternion.identity))));
                Destroy(g, 0.6f);
                // Removes the saved keys of this profile: one key prefixed with "profile", the
                // rest suffixed to the profile name.
                PlayerPrefs.DeleteKey("profile" + profileToDelete);
                PlayerPrefs.DeleteKey(profileToDelete + "stars");
                PlayerPrefs.DeleteKey(profileToDelete + "coins");
                PlayerPrefs.DeleteKey(profileToDelete + "cCompleted");
                PlayerPrefs.DeleteKey(profileToDelete + "level");
                PlayerPrefs.DeleteKey(profileToDelete + "description");
                PlayerPrefs.DeleteKey(profileToDelete + "progress");
                PlayerPrefs.DeleteKey(profileToDelete + "remainingCoins");
                PlayerPrefs.DeleteKey(profileToDelete + "LastSavedImage");
                PlayerPrefs.DeleteKey(profileToDelete + "HaveSavedImages");
                
                // Calls setProfile on the same button after its data is removed, then closes the
                // dialog and clears the selection so the next click is treated as a new choice.
                selectedProfile.GetComponent<ProfileButton>().setProfile();
                Destroy(confirmationObject);
                confirmationObject = null;
                selectedProfile = null;
                profileToDelete = string.Empty;
                audio.PlayOneShot(confirmDeleteAudio);
            }
            else if (hit.transform.tag == "no")
            {
                var g = (((GameObject)(Instantiate(clickFlashObjectFab, hit.transform.position, Quaternion.identity))));
                Destroy(g, 0.6f);
                Destroy(confirmationObject);
                confirmationObject = null;
                selectedProfile = null;
                profileToDelete = string.Empty;
                audio.PlayOneShot(cancelDeleteAudio);
            }
        }
    }
    
    public virtual void loadGame()
    {
        // Waits until the fade object's alpha is exactly 1, so the scene switch only happens
        // behind a fully opaque fade.
        if (ftbObj.renderer.material.color.a == 1)
        {
            masterObject.GetComponent<container>().profile = profileToLoad;
            masterObject.GetComponent<container>().loadGame();
            // Keeps the fade's loadObject alive across the scene load; levelTransition is set to
            // Map before Unloader is loaded.
            DontDestroyOnLoad(GameObject.Find("FTBObj").GetComponent<Fadetoblack>().loadObject);
            container.levelTransition = "Map";
            Application.LoadLevel("Unloader");
        }
        
    }
}
