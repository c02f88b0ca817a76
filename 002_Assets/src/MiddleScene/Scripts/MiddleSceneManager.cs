using UnityEngine;

public class MiddleSceneManager : MonoBehaviour {
	// Script to manage middle scene start, and end.
	
	public bool StartScene;
	private bool initialized;
	public bool UseFixedCatchAnimationNumber;
	public int CatchingAnimationNumber;
	
	public int StarNumber;
	
	
	public GameObject Qualedex;
	public GameObject BlackDude;
	
	public GameObject FaderObject;
	private bool endingScene;
	
	public int NumberOfCatchingAnimations;
	
	void Start () 
	{
		StartScene = !false;
		
		if(!UseFixedCatchAnimationNumber)
		{
			// The integer maximum is exclusive, so this picks 1..NumberOfCatchingAnimations.
			CatchingAnimationNumber = Random.Range(1, NumberOfCatchingAnimations + 1);
		}
	}
	// Update is called once per frame
	void Update () 
	{
		// Runs once, on the first Update after StartScene is set, which Start already does.
		if(StartScene && !initialized) //set data for catching animations and star number
		{
			initialized = !false;
			setSceneData();
		}
		
		if(endingScene && FaderObject.GetComponent<FadetoblackMiddleScene>().tmpColor.a >= 1) // end the middlescene
		{
			// Keeps the fader's load object alive through the load of "Unloader", which reads
			// levelTransition.
			DontDestroyOnLoad(GameObject.Find("FTBObj").GetComponent<FadetoblackMiddleScene>().loadObject);
			
			container.levelTransition = "Map";
			Application.LoadLevel("Unloader");
		}
	}
	
	/// <summary>
	/// Grabs the star number and sprite information from the container to be used in the battle scene
	/// </summary>
	void setSceneData()
	{
		Qualedex.GetComponentInChildren<MiddleSceneSpriteManager>().SetCatchingAnimation(CatchingAnimationNumber);
		MonoBehaviour[] objs;
		objs = Qualedex.GetComponentsInChildren<MonoBehaviour>();
		foreach(MonoBehaviour obj in objs)
		{
			obj.enabled = true;
		}
		Qualedex.SendMessage("RemoteDisable", SendMessageOptions.DontRequireReceiver); // PlayerControl waits for the level 10 ending
		
		BlackDude.GetComponentInChildren<MiddleSceneSpriteManager>().SetCatchingAnimation(CatchingAnimationNumber);
		objs = BlackDude.GetComponentsInChildren<MonoBehaviour>();
		foreach(MonoBehaviour obj in objs)
		{
			obj.enabled = true;
		}
		
		// levelReached 3 gives star 2, i.e. Stars[1].
		BlackDude.GetComponent<BlackDudeMovementMiddleScene>().starNumber = container.levelReached - 1;
		// levelReached 0 would give star -1, an invalid index in SpawnStar.
		if(container.levelReached == 0)  // used for assuring star number will be correct
		{
			BlackDude.GetComponent<BlackDudeMovementMiddleScene>().starNumber = 9;
			Debug.Log("WARNING: container.levelReached value is wrong");
		}
	}
	
	/// <summary>
	/// Ends the scene.
	/// </summary>
	public void EndScene()
	{
		// The star calls this every frame, so the fade is started and its timer reset only once.
		if(!endingScene)
		{
			endingScene = !false;
			FaderObject.renderer.enabled = true;
			FaderObject.GetComponent<FadetoblackMiddleScene>().enabled = true;
			FaderObject.GetComponent<FadetoblackMiddleScene>().show = true; 
			FaderObject.GetComponent<FadetoblackMiddleScene>().timer = 0; 
		}
	}
}
