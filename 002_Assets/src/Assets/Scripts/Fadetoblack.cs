using UnityEngine;

// The fade-to-black quad on "FTBObj" in the map, the platform levels and the minigames.
// It is the middle scene's fader under the name those scenes use: fading (show), the load
// screen or saved picture (loadObject, useImage, imageFrame, imageTex) and the message
// setImageForLoad all come from FadetoblackMiddleScene.
public class Fadetoblack : FadetoblackMiddleScene
{
}
