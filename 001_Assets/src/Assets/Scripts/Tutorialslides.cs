using UnityEngine;

public class Tutorialslides : MonoBehaviour
{
	public Texture2D[] slideTextures;  // Die Texturen, welche angezeigt werden.
}
