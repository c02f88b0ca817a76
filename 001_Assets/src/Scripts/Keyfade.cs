/*
 * Swaps this object between an up and a down key texture: Start builds two transparent materials
 * from the current one, and Update picks one of them each frame from the down flag.
 */
using UnityEngine;

public class Keyfade : MonoBehaviour
{
    public Material keyUpMat;
    public Material keyDownMat;
    public Texture2D keyUp;
    public Texture2D keyDown;
    public bool down;

    public virtual void Start()
    {
        keyUpMat = new Material(Shader.Find("Transparent/Diffuse"));
        keyDownMat = new Material(Shader.Find("Transparent/Diffuse"));
        // Copying keeps the current material's settings, so the two materials differ only in their
        // texture.
        keyUpMat.CopyPropertiesFromMaterial(renderer.material);
        keyDownMat.CopyPropertiesFromMaterial(renderer.material);
        keyUpMat.mainTexture = keyUp;
        keyDownMat.mainTexture = keyDown;
        renderer.material.mainTexture = keyUp;

    }

    public virtual void Update()
    {
        if (down)
            renderer.material = keyDownMat;

        else
            renderer.material = keyUpMat;

    }
    public virtual void Main()
    {
    }
}
