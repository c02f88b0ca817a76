/*
 * Loads the Android purchase list on start and stops billing when the object is destroyed. Each
 * GUI pass draws one 200x100 button per purchasable item, stacked 100 pixels apart and labelled
 * with the item name and its purchased flag.
 */
using UnityEngine;

public class AndroidIAP : MonoBehaviour {

	// Use this for initialization
	void Start () {
		AndroidPurchases.Load();
	}
	
	void OnDestroy()
	{
		AndroidPurchases.StopInAppBilling();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI()
	{
		for(var i = 0; i < AndroidPurchases.PurchasableItems.Length; i++)
		{
			var itemName = AndroidPurchases.PurchasableItems[i];
			var purchased = AndroidPurchases.HasPurchased(itemName); 
			
			if(GUI.Button(new Rect(10, 10 + (i*100),200,100), itemName + " - " + purchased))
			{
				// Pressing the button of an item already bought does nothing.
				if (!purchased)
				{
					AndroidPurchases.PurchaseItem(itemName);
				}
			}
		}
	}
}
