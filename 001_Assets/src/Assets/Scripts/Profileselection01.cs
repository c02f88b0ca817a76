/*
 * Shows an immediate-mode GUI with one button per colour profile; each button sets that profile on
 * Master's container, loads it and opens the Map scene directly.
 */
using UnityEngine;

public class _Profileselection : MonoBehaviour
{
    public GameObject masterObject;

    public virtual void Start()
    {
        masterObject = GameObject.Find("Master");
    }
    
    public virtual void OnGUI()
    {
        GUI.color = Color.blue;
        // Buttons are 100 wide and centred by subtracting half that width from mid-screen; they
        // are stacked 100 pixels apart from y 50, and GUI.color tints the next button drawn.
        if (GUI.Button(new Rect(Screen.width * 0.5f- 50, 50, 100, 50), "Blå"))
        {
            masterObject.GetComponent<container>().profile = "Blue";
            masterObject.GetComponent<container>().loadGame();
            Application.LoadLevel("Map");
        }
        GUI.color = Color.red;
        if (GUI.Button(new Rect(Screen.width * 0.5f - 50, 150, 100, 50), "Rød"))
        {
            masterObject.GetComponent<container>().profile = "Red";
            masterObject.GetComponent<container>().loadGame();
            Application.LoadLevel("Map");
        }
        GUI.color = Color.green;
        if (GUI.Button(new Rect(Screen.width * 0.5f - 50, 250, 100, 50), "Grøn"))
        {
            masterObject.GetComponent<container>().profile = "Green";
            masterObject.GetComponent<container>().loadGame();
            Application.LoadLevel("Map");
        }
        GUI.color = Color.white;
        if (GUI.Button(new Rect(Screen.width * 0.5f - 50, 350, 100, 50), "Clear Profiles"))
        {
            // Deletes every PlayerPrefs key, clearing all profiles at once.
            PlayerPrefs.DeleteAll();
        }
    }
}
