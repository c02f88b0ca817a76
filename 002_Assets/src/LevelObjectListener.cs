using UnityEngine;

public class LevelObjectListener : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Only logs the coin number and changes no state.
	/// </summary>
	public void CoinCollected(int num)
	{
		Debug.Log("Coin: "+num);
	}
}
