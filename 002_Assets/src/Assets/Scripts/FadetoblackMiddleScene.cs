/*
 * After an initial delay, changes the alpha of this renderer's black material. With show false, it
 * fades from opaque to clear and then hides the renderer. With show true, it raises alpha toward
 * opaque and, near full, places one loading object in front of it. setImageForLoad makes that
 * object an imageFrame showing the given texture instead of loadFab, but only if it is called
 * before the object spawns.
 */
using UnityEngine;

public class FadetoblackMiddleScene : MonoBehaviour
{
    public bool show;
    public Color tmpColor;
    public float timer;
    public float speed;
    public float delay;
    public bool inOnly;
    public GameObject loadObject;
    public GameObject loadFab;
    public bool useImage = false;
    public Texture2D imageTex;
    public GameObject imageFrame;

    // Use this for initialization
    void Start()
    {
        tmpColor = new Color(0, 0, 0, 1);
        // Alpha starts at 1, so a fade-out begins fully black.
        timer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (renderer.enabled && timer >= delay)
        {
            if (show)
            {
                if (renderer.material.color.a < 1.0f)
                {
                    // Mathf.Lerp clamps its third argument to 0..1, so this raises alpha by
                    // Time.deltaTime * speed and caps it at 1.
                    tmpColor = new Color(0.0f, 0.0f, 0.0f, Mathf.Lerp(0.0f, 1.0f, tmpColor.a + (Time.deltaTime * speed)));
                    // Reads the alpha applied on the previous frame; the null check below spawns
                    // the load object only once.
                    if (renderer.material.color.a >= 0.8)
                    {
                        if (loadObject == null)
                        {
                            if (!useImage)
                                loadObject = Instantiate(loadFab, transform.position + new Vector3(0, 0, -0.5f), Quaternion.identity) as GameObject;
                            else
                            {
                                loadObject = Instantiate(imageFrame, transform.position + new Vector3(0, 0, -0.5f), Quaternion.identity) as GameObject;
                                // The imageFrame prefab needs a child named Picture to receive the
                                // texture.
                                loadObject.transform.FindChild("Picture").renderer.material.mainTexture = imageTex;
                            }
                        }
                    }
                }
            }


            if (!show)
            {
                // For example, with speed 0.5 an opaque overlay clears in two seconds.
                tmpColor = new Color(0.0f, 0.0f, 0.0f, tmpColor.a - (Time.deltaTime * speed));
                if (tmpColor.a <= 0.0f)
                {
                    tmpColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                    // A disabled renderer also stops this whole fade block; inOnly additionally
                    // stops Update.
                    renderer.enabled = false;
                    if (inOnly)
                        this.enabled = false;
                }
            }
            renderer.material.color = tmpColor;
        }
        // For example, a delay of 1 holds the fade for about one second after Start.
        if (timer <= delay){
            timer += Time.deltaTime;
        }
    }
    public void setImageForLoad(Texture2D tex)
    {
        imageTex = tex;
        useImage = true;
        Debug.Log("Recieved Image For Loading.");
    }
}
