/*
 * Draws a menu of scene-loading buttons in three columns with the immediate-mode GUI, and loads
 * the chosen scene by its build index when a button is clicked. Start fixes the shared button size
 * before drawing begins, and OnGUI redraws and checks every button on each GUI event.
 */
using UnityEngine;

[System.Serializable]
public class Menuscreen : MonoBehaviour
{
  /// <summary>
  /// Button size in pixels, shared by every button; Start overwrites any value set in the Inspector
  /// with 120 by 50.
  /// </summary>
  public float width;
  public float height;

  // function Start :: =========================
  public void Start()
  {
    width = 120;
    height = 50;
  } // ==============================================



  // function OnGUI :: =========================
  public void OnGUI()
  {
    //  Left buttons
    if (GUI.Button (new Rect (10, 20, width, height), "Balloons")) Application.LoadLevel (1);
    // Rows sit 130 pixels apart, so with a height of 50 each gap is 80 pixels, and the sixth row
    // starts at y 670.
    if (GUI.Button (new Rect (10, 150, width, height), "Countitems 10")) Application.LoadLevel (2);
    if (GUI.Button (new Rect (10, 280, width, height), "Countitems")) Application.LoadLevel (3);
    if (GUI.Button (new Rect (10, 410, width, height), "Dice")) Application.LoadLevel (4);
    if (GUI.Button (new Rect (10, 540, width, height), "Labyrinth")) Application.LoadLevel (5);
    if (GUI.Button (new Rect (10, 670, width, height), "Coins")) Application.LoadLevel (12);

    // middle
    
    if (GUI.Button (new Rect (Screen.width / 2 - width / 2, 20, width, height), "Gridcolor")) Application.LoadLevel (13);
    // The middle column's x is half the screen width minus half the button width, so on an
    // 800-pixel screen a 120-wide button starts at 340 and is centred.
    if (GUI.Button (new Rect (Screen.width / 2 - width / 2, 150, width, height), "Matchstick")) Application.LoadLevel (14);
    if (GUI.Button (new Rect (Screen.width / 2 - width / 2, 280, width, height), "FindXitems")) Application.LoadLevel (15);
    
    if (GUI.Button (new Rect (Screen.width / 2 - width / 2, 410, width, height), "Platform")) Application.LoadLevel (15);

    //  Right buttons
    if (GUI.Button (new Rect (Screen.width - (width + 10), 20, width, height), "Missingnumbers")) Application.LoadLevel (6);
    // The right column's x is the screen width minus width plus 10, which leaves a 10-pixel right
    // margin: on an 800-pixel screen that is 800 minus 130, or 670.
    if (GUI.Button (new Rect (Screen.width - (width + 10), 150, width, height), "Pairs")) Application.LoadLevel (7);
    if (GUI.Button (new Rect (Screen.width - (width + 10), 280, width, height), "Puzzle")) Application.LoadLevel (8);
    if (GUI.Button (new Rect (Screen.width - (width + 10), 410, width, height), "Sequence")) Application.LoadLevel (9);
    if (GUI.Button (new Rect (Screen.width - (width + 10), 540, width, height), "Sorting")) Application.LoadLevel (10);
    if (GUI.Button (new Rect (Screen.width - (width + 10), 670, width, height), "3in1")) Application.LoadLevel (11); // 3 in one !!
  } // ==============================================

  public void Main()
  {
  }
}
