/*
 * Steps through an array of slide textures shown on one page object. nextItem and previousItem
 * move pageIndex by one, then setButtonStatus shows or hides the previous and next buttons for the
 * new position and puts that slide's texture on the page.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class Infopages : MonoBehaviour {
	public Texture2D[] pageSlides;
	public GameObject currentPage;
	public GameObject prevButton;
	public GameObject nextButton;
	public GameObject backButton;
	public int pageIndex;
	public bool activated;
	
	public virtual void nextItem()
	{
		++ pageIndex;
		setButtonStatus();
	}
	
	public virtual void previousItem()
	{
		-- pageIndex;
		setButtonStatus();
	}
	
	public virtual void setButtonStatus()
	{
		// With one slide, index 0 is also the last page, so both buttons hide. With three slides,
		// index 2 hides only next.
		if (pageIndex == 0) {
			prevButton.SetActiveRecursively(false);
			nextButton.SetActiveRecursively(pageSlides.Length > 1);
		}
		else 
		{
			if (pageIndex == pageSlides.Length - 1) {
				prevButton.SetActiveRecursively(true);
				nextButton.SetActiveRecursively(false);
			}
			else 
			{
				prevButton.SetActiveRecursively(true);
				nextButton.SetActiveRecursively(true);
			}
		}
		currentPage.renderer.material.mainTexture = pageSlides[pageIndex];
	}
	
	public virtual void disableButtons()
	{
		prevButton.SetActiveRecursively(false);
		nextButton.SetActiveRecursively(false);
		backButton.SetActiveRecursively(false);
	}
	
	public virtual void setActive()
	{
		activated = !activated;
	}
}
