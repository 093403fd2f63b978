/*
 * Loss dialog. On enable it names the lose condition from whichever counter component exists in
 * the scene. Its buttons restart the level or return to the map, then hide the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (XPEarnedDialog))]
public class LoseDialog : MonoBehaviour {

	LevelManager levelMG;
	Text outOfText;

	void Awake () {
		levelMG = FindObjectOfType<LevelManager>();
		outOfText = transform.Find("Panel").Find("OutOfText").GetComponent<Text>();
	}

	void OnEnable () {
		if (FindObjectOfType<LoseableFishCounter>()) {
			outOfText.text = "Ran out of Fish";
		} else if (FindObjectOfType<LoseableTimer>()) {
			outOfText.text = "Ran out of Time";
		}
	}

	public void RetryLevel () {
		levelMG.RestartCurrentLevel();
		gameObject.SetActive(false);
	}

	public void BackToMap () {
		levelMG.ExitDialogToMap();
		gameObject.SetActive(false);
	}
}
