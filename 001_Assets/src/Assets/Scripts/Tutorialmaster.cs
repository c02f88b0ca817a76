/*
 * Empty behaviour whose Update runs each frame doing nothing.
 */
using UnityEngine;

public class Tutorialmaster : MonoBehaviour
{
    void Update() {}
}
