using UnityEngine;

public class AudioManager : MonoBehaviour {

public AudioClip[] SceneAudio;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void PlayClip(int id) {
		audio.PlayOneShot(SceneAudio[id], 0.6f);
	}
	public void PlayClip(int id, bool allowOnlyOnce) {


	}
	
	public void PlayRandomClip(int[] clips) {
		
	}
	/// <summary>
	/// Int Random.Range excludes its max, hence toC+1: 2 and 4 pick among clips 2, 3 and 4.
	/// </summary>
	public void PlayRandomClip(int fromC, int toC) {
		audio.PlayOneShot(SceneAudio[UnityEngine.Random.Range(fromC, toC+1)], 0.6f);
	}
}
