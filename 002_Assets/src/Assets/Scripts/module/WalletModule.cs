/*
 * Shows a coin count as up to three digit prefabs and scales a progress bar against 300 coins.
 * recalculateCoins, called by message, destroys the previous digits before building new ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class WalletModule : MonoBehaviour {

	public GameObject[] numberFabs;
	public Transform[] numberPositions;
	
	private List<GameObject> currentNumber;
	
	private GameObject progressBar;
	private float progressBarPosition;
	private float progressBarScale;
	
	/// <summary>
	/// Caches the bar's original x position and scale, so every update scales from these rather
	/// than from the last result.
	/// </summary>
	void Awake () {
		currentNumber = new List<GameObject>();
		progressBar = GameObject.Find("ProgressBar");
		progressBarPosition = progressBar.transform.position.x;
		progressBarScale = progressBar.transform.localScale.x;
	}
	
	void recalculateCoins(int coins) {
		int totalCoins = coins;
		int curNumber = 0;
		foreach(GameObject number in currentNumber) {
			if (number != null) {
				Destroy(number);
			}
		}
		currentNumber.Clear();
		
		// Digits come from repeated subtraction, so 237 gives 2, 3 and 7. The hundreds digit is
		// drawn only when nonzero, and the tens digit when nonzero or after a hundreds digit, so
		// 105 shows 1, 0, 5. The units digit is drawn every time, so 0 coins shows a single 0.
		while(totalCoins >= 100) {
			totalCoins -= 100;
			curNumber++;
		}
		if (curNumber > 0) {
			GameObject newNum = Instantiate(numberFabs[curNumber], numberPositions[0].position, Quaternion.identity) as GameObject;
			newNum.transform.parent = transform;
			currentNumber.Add(newNum);
			curNumber = 0;
		}
		while(totalCoins >= 10) {
			totalCoins -= 10;
			curNumber++;
		} 
		
		if (curNumber > 0 || currentNumber.Count > 0) {
			GameObject newNum = Instantiate(numberFabs[curNumber], numberPositions[1].position, Quaternion.identity) as GameObject;
			newNum.transform.parent = transform;
			currentNumber.Add(newNum);
			curNumber = 0;
		}
		while(totalCoins > 0) {
			totalCoins--;
			curNumber++;
		}
		if (curNumber >= 0 || currentNumber.Count > 0) {
			GameObject newNum = Instantiate(numberFabs[curNumber], numberPositions[2].position, Quaternion.identity) as GameObject;
			newNum.transform.parent = transform;
			currentNumber.Add(newNum);
			curNumber = 0;
		}
		setProgressBar(coins);
	}
	
	void setProgressBar(int coins) {
		// At 150 coins the bar is half its original width. Its centre moves so that the left end
		// stays put, assuming the width tracks the x scale.
		float percentage = (float)coins/300;
		progressBar.transform.localScale = new Vector3(progressBarScale * percentage, progressBar.transform.localScale.y, 1);
		progressBar.transform.position = new Vector3(
		progressBarPosition - progressBarScale *0.5f + progressBar.transform.localScale.x * 0.5f,
		progressBar.transform.position.y,
		progressBar.transform.position.z);
	}
	
	
}
