/*
 * Copies the life manager's lives count and refill countdown text into two UI Text fields whenever
 * UpdateUI is called.
 */
using UnityEngine;
using UnityEngine.UI;
using Seltevex;

public class LifeManagerUI : MonoBehaviour {

	public LifeManager lifeManager;
	public Text currentLivesText;
	public Text timeRemainingText;

	public void UpdateUI () {
		currentLivesText.text = lifeManager.CurrentLivesText ();
		timeRemainingText.text = lifeManager.TimeRemainingText ();
	}
}
