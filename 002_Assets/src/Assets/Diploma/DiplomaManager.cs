/*
 * Shows a diploma that sets the shared menu flag and plays its sound when it appears. A click that
 * hits the close button plays the tween-out animation, clears the flag and destroys the diploma
 * two seconds later.
 */
using UnityEngine;

public class DiplomaManager : MonoBehaviour {
	
	public GameObject CloseButton;
	public AudioClip DiplomaSound;
	
	// Use this for initialization
	void Start () {
		container.menuOpen = true;
		audio.PlayOneShot(DiplomaSound);
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if(Physics.Raycast(ray, out hit))
			{
				if(hit.collider.gameObject == CloseButton)
				{
					animation.Play("DiplomaTweenOut");
					container.menuOpen = false;
					
					Destroy(gameObject, 2);
				}
			}
		}
	}
	
	public void StopAnimation()
	{
		animation.Stop();
	}
}
