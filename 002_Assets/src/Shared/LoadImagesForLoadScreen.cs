using UnityEngine;
using System.Collections;

public class LoadImagesForLoadScreen : MonoBehaviour {

	public Texture2D defaultTexture;
	Texture2D tex;
	string profile;

	string ImageName(int number) {
		// For example, profile "Blue" and number 2 give ".../ImageLarge_Blue_2.png".
		return string.Format(Application.persistentDataPath + "/ImageLarge_" + profile + "_{0}.png", number);
	}

	// Use this for initialization
	void Start () {
		//images are 512x512 - make just for first
		tex = new Texture2D(512, 512, TextureFormat.RGB24, false);

		if(GameObject.Find ("Master") != null)
		{
			profile = GameObject.Find("Master").GetComponent<container>().profile;
		}
		else
		{
			// Used when no "Master" object exists, so the prefs keys and file names still get a
			// profile.
			profile = "Blue";
		}

		if(PlayerPrefs.GetInt(profile + "HaveSavedImages") > 0)
		{
			// Random.Range with ints excludes the max, so with 4 saved images this gives 0..3.
			int rand = Random.Range(1,(PlayerPrefs.GetInt(profile + "HaveSavedImages") +  1)) - 1;
			// Caps the index at 8, so only images 0 to 8 can be picked.
			rand = Mathf.Clamp(rand, 0, 8);
			Debug.Log ("Image to load for loading screen: " + rand + " - saved images: " + PlayerPrefs.GetInt(profile + "HaveSavedImages"));
			StartCoroutine(LoadTexture(rand));
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator LoadTexture (int ImageNumber) {
		// Start a download of the given URL
		WWW www = new WWW("file://" + ImageName(ImageNumber));
		
		// Wait for download to complete
		yield return www;

		// Handle the error
		if (www.error != null) {
			Debug.Log("Got wwwError: " + www.error);
		}
		else {
			Debug.Log("Got no error:" + ImageName(ImageNumber));
			www.LoadImageIntoTexture(tex);

			// An 8x8 result is treated as a failed decode. Nothing is sent, so the current image
			// stays.
			if(tex.width == 8 && tex.height == 8)
			{
				Debug.Log ("Loaded texture is invalid, replacing with default...");
			}
			else
			{
				gameObject.SendMessage ("setImageForLoad", tex);
			}
		}
		www.Dispose();

		yield return true;
	}
}
