using UnityEngine;

public class CloseButtonScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {

	}

	public void CloseButtonClicked () {
				Destroy (gameObject);
		}
}
