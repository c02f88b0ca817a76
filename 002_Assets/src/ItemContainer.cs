using UnityEngine;

public class ItemContainer : MonoBehaviour {
	public GameObject priceTag; //Current Price Tag
	public int itemPriceIndex;
	public Vector3 itemScale;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Parents the tag to this item and offsets it -0.02 on z so it sits in front.
	/// </summary>
	void setPriceTag(GameObject priceTagObject){
		priceTag = priceTagObject;
		priceTag.transform.parent = this.transform;
		priceTag.transform.position = this.transform.position + new Vector3(0f, 0f, -0.02f);
	}
}
