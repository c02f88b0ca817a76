using UnityEngine;

public class HelperHandAnimationEvents : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Mouse()
	{
		transform.parent.GetComponent<HelperAnimationEvents>().MouseButton = 1;
	}
	
	public void MouseDown()
	{
	}
	
	public void MouseUp()
	{
		transform.parent.GetComponent<HelperAnimationEvents>().MouseButton = 0;
		transform.parent.GetComponent<HelperAnimationEvents>().MouseButtonUp = 1;
	}
}
