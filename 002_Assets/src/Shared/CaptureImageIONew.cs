/*
 * Saves in-game snapshots into a ring of nine PNG slots per profile and loads them back as
 * textures for the ImageModule component on the same object. Start loads every saved slot through
 * LoadAllImages. CaptureImage only picks the next slot and sets a flag, while LateUpdate renders
 * the capture camera, writes a small and a large PNG, then reloads the small file through
 * LoadOneImage. The shared imagesLoading counter becomes allowLevelChange in Update, and
 * LateUpdate also waits on that flag, so a capture runs only while no load is pending.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class CaptureImageIONew : MonoBehaviour {

	/// <summary>
	/// Number of textures handed to ImageModule by LoadAllImages, which is the count of slots
	/// before the first missing one.
	/// </summary>
	int numImagesLoaded;
	/// <summary>
	/// Set by CaptureImage and cleared by LateUpdate once both files are written; while it is true,
	/// further CaptureImage calls only log.
	/// </summary>
	bool captureImage;
	int imageCaptureNumber;

	public GameObject ImageBackground;

	public Material WorldOneBGMat;
	public Material WorldTwoBGMat;
	public Material WorldThreeBGMat;

	public Texture2D defaultImageTexture;

	/// <summary>
	/// Count of loads in progress. Each loader adds one when it starts and removes one when it
	/// ends, and LoadAllImages holds one more for the whole batch; zero means idle.
	/// </summary>
	int imagesLoading;

	Texture2D[] images = new Texture2D[9];
	/// <summary>
	/// imageDoneLoading[i] marks slot i as finished or skipped; doneLoading waits on all of them.
	/// </summary>
	bool[] imageDoneLoading = new bool[9];

	//images are 164x114 - aspect 1.43859649123
	int ImageHeight = 114;
	int ImageWidth = 164;
	string profile = "NOPROFILE";

	int numImagesToUse = 9;

	public bool allowLevelChange = true;

	string ImageName(int number) {
		// With profile Blue and number 3 this gives persistentDataPath/Image_Blue_3.png; the small
		// capture and every reload use this name.
		return string.Format(Application.persistentDataPath + "/Image_" + profile + "_{0}.png", number);
	}
	
	string ImageNameLarge(int number) {
		// Uses the same pattern with the ImageLarge_ prefix; only LateUpdate writes it.
		return string.Format(Application.persistentDataPath + "/ImageLarge_" + profile + "_{0}.png", number);
	}
	
	void Start () {
		// The profile is read first because every file name and PlayerPrefs key below is built
		// from it.
		profile = GameObject.Find("Master").GetComponent<container>().profile;

		for (int i = 0; i < images.Length; i++)
		{
			images[i] = new Texture2D(512, 512, TextureFormat.RGB24, false);
		}

		StartCoroutine(LoadAllImages());
	}

	void Update () {
		if(imagesLoading == 0)
		{
			allowLevelChange = true;
		}
		else
		{
			allowLevelChange = false;
		}
	}
	
	void LateUpdate () {
		GameObject screenShotCamera = GameObject.Find("ImageCaptureCamera");

		if(captureImage && allowLevelChange)
		{
			UpdateBackground();

			// Scale 2 gives 328x228 pixels for the small file, and scale 3 below gives 492x342 for
			// the large one; both keep the 164:114 aspect.
			float scale = 2f;
			
			RenderTexture screenShotTexture = new RenderTexture((int)(ImageWidth * scale), (int)(ImageHeight * scale), 24);
			screenShotCamera.camera.targetTexture = screenShotTexture;
			Texture2D renderResult = new Texture2D((int)(ImageWidth * scale), (int)(ImageHeight * scale), TextureFormat.RGB24, false);
			
			screenShotCamera.camera.Render();
			
			// ReadPixels copies from the active render texture, so the camera's target is made
			// active before the read.
			RenderTexture.active = screenShotTexture;
			renderResult.ReadPixels(new Rect(0, 0, (int)(ImageWidth * scale), (int)(ImageHeight * scale)), 0, 0);
			
			// The camera target and the active texture are cleared before the render texture is
			// destroyed.
			screenShotCamera.camera.targetTexture = null;
			RenderTexture.active = null;
			Destroy(screenShotTexture);
			
			byte[] bytes = renderResult.EncodeToPNG();
			string filename = ImageName(imageCaptureNumber);
			System.IO.File.WriteAllBytes(filename, bytes);

			scale = 3f;
			
			RenderTexture screenShotTextureL = new RenderTexture((int)(ImageWidth * scale), (int)(ImageHeight * scale), 24);
			screenShotCamera.camera.targetTexture = screenShotTextureL;
			Texture2D renderResultLarge = new Texture2D((int)(ImageWidth * scale), (int)(ImageHeight * scale), TextureFormat.RGB24, false);
			
			screenShotCamera.camera.Render();
			
			RenderTexture.active = screenShotTextureL;
			renderResultLarge.ReadPixels(new Rect(0, 0, (int)(ImageWidth * scale), (int)(ImageHeight * scale)), 0, 0);
			
			screenShotCamera.camera.targetTexture = null;
			RenderTexture.active = null;
			Destroy(screenShotTextureL);
			
			byte[] bytesLarge = renderResultLarge.EncodeToPNG();
			string filenameLarge = ImageNameLarge(imageCaptureNumber);
			System.IO.File.WriteAllBytes(filenameLarge, bytesLarge);

			captureImage = false;
			// The reload counts as a pending load, which keeps level changes blocked until
			// LoadOneImage ends; the in-memory small render is passed along so the file can be
			// rewritten if the reload fails.
			imagesLoading++;
			StartCoroutine(LoadOneImage(imageCaptureNumber, renderResult, true));
		}
	}

	public void CaptureImage()
	{
		if (!captureImage) {
				
		 	//if we havent saved any images at all yet, start saving at 0
		 	if (PlayerPrefs.GetInt (profile + "HaveSavedImages") == 0)
		 	{
		 		// A fresh profile gets 14, so the +1 below reaches 15, which is past
		 		// numImagesToUse and wraps to slot 0.
		 		PlayerPrefs.SetInt(profile +"LastSavedImage", 14);
		 	}

			Debug.Log ("Capturing image");
		 	
		 	int LastImage = PlayerPrefs.GetInt (profile + "LastSavedImage");
		 	// Slots advance by one and wrap: a last slot of 8 gives 9, which is >= 9 and becomes
		 	// 0, so the oldest capture is overwritten.
		 	LastImage += 1;
		 	if (LastImage >= numImagesToUse)
		 	{
		 		LastImage = 0;
		 	}

			captureImage = true;
		 	imageCaptureNumber = LastImage;
				
		} else {
			Debug.Log ("We are already capturing an image...");
		}
	}
	
	IEnumerator LoadAllImages () {
		// This count is held for the whole batch, so allowLevelChange is false even before any
		// per-slot loader has started.
		imagesLoading++;

		numImagesLoaded = images.Length;

		int exitAt = numImagesLoaded;

		bool didExit = false;

		for (int i = 0; i < imageDoneLoading.Length; i++)
		{
			// Skipped slots count as done at once, so doneLoading does not wait for them.
			imageDoneLoading[i] = true;
			// A slot loads only if its file exists and the saved count covers it; the first slot
			// failing either test becomes exitAt. Example: a count of 4 loads slots 0 to 3, and
			// exitAt is 4.
			if(File.Exists( ImageName(i)) && PlayerPrefs.GetInt(profile + "HaveSavedImages") > i)
			{
				imageDoneLoading[i] = false;
				StartCoroutine(LoadImageForAll(i));
			}
			else
			{
				if(!didExit)
				{
					exitAt = i;
					didExit = true;
				}
			}
		}

		if(didExit)
		{
			// Only slots before the first gap are passed on; a slot past a gap may still load but
			// is left out of imgs.
			numImagesLoaded = exitAt;
		}
		else
		{
			numImagesLoaded = images.Length;
		}

		while(!doneLoading())
		{
			yield return false;
		}

		Texture2D[] imgs = new Texture2D[numImagesLoaded];
		for (int i = 0; i < numImagesLoaded; i++)
		{
			imgs[i] = images[i];
		}

		gameObject.GetComponent<ImageModule>().RecieveAllImages(imgs);
		imagesLoading--;
		//get rid of the stuff
		Resources.UnloadUnusedAssets();

		yield return true;
	}

	bool doneLoading()
	{
		// Returns true only when every flag is set, so a batch with all slots skipped counts as
		// done at once.
		bool isDone = true;
		foreach			(bool b in imageDoneLoading)
		{
			if(!b)
			{
				isDone = false;
			}
		}
		return isDone;
	}

	IEnumerator LoadImageForAll (int i) {
		imagesLoading++;
		// Start a download of the given URL
		WWW www = new WWW("file://" + ImageName(i));
		
		// Wait for download to complete
		yield return www;
		// Handle the error
		if (www.error != null) {
			Debug.Log("Got wwwError: " + www.error);
			Debug.Log("Inserting default image instead...");
			// A failed read puts the default texture in that slot and still marks it done, so the
			// batch can finish.
			images[i] = defaultImageTexture;
			imageDoneLoading[i] = true;
		}
		else {
			
			www.LoadImageIntoTexture(images[i]);
			
			// An 8x8 result is treated as a failed decode, and the slot falls back to the first
			// world's background texture.
			if(images[i].width == 8 && images[i].height == 8)
			{
				Debug.Log ("Loaded texture is invalid, replacing with default...");
				images[i] = WorldOneBGMat.mainTexture as Texture2D;
			}
			
			imageDoneLoading[i] = true;
		}
		
		imagesLoading--;
	}

	IEnumerator LoadOneImage (int ImageNumber, Texture2D img, bool reCapture) {
		// Start a download of the given URL
		WWW www = new WWW("file://" + ImageName(ImageNumber));

		// Wait for download to complete
		yield return www;
		// Handle the error
		if (www.error != null) {
			Debug.Log("Got wwwError: " + www.error);
			Debug.Log ("Recapturing Image...");
			if(reCapture)
			{
				// A failed reload rewrites the small PNG from the in-memory render and tries once
				// more with reCapture false. imagesLoading stays raised until that retry ends, and
				// a second failure only lowers it.
				recaptureImage(ImageNumber, img);
			}
			else
			{
				imagesLoading-= 1;
			}
		}
		else {
		
			// The image loads into a new texture, not the slot's existing one, so a texture passed
			// out earlier keeps its pixels.
			images[ImageNumber] = new Texture2D(512, 512, TextureFormat.RGB24, false);
			www.LoadImageIntoTexture(images[ImageNumber]);
								
			if(images[ImageNumber].width == 8 && images[ImageNumber].height == 8)
			{
				Debug.Log ("Loaded texture is invalid, replacing with default...");
				images[ImageNumber] = WorldOneBGMat.mainTexture as Texture2D;
			}
			// The saved count rises by one for each successful reload until it reaches
			// numImagesToUse. A count of 8 becomes 9, and a count of 9 stays at 9.
			if(PlayerPrefs.GetInt(profile + "HaveSavedImages") <= (numImagesToUse - 1))
			{
				int toSet = PlayerPrefs.GetInt(profile + "HaveSavedImages") + 1;
				PlayerPrefs.SetInt(profile + "HaveSavedImages", toSet);
			}
			// This slot is recorded so the next CaptureImage writes the slot after it.
			PlayerPrefs.SetInt(profile + "LastSavedImage", ImageNumber);
			imagesLoading-= 1; 
		}
		// ImageModule is sent the slot's texture whether or not the reload succeeded.
		gameObject.GetComponent<ImageModule>().RecieveOneImage(images[ImageNumber], ImageNumber);
		Resources.UnloadUnusedAssets();
		yield return true;
	}
	void recaptureImage(int ImageNumber, Texture2D img) {
		byte[] bytes = img.EncodeToPNG();
		string filename = ImageName(ImageNumber);
		Debug.Log (string.Format("Took recapture screenshot to: {0}", filename));
		System.IO.File.WriteAllBytes(filename, bytes);	
		StartCoroutine (LoadOneImage (ImageNumber, img, false));
	}

	void UpdateBackground()
	{	
		// Background choices widen with progress. Levels up to 3 use world one, and levels up to 6
		// pick world one or two evenly, since Random.Range(1, 3) returns 1 or 2. Higher levels
		// pick among all three.
		if(container.levelReached <= 3)
		{
			ImageBackground.renderer.material = WorldOneBGMat;
		}
		else if(container.levelReached <= 6)
		{
			if(Random.Range(1, 3) == 1)
			{
				ImageBackground.renderer.material = WorldOneBGMat;
			}
			else
			{
				ImageBackground.renderer.material = WorldTwoBGMat;
			}
		}
		else
		{
			int ran = Random.Range(1, 4);
			if(ran == 1)
			{
				ImageBackground.renderer.material = WorldOneBGMat;
			}
			else if(ran == 2)
			{
				ImageBackground.renderer.material = WorldTwoBGMat;
			}
			else
			{
				ImageBackground.renderer.material = WorldThreeBGMat;
			}
		}
	}
}
