using UnityEngine;

public class BlackDudeCatchCollision : MonoBehaviour {
	
	public GameObject Qualedex;
	public GameObject BlackDude;
	
	public float RunActivateDistance = 7;
	public float CatchActivateDistance = 1;
	
	private bool RunActivated = false;
	private bool CatchActivated = false;
	
	public bool run = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(run){
			float distance = Mathf.Abs(Qualedex.transform.position.x-BlackDude.transform.position.x);
			if(!RunActivated && distance < RunActivateDistance){//we assume qualedex is on the left-hand side of the blackdude
				RunActivated = true;
				transform.parent.parent.GetComponent<BlackDudeMovementMiddleScene>().StartFleeing();
			}
			else if(RunActivated && distance >= RunActivateDistance*1.1f
				&& transform.parent.GetComponent<MiddleSceneSpriteManager>().currentState != MiddleSceneSpriteManager.state.throwobject){
				RunActivated = false;
				transform.parent.parent.GetComponent<BlackDudeMovementMiddleScene>().StopFleeing();
			}
			else if(distance < 2){//qualedex is visible and is running away
				transform.parent.parent.GetComponent<BlackDudeMovementMiddleScene>().Sprint();
			}
			
			if(!CatchActivated && distance < CatchActivateDistance){
				CatchActivated = true;
				transform.parent.parent.GetComponent<BlackDudeMovementMiddleScene>().Catch();
				
				
				Qualedex.transform.parent.SendMessage("RemoteDisable", SendMessageOptions.DontRequireReceiver);
				Qualedex.transform.parent.GetComponent<SimplePlayerMovement>().enabled = true;//re-enable just in case.
				Qualedex.transform.parent.rigidbody.useGravity = false;
				Qualedex.transform.parent.rigidbody.isKinematic = true;//Avoid freaking out if qualedex happens to touch anything
				Qualedex.transform.parent.collider.enabled = false;
				enabled = false;//We don't need this scrip anymore
				
			}
		}
	}
			

}
