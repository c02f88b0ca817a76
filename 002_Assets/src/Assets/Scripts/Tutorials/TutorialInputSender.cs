/*
 * Relays input to this object and its children by broadcasting updateInput and blockInput
 * messages. BlockInput and SendData forward their argument right away. While SendInput is on,
 * Update also builds a packet every frame from the public mouse fields and this object's own
 * screen position.
 */
using UnityEngine;

public class TutorialInputSender : MonoBehaviour {
	
	public bool BlockInputOld;
	public bool SendInput;
	
	public int MouseButton;
	public int MouseButtonDown;
	public int MouseButtonUp;
	public float MousePositionX;
	public float MousePositionY;
	
	/// <summary>
	/// Reused for each packet, in the order button, down, up, screen x, screen y.
	/// </summary>
	float[] data = new float[5];
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		if(SendInput)
		{
			data[0] = MouseButton;
			data[1] = MouseButtonDown;
			data[2] = MouseButtonUp;
			data[3] = Camera.main.WorldToScreenPoint(transform.position).x;
			data[4] = Camera.main.WorldToScreenPoint(transform.position).y;
			
			Debug.Break();
			Debug.Log(data[3] + "   " + data[4]);
			BroadcastMessage("updateInput", data);
		}
		
		// Blocks input once, then clears itself.
		if(BlockInputOld)
		{
			BroadcastMessage("blockInput", true);
			BlockInputOld = false;
		}
	}
	
	public void BlockInput(bool condition)
	{
		BroadcastMessage("blockInput",condition);
	}
	
	public void SendData(float[] dataInput)
	{
		BroadcastMessage("updateInput",dataInput);
	}
}
