/*
 * Renders the attached camera into an off-screen 512x512 texture when the left mouse button is
 * pressed or TakeHiResShot is called. The pixels are read back, encoded as PNG and written under
 * the persistent data path with a timestamped name. That path is kept in loadPath, and LoadTexture
 * reads the same file back into tex and puts it on the object named "Cube".
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;


[RequireComponent (typeof (Camera))]

public class ScreenshotiOS : MonoBehaviour
{
	/// <summary>
	/// Set by TakeHiResShot or a click. LateUpdate consumes it and clears it.
	/// </summary>
	private bool takeHiResShot;
	private string loadPath;
	private Texture2D tex;
	
	private int resWidth   = 512;
	private int resHeight  = 512;

	void Start()
	{
		// Reused by LoadTexture as the target for the loaded image.
		tex = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
		
		Debug.Log("PATH: " + Application.dataPath);
		Debug.Log(Environment.GetFolderPath( Environment.SpecialFolder.MyDocuments));
	}
	
	void Update()
	{ 
		
	}
	
	private IEnumerator LoadTexture()
	{
		WWW www = new WWW("file://" + loadPath);
		
		while(!www.isDone)
		{
			yield return false;
		}
		
		
		Debug.Log(File.Exists(loadPath) + " for file");
		
		
		
		www.LoadImageIntoTexture(tex);

		GameObject.Find("Cube").renderer.material.mainTexture = tex;
		
		yield return true;
	}

	public static string ScreenShotName(int width, int height) 
	{
        // At 512x512 this yields "screen_512x512_<timestamp>.png" in the persistent data folder.
        return string.Format(Application.persistentDataPath+"/screen_{1}x{2}_{3}.png", 
                             Application.dataPath, 
                             width, height, 
                             System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }
	
	public void TakeHiResShot()
	{
		takeHiResShot = true;
	}
	
	void LateUpdate()
	{		
		// Using |= keeps a request from TakeHiResShot even when no click happened this frame.
		takeHiResShot |= Input.GetMouseButtonDown(0);	
		if (takeHiResShot)
		{
			RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
			camera.targetTexture = rt;
			Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
			camera.Render();
			// ReadPixels copies from the active render texture, so rt must be active here. Both
			// targetTexture and active are reset afterwards so the camera draws to the screen
			// again.
			RenderTexture.active = rt;
			screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
			camera.targetTexture = null;
			RenderTexture.active = null; 
			Destroy(rt);				
			byte[] bytes = screenShot.EncodeToPNG();
			Destroy(screenShot);
			string filename = ScreenShotName(resWidth, resHeight);
			Debug.Log(string.Format("Took screenshot to: {0}", filename));
			loadPath = filename;
			File.WriteAllBytes(filename, bytes);
			takeHiResShot = false;
		}
	}
}
