using UnityEngine;

public class Tutorialpages : MonoBehaviour
{
	public GameObject slideContainer;   // Der Container mit den Bildern
	public GameObject slideObj;         // Das Objekt, welches den Slide darstellt
	public int currentSlide;            // Der aktuell dargestellte Slide
	
	/* References */
	public GameObject prevButton;       // Knopf um einen Slide zurueck zu gehen
	public GameObject nextButton;       // Knopf um einen Slide weiter zu gehen
	public GameObject backButton;       // Knopf um die Tutorialseite wieder zu schliessen
	
	public bool activated;              // Aktiviert / Deaktiviert die Anzeige der Tutorialpage
	
	public void nextItem()
	{
		currentSlide++;
		slideObj.renderer.material.mainTexture = slideContainer.GetComponent<Tutorialslides>().slideTextures[currentSlide];
		setButtonStatus();
	}
	
	public void previousItem()
	{
		currentSlide--;
		slideObj.renderer.material.mainTexture = slideContainer.GetComponent<Tutorialslides>().slideTextures[currentSlide];
		setButtonStatus();
	}
	
	public void setButtonStatus()
	{
		if(currentSlide==0)  
		{
			if(currentSlide!=slideContainer.GetComponent<Tutorialslides>().slideTextures.Length-1)
				nextButton.SetActiveRecursively(true);
			else
				nextButton.SetActiveRecursively(false);
				
			prevButton.SetActiveRecursively(false);
			
		}
		else if(currentSlide==slideContainer.GetComponent<Tutorialslides>().slideTextures.Length-1)
		{
			if(currentSlide!=0) prevButton.SetActiveRecursively(true);
			nextButton.SetActiveRecursively(false);		
		}
		else
		{
			prevButton.SetActiveRecursively(true);
			nextButton.SetActiveRecursively(true);
		}
	}
	
	public void setSlideObject(GameObject slides)
	{
		slideContainer = slides;
		slideContainer.transform.parent = transform;
		slideContainer.transform.localPosition = new Vector3(-0.01f,0,-0.02f);
		currentSlide = 0;
		slideObj.renderer.material.mainTexture = slideContainer.GetComponent<Tutorialslides>().slideTextures[currentSlide];
		setButtonStatus();	
	}
	
	
	/* Blendet alle Knoepfe der Tutorialpage aus */
	public void disableButtons()
	{
		prevButton.SetActiveRecursively(false);
		nextButton.SetActiveRecursively(false);
		backButton.SetActiveRecursively(false);				
	}
	
	public void setActive()
	{
		activated = !activated;	
	}
}
