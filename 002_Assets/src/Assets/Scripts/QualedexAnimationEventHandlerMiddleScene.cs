/*
 * Public methods switch the child MiddleSceneSpriteManager to its catching state or play jump and
 * land sounds through the MiddleSceneAudioManager on the object named AudioManager.
 */
using UnityEngine;

public class QualedexAnimationEventHandlerMiddleScene : MonoBehaviour {

	void Start () {
	
	}

	void Update () {
        // The P key also triggers the jump sound directly.
        if (Input.GetKeyDown("p"))
            PlayJumpSound();
	}

    public void PlayCatchAnimation()
    {
        Debug.Log("Changing to catching");
        GetComponentInChildren<MiddleSceneSpriteManager>().ChangeState(MiddleSceneSpriteManager.state.cathing);
    }

    public void PlayJumpSound()
    {
        GameObject.Find("AudioManager").GetComponent<MiddleSceneAudioManager>().PlayJump();
    }

    public void PlayLandSound()
    {
        GameObject.Find("AudioManager").GetComponent<MiddleSceneAudioManager>().PlayLand();
    }
}
