/*
 * Plays a character's reaction animations and sounds in response to three request flags. The
 * static setAnimationFlag sets one flag by code (0 very happy, 1 happy, 2 sad), and accepts happy
 * and sad only while "Idle" plays. Each Update, setAnimation consumes any raised flag, stops the
 * current clip and plays a random one from the matching array with its sound; when nothing plays,
 * "Idle" resumes and canChange becomes true.
 */
using UnityEngine;

[System.Serializable]
public class QualedexAni : MonoBehaviour {
	
	public string[] vHappy = new string[] {"hArmsHigh", "hJump", "hJumpArms"};
	public string[] happy = new string[] {"hEarWiggle", "hOneArmHigh", "hEyeBlink"};
	public string[] sad = new string[] {"sHandToMouth", "sLookDown", "sFacepalm", "sBigEyesShocked"};
	public AudioClip[] vHappySounds;
	public AudioClip[] happySounds;
	public AudioClip[] sadSounds;
	public AudioClip[] happySpeak;
	public AudioClip[] sadSpeak;
	
	public bool vHappyFlag;
	public bool happyFlag;
	public bool sadFlag;
	public bool canChange;
	
	// Use this for initialization
	public void Start () {
	}
	
	// Update is called once per frame
	public void Update () {
		setAnimation();
		
		if (!animation.isPlaying) {
			animation.Play ("Idle");
			canChange = true;
		}
	}
	
	public void setAnimation() {
		int i;
		if (vHappyFlag) {
			vHappyFlag = false;
			animation.Stop ();
			i = randomNumber(vHappy.Length);
			animation.Play(vHappy[i]);
			
			// The sound shares the animation's index, so a shorter sound array or a null entry
			// simply leaves that reaction silent.
			if (vHappySounds.Length-1 >= i && vHappySounds[i] != null) {
				audio.PlayOneShot(vHappySounds[i]);
			}
			
			// Speech plays on roughly 70% of very happy reactions and starts 0.8 seconds into the
			// clip.
			if (happySpeak.Length != 0 && Random.value > 0.3f) {
				audio.clip = happySpeak[Random.Range(0, happySpeak.Length)];
				audio.Play();
				audio.time = 0.8f;
			}
		}
		
		if (happyFlag) {
			happyFlag = false;
			animation.Stop();
			i = randomNumber(happy.Length);
			animation.Play(happy[i]);
			if (happySounds.Length-1 >= i && happySounds[i] != null) {
				if (i == 0) {
					audio.clip = happySounds[i];
					// The first happy sound starts after a delay of 24000 samples, while the
					// others start at once.
					audio.Play(24000);
				} else {
					audio.clip = happySounds[i];
					audio.Play();
				}
			}
		}
		
		if (sadFlag) {
			sadFlag = false;
			animation.Stop();
			i = randomNumber(sad.Length);
			animation.Play(sad[i]);
			if (sadSounds.Length-1 >= i && sadSounds[i] != null) {
				audio.PlayOneShot(sadSounds[i]);
			}
			
			// Sad speech plays on roughly half of sad reactions.
			if (sadSpeak.Length != 0 && Random.value > 0.5f) {
				audio.clip = sadSpeak[Random.Range(0, sadSpeak.Length)];
				audio.Play();
				audio.time = 0.8f;
			}
		}
	}
	
	/// <summary>
	/// Returns an index from 0 to num-1; for num=3 the range 0.5–2.5 floors to 0, 1 or 2, with the
	/// end indices half as likely as the middle one.
	/// </summary>
	public int randomNumber(int num) {
		return Mathf.FloorToInt(Random.Range(5f, UnityScript.Lang.UnityBuiltins.parseFloat(num-1)*10f+5f)/10f);
	}
	
	public static void  setAnimationFlag(GameObject aniObj , int flag) {
		
				if (flag==0){
				    ((QualedexAni)aniObj.GetComponent(typeof(QualedexAni))).vHappyFlag=true;
				    ((QualedexAni)aniObj.GetComponent(typeof(QualedexAni))).canChange=false;
				}
				else if (flag==1){
					// Happy and sad requests are ignored unless "Idle" is playing, so they cannot
					// interrupt another reaction.
					if (aniObj.animation.IsPlaying("Idle")){
					    ((QualedexAni)aniObj.GetComponent(typeof(QualedexAni))).happyFlag=true;
					    ((QualedexAni)aniObj.GetComponent(typeof(QualedexAni))).canChange=false;
					}
				}
				else if (flag==2){
					if (aniObj.animation.IsPlaying("Idle")){
					    ((QualedexAni)aniObj.GetComponent(typeof(QualedexAni))).sadFlag=true;
					    ((QualedexAni)aniObj.GetComponent(typeof(QualedexAni))).canChange=false;
					}
				}
	}
	
}
