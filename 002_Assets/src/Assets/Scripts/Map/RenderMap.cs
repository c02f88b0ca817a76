/*
 * Frames a camera over the rectangle spanned by two marker objects and saves that view as a PNG.
 * Start sizes the output so its longer side is 4096 pixels, then centers the camera between the
 * markers and sets its viewport and orthographic size. LateUpdate renders to an offscreen texture
 * whenever TakeHiResShot was called or K was pressed, and writes the file under the data path.
 */
using UnityEngine;
using System.IO;

public class RenderMap : MonoBehaviour 
	{
		public GameObject LowerLeft;
		public GameObject UpperRight;
		public GameObject cam;
	
		private bool takeHiResShot  = false;
 
		private int resWidth = 2550; 
		private int resHeight = 3300;
		
		void Start()
			{
			if(LowerLeft == null)
				LowerLeft = GameObject.Find("MapLowerLeftMarker");
			if(UpperRight == null)
				UpperRight = GameObject.Find("MapUpperRightMarker");
			if(cam == null)
				cam = this.gameObject;
			
			float yDelta = UpperRight.transform.position.y - LowerLeft.transform.position.y;
			float xDelta = UpperRight.transform.position.x- LowerLeft.transform.position.x;
	
			// Example: markers 20 wide and 10 tall give 4096 by 2048; equal deltas take the else
			// branch and give 4096 by 4096.
			if(xDelta > yDelta)
				{
				resWidth = 4096;
				float percentDelta = yDelta/xDelta;
				resHeight = (int)(percentDelta * 4096);
				}
			else
				{
				resHeight = 4096;
				float percentDelta = xDelta/yDelta;
				resWidth = (int)(percentDelta * 4096);
				}
			
			
			Vector3 CameraPos = cam.transform.position;
			CameraPos.x = LowerLeft.transform.position.x + xDelta/2;
			CameraPos.y = LowerLeft.transform.position.y + yDelta/2;
			cam.transform.position = CameraPos;

			if(xDelta > yDelta)
				{
				Rect tempRect = cam.camera.rect;
				tempRect.width = xDelta/yDelta;
				cam.camera.rect = tempRect;
				}
			else
				{
				Rect tempRect = cam.camera.rect;
				tempRect.height = yDelta/xDelta;
				cam.camera.rect = tempRect;
				}
			
			// Orthographic size is half the visible height, so the markers' full vertical span
			// fills the view.
			cam.camera.orthographicSize = yDelta/2;
			}
		
		
		
		public static string ScreenShotName(int width, int height) {
		    return string.Format("{0}/screenshots/screen_{1}x{2}_{3}.png", 
		                         Application.dataPath, 
		                         width, height, 
		                         System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
			}
	 
		public void TakeHiResShot() {
		    takeHiResShot = true;
			}
	 
		void LateUpdate() {
		    // OR-ing keeps a request made through TakeHiResShot until this frame handles it.
		    takeHiResShot |= Input.GetKeyDown("k");
		    if (takeHiResShot) {
		        RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
		        cam.camera.targetTexture = rt;
		        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
		        cam.camera.Render();
		        // ReadPixels copies from the active render texture, so rt must be active after
		        // rendering.
		        RenderTexture.active = rt;
		        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
		        cam.camera.targetTexture = null;
		        RenderTexture.active = null; 
		        Destroy(rt);
		        byte[] bytes = screenShot.EncodeToPNG();
		        Destroy(screenShot);
		        string filename = ScreenShotName(resWidth, resHeight);
		        // Creates the screenshots folder if it is absent, so the write does not fail.
		        Directory.CreateDirectory(Path.GetDirectoryName(filename));
		        System.IO.File.WriteAllBytes(filename, bytes);
		        Debug.Log(string.Format("Took screenshot to: {0}", filename));
		        takeHiResShot = false;
		    }
		}
	}
