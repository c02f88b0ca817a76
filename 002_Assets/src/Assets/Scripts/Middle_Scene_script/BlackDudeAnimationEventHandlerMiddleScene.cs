/*
 * Receives animation events by method name and passes them on to the child sprite manager, the
 * camera's movement script and the scene's AudioManager.
 */
using UnityEngine;

public class BlackDudeAnimationEventHandlerMiddleScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	
	public void PlayCatchAnimation(){
		GetComponentInChildren<MiddleSceneSpriteManager>().ChangeState(MiddleSceneSpriteManager.state.cathing);
	}
	
	public void AnimateCamera(){
	}
	
	public void StopCameraMovement(){
		// Stops the camera's movement by disabling its MiddleSceneCameraMovement component on the
		// object tagged MainCamera.
		GameObject.FindGameObjectWithTag("MainCamera").GetComponent<MiddleSceneCameraMovement>().enabled = false;
	}
	
	public void PlayOuchSound(){
		GameObject.Find("AudioManager").GetComponent<MiddleSceneAudioManager>().PlayOuch();
	}
	
	public void PlayStarReleaseSound(){
		GameObject.Find("AudioManager").GetComponent<MiddleSceneAudioManager>().PlayStarRelease();
	}
	
	public void MakeBreak(){
		// Debug.Break pauses play mode in the editor when this event fires.
		Debug.Break();
	}
	
	public void PlayTackleSound(){
		GameObject.Find("AudioManager").GetComponent<MiddleSceneAudioManager>().PlayLand();
	}
}
