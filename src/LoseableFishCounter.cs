/*
 * Counts a level's remaining shots and triggers a loss. Initialize finds the LoseableUI bars and
 * sets starting amounts. The Spent methods decrement counts and redraw the bars.
 * CheckForLoseCondition fails the level through LevelManager once both counts reach zero, unless
 * LevelCompleted was called. Initialize must precede Start so UpdateDisplay has its UI references.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoseableFishCounter : MonoBehaviour {
	/// <summary>
	/// The Amount fields hold starting totals fixed at Initialize; the Count fields hold what
	/// remains.
	/// </summary>
	private int colorMatchFishAmount;
	private int specialFishAmount;

	private int colorMatchFishBonusCount;
	private int colorMatchFishTotalAmount;

	[System.NonSerialized]
	public int colorMatchFishBaseCount;
	[System.NonSerialized]
	public int colorMatchFishTotalCount;
	[System.NonSerialized]
	public int specialFishCount;

	private Text colorMatchText;
	private Text specialText;

	private Transform colorMatchBar;
	private Transform specialBar;

	private bool levelCompeted;

	GlobalReferenceManager r;

    public void Initialize(int fishCount, int specialCount) {
        Transform loseableUITF = GameObject.Find("LoseableUI").transform;

        Transform colorMatchUITF = loseableUITF.Find("PercentBarMatchableFish");
        colorMatchUITF.gameObject.SetActive(true);
        colorMatchText = colorMatchUITF.Find("Label").GetComponent<Text>();
        colorMatchBar = colorMatchUITF.Find("Bar");

        Transform specialUITF = loseableUITF.Find("PercentBarSpecialFish");
        // The special bar is hidden, but its label and bar are still stored because UpdateDisplay
        // writes to them.
        specialUITF.gameObject.SetActive(false);
        specialText = specialUITF.Find("Label").GetComponent<Text>();
        specialBar = specialUITF.Find("Bar");

        specialFishAmount = specialCount;

        colorMatchFishAmount = fishCount;
        colorMatchFishBaseCount = colorMatchFishAmount;
        colorMatchFishBonusCount = 0;

        specialFishCount = specialFishAmount;

        // The bonus starts at zero, so the total equals the base.
        colorMatchFishTotalAmount = colorMatchFishBaseCount + colorMatchFishBonusCount;
        colorMatchFishTotalCount = colorMatchFishTotalAmount;

        //Make sure in loseable mode we don't show the timer
        loseableUITF.Find("TimerText").gameObject.SetActive(false);

		GameObject globalMGGO = GameObject.FindGameObjectWithTag("GlobalManagers");

		if (globalMGGO) {
			r = globalMGGO.GetComponent<GlobalReferenceManager>();
		}
		
    }

	private void Start() {
		UpdateDisplay();
	}

    public void MatchableFishSpent() {
        if(colorMatchFishTotalCount <= 0) {
            //Can be consequence of FishExplosion instactiated bubbles with mini fishtiks
            return;
        }
        // Base shots are spent before bonus ones. For example, base 0 and bonus 2 become bonus 1
        // and total 1.
        if(colorMatchFishBaseCount > 0) {
            colorMatchFishBaseCount--;
        } else {
            colorMatchFishBonusCount--;
        }
        colorMatchFishTotalCount = colorMatchFishBaseCount + colorMatchFishBonusCount;
        UpdateDisplay();
    }

    public void SpecialFishSpent() {
        if(specialFishCount <= 0) {
            return;
        }
        specialFishCount--;
        UpdateDisplay();
    }

    public int TotalFishUsed() {
        // Starting totals minus remaining; for example, 20 color fish and 0 special with 13 left
        // gives 7.
        return colorMatchFishTotalAmount + specialFishAmount - colorMatchFishTotalCount - specialFishCount;
    }

    public int TotalFishRemaining() {
        return colorMatchFishTotalCount + specialFishCount;
    }

    void UpdateDisplay() {
        // Skips drawing until Initialize has found the UI.
        if(!colorMatchBar) {
            return;
        }
        float fishRatio = 0f;
        float specialRatio = 0f;
        // A zero count draws an empty bar without dividing, which also covers a zero starting
        // amount. For example, 5 of 20 gives a width scale of 0.25.
        if(colorMatchFishTotalCount > 0) {
            fishRatio = (float)colorMatchFishTotalCount / (float)colorMatchFishTotalAmount;
        }
        if(specialFishCount > 0) {
            specialRatio = (float)specialFishCount / (float)specialFishAmount;
        }
        colorMatchBar.localScale = new Vector2(fishRatio, 1);
        specialBar.localScale = new Vector2(specialRatio, 1);

        string bonusCountString = string.Empty;

        // The "+ n" bonus suffix appears only while bonus shots remain.
        if(colorMatchFishBonusCount > 0) {
            bonusCountString = " + " + colorMatchFishBonusCount;
        }

        colorMatchText.text = colorMatchFishBaseCount + bonusCountString + " Fish Left";
        specialText.text = specialFishCount.ToString();
    }

	public void CheckForLoseCondition() {
		if(levelCompeted) {
			return;
		}
		// Both counts must be used up. Without a GlobalReferenceManager, this only logs.
		if (colorMatchFishTotalCount <= 0 && specialFishCount <= 0) {
			if (r) {
				r.levelMG.CurrentLevelFailed();
			} else {
				Debug.Log("No levelMG. CurrentLevelFailed");
			}
		}
	}

	public void LevelStarted() {
	}

	public void LevelCompleted() {
		levelCompeted = true;
	}
}
