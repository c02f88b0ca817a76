/*
 * While anything stays in this trigger, starts the tutorial hand's entrance guidance once the
 * entrance object and the hand both exist. It then locks the tagged player body's X position and
 * disables its own collider, so it fires only once.
 */
using UnityEngine;

public class EntranceTutorialCollider : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerStay(Collider col)
	{
		if(GameObject.Find("EnterObject(Clone)") != null && GameObject.Find("ParentHandObject") != null)
		{
			// An icon x of 0 means EntranceColliderTrigger has not yet set the position.
			if(GameObject.Find("ParentHandObject").GetComponent<TutorialHandScript>().currentState == TutorialHandScript.state.ENTRANCE &&
				GameObject.Find("ParentHandObject").GetComponent<TutorialHandScript>().EntranceIconPosition.x == 0)
			{
				GameObject.Find("ParentHandObject").GetComponent<TutorialHandScript>().EntranceColliderTrigger();
				GameObject.FindWithTag("qualedex").rigidbody.constraints = RigidbodyConstraints.FreezePositionX;
				gameObject.collider.enabled = false;
			}
		}
	}
}
