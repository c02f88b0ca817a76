/*
 * Shows a three-part profile button whose middle layer reveals saved progress through an
 * alpha-cutoff animation. Start assigns the textures and calls setProfile, which reads
 * PlayerPrefs, shows or hides the layers and resets the timer. Update then advances the timer and
 * drives the cutoff until the timer reaches 1.
 */
using UnityEngine;

[System.Serializable]
public class ProfileButton : MonoBehaviour
{
  public GameObject masterObject;
  public Texture2D topTexture;
  public Texture2D middleTexture;
  public Texture2D bottomTexture;
  public GameObject topObject;
  public GameObject middleObject;
  public GameObject bottomObject;

  public float timer;
  public float progress;
  public float timerOffset;

  public bool isEnabled;
  public string profile;

  public GameObject deleteButton;
  // ----- :: --------------------------

  // Called when the object is called :: =======
  public void Start()
  {
    // Setup and define variables
    masterObject = GameObject.Find("Master");

    topObject.renderer.material.mainTexture = topTexture;
    middleObject.renderer.material.mainTexture = middleTexture;
    bottomObject.renderer.material.mainTexture = bottomTexture;

    setProfile();
  }
  // ================================================



  // Called each frame :: ========================
  public void Update()
  {
    // Lerp the sphere when pressed
    if (timer < 1)
    {
      timer += Time.deltaTime;
      // The eased fraction 2t minus t squared slows near the end: with progress 0.6 and timer 0.5
      // it is 0.75, giving a cutoff of 1 minus 0.45, or 0.55. The clamp keeps the cutoff at 0.011
      // or above.
      if (isEnabled && timer >= 0) middleObject.renderer.material.SetFloat("_Cutoff",Mathf.Clamp(Mathf.Lerp(1f,1f-progress,2*timer-timer*timer),0.011f,1f));
    }
  }
  // ================================================




  public void setProfile()
  {
    progress = 0;
    // A negative start delays the animation by timerOffset seconds, since Update only sets the
    // cutoff once the timer reaches zero.
    timer = -timerOffset;
    if (PlayerPrefs.HasKey("profile" + profile))
    {
      // Existence is tested on the key "profile" plus the name, but progress is read from the name
      // followed by "progress".
      progress = PlayerPrefs.GetFloat(profile + "progress");
      bottomObject.renderer.enabled = true;
      middleObject.renderer.enabled = true;
      isEnabled = true;
      Debug.Log(profile + " " + progress);
    }
    else
    {
      bottomObject.renderer.enabled = false;
      middleObject.renderer.enabled = false;
      isEnabled = false;
    }
  }

  // Self defined functions :: ==================
  public void Main () 
  {
  } // ==============================================
}
