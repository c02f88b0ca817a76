/*
 * Unlocks three map tiers through an Android purchase plugin and a stored level count under the
 * PlayerPrefs key "IAP:LevelsUnlocked". That count only ever takes the values 3, 6 or 9. Start
 * loads the plugin, destroys the locks the stored count already covers, and tells MapMaster how
 * many levels are open. A click on the lock of the next tier starts a purchase.
 * AndroidProductRecieved and SetAString then check ownership of each product, open its lock and
 * raise the stored count. Failure and cancel results are picked up in Update and shown as a
 * spawned message object, which blocks new purchases until it is closed.
 */
using UnityEngine;
/// <summary>
/// Qualedex IAP manager.
/// Deals with checking what Packages the player have bought as well as requesting the buying of packages. 
/// </summary>


public class QualedexIAPManager : MonoBehaviour 
	{
	private string[] productIDs = new string[]{"QualedexApp1IAPWorldOne","QualedexApp1IAPWorldTwo","QualedexApp1IAPWorldThree"};
	/// <summary>
	/// Filled in Start from AndroidPurchases.PurchasableItems; entries 0, 1 and 2 are read as the
	/// products for LockOne, LockTwo and LockThree, so the plugin list needs at least three items
	/// in that order.
	/// </summary>
	private string[] androidProductIDs;
	
	public GameObject LockOne, LockTwo, LockThree;
	private bool canMakePayments;
	public bool buttonPressed;
	

	
	
	public AudioClip ChainRattle, LockOpen, CashRegister, ChainLocked;
	public AudioClip AcceptSound, DeclineSound;
	
		
	public GameObject ErrorDynamic;
	public GameObject ErrorStatic;
	public GameObject ErrorNoConnection;
	public GameObject GoToStore;
	public GameObject WaitingForAppStore;
	private GameObject IAPMessage;
	
	private int productToBuy;
	
	public GameObject IAPMessageText;
	
	/// <summary>
	/// GetInt returns 0 when the key is absent, so a fresh install has every lock closed.
	/// </summary>
	private string playerPrefsValue = "IAP:LevelsUnlocked";
	
	void Start ()
		{
		
		// MapMaster is first told 0 open levels; the checks below raise it. This needs an object
		// named MapMaster in the scene.
		GameObject.Find("MapMaster").SendMessage("IAPSetLevelsOpen",0,SendMessageOptions.DontRequireReceiver);
		AndroidPurchases.Load();
		androidProductIDs = AndroidPurchases.PurchasableItems;
		
		AndroidPurchases.RestoreTransactions();
		
		// The checks are cumulative. A stored 9 passes all three, destroys every lock and sends 3,
		// 6, then 9, so MapMaster ends at 9.
		if(PlayerPrefs.GetInt(playerPrefsValue) >= 3)
			{
			if(LockOne != null)
				Destroy(LockOne);
			updateMapcontrol(3);
			}
			
		if(PlayerPrefs.GetInt(playerPrefsValue) >= 6)
			{
			if(LockTwo != null)
			Destroy(LockTwo);
			updateMapcontrol(6);
			}
			
		if(PlayerPrefs.GetInt(playerPrefsValue) >= 9)
			{
			if(LockThree!=null)
			Destroy(LockThree);
			updateMapcontrol(9);
			}
		
		}
	
	
	void OnDestroy()
		{
		// Stops the billing started by Load in Start; only a new Start of this component loads it
		// again.
		AndroidPurchases.StopInAppBilling();
		Debug.Log("DESTROYED !!!");
		}
	/// <summary>
	/// Seconds since the last periodic restore request; advanced only while fewer than nine levels
	/// are open.
	/// </summary>
	private float loadPurchaseTimer = 0;
	void Update ()
	{
		// The failure and cancel handlers run from here, on the next Update after the flag is set,
		// and show the message and sound.
		if(failDetect)
			{
			failDetect = false;
			failEv(fails);
			}
		
		if(cancelDetect)
			{
			cancelDetect = false;
			cancleEv(canc);
			}
		
		// Clicks are ignored while container.menuOpen is set, which MapButton sets while its map
		// is open. Every accepted click also requests a restore.
		if(Input.GetMouseButtonDown(0) && !container.menuOpen)
			{
			AndroidPurchases.RestoreTransactions();
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast(ray,out hit))
				{
				
				// Each lock can be bought only as the next tier. For example, a stored 3 allows
				// LockTwo (3 ≤ value < 6) but not LockOne or LockThree. No message may be on
				// screen.
				if(hit.collider.gameObject == LockOne && PlayerPrefs.GetInt(playerPrefsValue) < 3 && IAPMessage == null)
					{
					startBuyProduct(0);
					}
				
				if(hit.collider.gameObject == LockTwo && 
					PlayerPrefs.GetInt(playerPrefsValue) < 6 && 
					PlayerPrefs.GetInt(playerPrefsValue) >= 3 && 
					IAPMessage == null)
					{
					startBuyProduct(1);
					}
					
				if(hit.collider.gameObject == LockThree && 
					PlayerPrefs.GetInt(playerPrefsValue) < 9 && 
					PlayerPrefs.GetInt(playerPrefsValue) >= 6 && 
					IAPMessage == null)
					{
					startBuyProduct(2);
					}
					
				// Close and Accept both remove the message and clear its text; they differ only in
				// sound. Destroy takes effect at the end of the frame, so the Accept lookup after
				// a Close hit still finds the object.
				if(IAPMessage != null)
					{
					Debug.Log("not null " + IAPMessage.transform.FindChild("Close"));
					if(IAPMessage.transform.FindChild("Close") != null && hit.collider.gameObject == IAPMessage.transform.FindChild("Close").gameObject)
						{
						Destroy(IAPMessage);
						IAPMessageText.GetComponent<SysFontText>().Text = "";
						audio.PlayOneShot(DeclineSound,.5f);
						}
					if(IAPMessage.transform.FindChild("Accept") != null && hit.collider.gameObject == IAPMessage.transform.FindChild("Accept").gameObject)
						{
						audio.PlayOneShot(AcceptSound,.5f);
						Destroy(IAPMessage);
						IAPMessageText.GetComponent<SysFontText>().Text = "";
						}
					
					
					}
				}
				
			}
		
			// Restores every 5 s until all nine levels are open. Subtracting 5 instead of
			// resetting keeps the overshoot, so 5.02 s leaves 0.02 s.
			if(PlayerPrefs.GetInt(playerPrefsValue) < 9)
				{
				loadPurchaseTimer += Time.deltaTime;
				if(loadPurchaseTimer >= 5){
					loadPurchaseTimer -= 5;
					AndroidPurchases.RestoreTransactions();
					}
				
				}
		
		}
	/// <summary>
	/// Requires a ChainCreator on the lock. The collider is turned off at once because OpenLock's
	/// Destroy is applied only at the end of the frame.
	/// </summary>
	void removeLock(GameObject _lock)
			{
				
			if(_lock != null)
				{
				_lock.GetComponent<ChainCreator>().OpenLock();
				
				audio.PlayOneShot(LockOpen);	
				_lock.collider.enabled = false;
				}
			else
				Debug.Log("WARNING: lock objects on QualedexIAPManager is null");
			}
			
	/// <summary>
	/// Passes the open-level count to MapMaster's IAPSetLevelsOpen; if nothing there receives it,
	/// the message is dropped.
	/// </summary>
	void updateMapcontrol(int val)
		{
		if(GameObject.Find("MapMaster") == null )
			{
			Debug.Log("Mapmaster is null");
			}
		GameObject.Find("MapMaster").SendMessage("IAPSetLevelsOpen",val,SendMessageOptions.DontRequireReceiver);
		}
	void OnGUI()
		{
		
		}
		
	void displayMessage(GameObject error)
		{
		// Spawns the message one unit along world z from the camera. Storing it in IAPMessage is
		// what makes Update refuse new purchases.
		IAPMessage = Instantiate(error,Camera.main.transform.position + new Vector3(0,0,1),Quaternion.identity) as GameObject;
		}
		
	void displayMessage(GameObject error, string message)
		{
		IAPMessage = Instantiate(error,Camera.main.transform.position + new Vector3(0,0,1),Quaternion.identity) as GameObject;		
		Debug.Log(message);	
		IAPMessageText.GetComponent<SysFontText>().Text = message;	
		}
		
		
	/// <summary>
	/// The index picks the plugin product; no lock or stored value changes here, only when
	/// ownership is later reported.
	/// </summary>
	void startBuyProduct(int productNumber)
		{
		Debug.Log("Started Buy Product: " + productNumber);
		
		productToBuy = productNumber;
		audio.PlayOneShot(AcceptSound,.5f);
		IAPMessageText.GetComponent<SysFontText>().Text = "";
		
			
		AndroidPurchases.PurchaseItem(androidProductIDs[productToBuy]);
		}
	
	
	private string fails = "";
	private string canc = "";
	private bool failDetect = false;
	private bool cancelDetect = false;
	private string errorString = "";
	
	
	/// <summary>
	/// Replaces any message on screen with ErrorDynamic showing the plugin's error text.
	/// </summary>
	void failEv(string error)
		{
		if(IAPMessage != null)
			Destroy(IAPMessage);
		Debug.Log("Buy Failed... " + error);
		audio.PlayOneShot(ChainLocked);
		displayMessage(ErrorDynamic,error);
		}
		
	void cancleEv(string error)
		{
		if(IAPMessage != null)
			Destroy(IAPMessage);
		Debug.Log("Buy Canceled... " + error);
		if(ChainLocked != null)
		audio.PlayOneShot(ChainLocked);
		// A fixed suffix is added to the error text for cancellations.
		displayMessage(ErrorDynamic,error + " - Købet blev annulleret");	
		}
	
	/// <summary>
	/// Each product is checked on its own, and the stored count is only raised, never lowered.
	/// Owning only the second product with a stored 0 sets 6 and removes LockTwo. LockOne stays in
	/// the scene, but Update no longer offers it because the count is not below 3.
	/// </summary>
	public void AndroidProductRecieved(string productInfo)
		{
		errorString = productInfo;
		if(AndroidPurchases.HasPurchased(androidProductIDs[0]))
			{
			removeLock(LockOne);
			if(PlayerPrefs.GetInt(playerPrefsValue) < 3)
				{
				PlayerPrefs.SetInt(playerPrefsValue,3);
				updateMapcontrol(3);
				}
			}
		if(AndroidPurchases.HasPurchased(androidProductIDs[1]))
			{
			removeLock(LockTwo);
			if(PlayerPrefs.GetInt(playerPrefsValue) < 6)
				{
				PlayerPrefs.SetInt(playerPrefsValue,6);
				updateMapcontrol(6);
				}
			}
		if(AndroidPurchases.HasPurchased(androidProductIDs[2]))
			{
			removeLock(LockThree);
			if(PlayerPrefs.GetInt(playerPrefsValue) < 9)
				{
				PlayerPrefs.SetInt(playerPrefsValue,9);
				updateMapcontrol(9);
				}
			}
		
		}
		
	public void SetAString(string productInfo)
		{
		// Appends to errorString rather than replacing it; the ownership checks are the same as in
		// AndroidProductRecieved.
		errorString += productInfo;
		if(AndroidPurchases.HasPurchased(androidProductIDs[0]))
			{
			removeLock(LockOne);
			if(PlayerPrefs.GetInt(playerPrefsValue) < 3)
				{
				PlayerPrefs.SetInt(playerPrefsValue,3);
				updateMapcontrol(3);
				}
			}
		if(AndroidPurchases.HasPurchased(androidProductIDs[1]))
			{
			removeLock(LockTwo);
			if(PlayerPrefs.GetInt(playerPrefsValue) < 6)
				{
				PlayerPrefs.SetInt(playerPrefsValue,6);
				updateMapcontrol(6);
				}
			}
		if(AndroidPurchases.HasPurchased(androidProductIDs[2]))
			{
			removeLock(LockThree);
			if(PlayerPrefs.GetInt(playerPrefsValue) < 9)
				{
				PlayerPrefs.SetInt(playerPrefsValue,9);
				updateMapcontrol(9);
				}
			}
		
		}
		
	void OnApplicationFocus () 
		{
		// Unity calls this when the application gains or loses focus, so ownership is re-requested
		// whenever the player returns.
		AndroidPurchases.RestoreTransactions();
		}
	}//end of class
