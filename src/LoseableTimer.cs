/*
 * Counts a level's time limit down each frame once the level has started, shows it as mm:ss in a
 * UI Text, fades in a warning overlay during the last eleven seconds and reports failure to the
 * LevelManager when time runs out. OnEnable finds the text and overlay under the LoseableUI object
 * and hides its other children. If no LevelManager exists, the countdown starts at once; otherwise
 * Update counts nothing until LevelStarted is called. LevelCompleted freezes the countdown and
 * clears the overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoseableTimer : MonoBehaviour {
	public float levelOutOfTimeIn;

	GameObject timerTextGO;
	Text timerText;
	public bool levelStarted;
    bool levelComplete;
	LevelManager levelMG;
	GameObject loseableUI;
	private GameObject timeLowOverlay;
	private Image overlayImage;

	void OnEnable () {
		// Find prefab root
		loseableUI = GameObject.Find ("LoseableUI");
        if (loseableUI)
        {
            foreach (Transform child in loseableUI.transform)
            {
                if (child.name == "TimerText")
                {
                    timerTextGO = child.gameObject;
                }
                if (child.name == "TimeLowOverlay")
                {
                    timeLowOverlay = child.gameObject;
                    overlayImage = timeLowOverlay.GetComponent<Image>();
                }
            }
        }


        if (timerTextGO)
        {
            timerText = timerTextGO.GetComponent<Text>();
        }


        // Find levelMG
        levelMG = FindObjectOfType<LevelManager> ();
        // With no LevelManager, nothing would call LevelStarted, so the countdown begins on its
        // own and running out is reported nowhere.
        if (!levelMG) {
			levelStarted = true;
		}

		// Hide redundnat LoseableUI stuff
		HideRedundantUI ();

		UpdateTimeDisplay ();

		if (timeLowOverlay) {
			// HideRedundantUI has just deactivated the overlay along with the other children, so
			// it is re-enabled here, fully transparent until UpdateOverlayTransparency raises its
			// alpha.
			overlayImage.color = new Color (1,1,1,0);
			timeLowOverlay.SetActive (true);
		}

    }

	void Update () {
		if (!levelStarted || levelComplete) {
			return;
		}
		levelOutOfTimeIn -= Time.deltaTime;

		UpdateTimeDisplay ();
		UpdateOverlayTransparency ();

        // Check timer to end level
        if (levelOutOfTimeIn < 0)
        {
			levelOutOfTimeIn = 0;
			levelComplete = true;
            if (levelMG)
            {
                levelMG.CurrentLevelFailed();
            }

        }
    }

	void UpdateTimeDisplay(){
		// Update time display      
		System.TimeSpan t = System.TimeSpan.FromSeconds(levelOutOfTimeIn);
		string timeString = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);

        if (timerText)
        {
            timerText.text = timeString;
        }
    }

	void UpdateOverlayTransparency(){
		if (levelOutOfTimeIn < 11 && overlayImage) {
			// Alpha rises as time drains: with 10 s left it is about 0.23, and at 0 s it is
			// exactly 1.
			float alpha = 1 - (levelOutOfTimeIn * (0.076923f));
			overlayImage.color = new Color (1, 1, 1, alpha);
		}
    }

	public void LevelCompleted(){
		if (overlayImage) overlayImage.color = new Color (1,1,1,0);
        levelComplete = true;
	}

    public void LevelStarted()
    {
        levelStarted = true;
    }

	void HideRedundantUI(){
		if (loseableUI) {
			foreach (Transform child in loseableUI.transform) {
				child.gameObject.SetActive (false);
			}
		}
        if (timerTextGO)
        {
            timerTextGO.SetActive(true);
        }
	}
}
