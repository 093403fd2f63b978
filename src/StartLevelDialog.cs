/*
 * Fills in and opens the level-start dialog. SetupAndShowDialog gathers references, clears old
 * goal icons, and sets the title and goal lines from the level object and the goal objects in the
 * scene, adding one icon per goal. It shows the back button only after a level has been completed,
 * then opens the Dialog 0.75 seconds later. When the Dialog closes, ClosingDialog either returns
 * to the map or starts the level and spends a life.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartLevelDialog : MonoBehaviour {


    LevelManager levelMG;
    private GlobalReferenceManager r;
    private MapReferencesManager mr;
    Text startLevelText;
	Text levelGoalLine1Text;
	Text levelGoalLine2Text;

    LivesManager livesMG;

    GameObject backButtonGO;
	Transform iconsT;


    private void SetRefs() {
        GameSceneManager gsm = FindObjectOfType<GameSceneManager>();
        r = gsm.r;
        mr = gsm.mr;

        startLevelText = transform.Find("Panel").Find("StartLevelText").GetComponent<Text>();
		levelGoalLine1Text = transform.Find("Panel").Find("LevelGoalLine1Text").GetComponent<Text>();
		levelGoalLine2Text = transform.Find("Panel").Find("LevelGoalLine2Text").GetComponent<Text>();
		levelMG = FindObjectOfType<LevelManager>();

		livesMG = FindObjectOfType<LivesManager>();

		iconsT = transform.Find("Panel").Find("IconsList");

		backButtonGO = transform.Find("Panel").Find("Buttons").Find("BackButton").gameObject;
    }

	public void SetupAndShowDialog (int levelNumber, GameObject levelGO) {

        SetRefs();

		// Icons from the previously shown level are removed so they don't pile up in the list.
		CleanUpIcons();

		if (levelNumber == 0) {
			startLevelText.text = "Start Level";
		}

		string goalString = string.Empty;

		SpecialLevel specialLevel = levelGO.GetComponent<SpecialLevel>();
		if (specialLevel) {
			startLevelText.text = "Bonus Level";
			goalString += specialLevel.specialStartLevelGoal;
			AddSprite(specialLevel.specialStartLevelSprite);
		} else {
			startLevelText.text = "Level " + levelNumber.ToString();
		}
		
		// Goals are appended in a fixed order: special level first, then trapped fish, then plugs,
		// each adding its own icon.
		if (GameObject.Find("BubbleTrappedFish")) {
			goalString += "Rescue all fish. ";
			
			AddSpriteWithPath("UI/IconTrappedFish");
		}

		if (GameObject.Find("BubbleTubePlug")) {
			goalString += "Plug all pipes. ";
			
			levelGoalLine1Text.text = "Plug all pipes and \n Rescue all fish.";
			AddSpriteWithPath("UI/IconPlugTubes");
		} 
		
		levelGoalLine1Text.text = goalString;

		LoseableFishCounter loseableFish = levelGO.GetComponent<LoseableFishCounter>();
		LoseableTimer loseableTimer = levelGO.GetComponent<LoseableTimer>();

		// Only one limit line is shown, and a fish counter takes precedence over a timer.
		if (loseableFish) {
			levelGoalLine2Text.text = "using " + loseableFish.colorMatchFishTotalCount + " fish or less";
		} else if (loseableTimer) {
			levelGoalLine2Text.text = "within " + loseableTimer.levelOutOfTimeIn + " seconds or less";
		} else {
			print("No Fish Counter or Fish Timer.");
		}


        if (mr.mapPathMG.highestLevelCompleted > 0) {
            backButtonGO.SetActive(true);
        } else {
            backButtonGO.SetActive(false);
        }
		
		GetComponent<Dialog>().Invoke("ShowDialog", 0.75f);
	}

	
	void AddSpriteWithPath(string path) {
		AddSprite(Resources.Load<Sprite>(path));
	}

    void AddSprite(Sprite spriteToAdd) {

        GameObject go = new GameObject("Image");

        // Passing false keeps the new image's local values, so it takes its place in the icon
        // list's layout.
        go.transform.SetParent(iconsT, false);

        Image image = go.AddComponent<Image>();
        image.sprite = spriteToAdd;
        image.preserveAspect = true;
    }

	public void BackToMap () {
		levelMG.ExitDialogToMap();
		gameObject.SetActive(false);
	}

	public void ClosingDialog () {

			// With no lives left the level is not started and no life is spent.
			if (livesMG.livesLeft <= 0) {
					levelMG.ExitDialogToMap();
					return;
			} 

		levelMG.StartLevel();
		livesMG.SpendALife(); //gotta do this after the dialog is closed otherwise all hell breaks loose
	}


	void CleanUpIcons() {
		foreach (Transform child in iconsT) {
			Destroy(child.gameObject);
		}
	}


}
