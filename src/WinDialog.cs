/*
 * Fills in the end-of-level dialog each time it is shown: level label, fish used, whether a life
 * was earned, and whether a next-level button appears. While open it dims the scene's directional
 * light in Update, and closing restores that light, hides the dialog, asks the DialogManager to
 * show any follow-up dialogs and tells the music manager.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the same object as XPEarnedDialog, which counts up the XP that the level earned.
/// </summary>
[RequireComponent(typeof(XPEarnedDialog))]
public class WinDialog : MonoBehaviour {
    LevelManager levelMG;

    DialogManager dialogMG;

    GameObject earnedLifePanel;
    GameObject nextLevelButtonGO;

    Text starsEarnedText;
    Text levelCompleteText;
    Text fishUsedText;

    /// <summary>
    /// Light intensity read when the dialog opens, put back by ReadyToClose.
    /// </summary>
    float defaultIntensity;
    float minIntensity;

    Light levelLight;

    void Awake () {
        dialogMG = FindObjectOfType<DialogManager>();
        levelMG = FindObjectOfType<LevelManager>();

        Transform panel = transform.Find("Panel");
        levelCompleteText = panel.Find("LevelCompleteText").GetComponent<Text>();
        fishUsedText = panel.Find("FishUsedText").GetComponent<Text>();
        earnedLifePanel = panel.Find("EarnedLifePanel").gameObject;
        
        Transform buttons = transform.Find("Buttons");
        nextLevelButtonGO = buttons.Find("NextLevelButton").gameObject;

        minIntensity = 0.2f;
    }

    void OnEnable () {
        //  set earned life panel state
        earnedLifePanel.SetActive(levelMG.currentLvWasNew);

        //  set level complete text
        string levelNumText = levelMG.currentLevel>0 ? levelMG.currentLevel.ToString()+" " : string.Empty;
        // Level 0 gets no number, so its label reads "Level Complete".
        levelCompleteText.text = "Level "+levelNumText+"Complete";
        
        //  set fish used text
        if (levelMG.lr.fishMG.fishCounter) {
            fishUsedText.text = "Used "+levelMG.lr.fishMG.fishCounter.TotalFishUsed()+" Fish";
        }
        else {
            fishUsedText.text = string.Empty;
        }

        
        //  set dialog intensity (for the win animation)
        levelLight = GameObject.Find("Directional Shadows").GetComponent<Light>();
        defaultIntensity = levelLight.intensity;

        SetNextLevelButtonState();
    }
    
    void SetNextLevelButtonState () {
        //  if there's a level manager
        if (levelMG != null) {
            // Shown only when Levels.levels has an entry after the current index: with 10 levels
            // and currentLevel 9, 10 > 10 is false and the button is hidden.
            nextLevelButtonGO.SetActive(Levels.levels.Length>levelMG.currentLevel+1);

            //  if this is an endless level
            if (levelMG.levelPrefabToLoad != null) {
                nextLevelButtonGO.SetActive(false);
            }

            // Later checks can only hide the button, so endless levels and sibling off-path points
            // never show it.
            if (levelMG.currentMapPathPoint.siblingOffPathNPC || levelMG.currentMapPathPoint.siblingOffPathLevel) {
                nextLevelButtonGO.SetActive(false);
            }
        }
    }
    
    void Update() {
        // Lowers intensity by one unit per second until it drops below 0.2, so a default of 1 dims
        // in about 0.8 seconds, and the last frame can end slightly under the minimum.
        if (levelLight.intensity>minIntensity) {
            levelLight.intensity -= 1f*Time.deltaTime;
        } 
    }
    
    public void ExitToMapButtonTapped () {
        ReadyToClose();
        levelMG.ExitDialogToMap();
    }

    public void NextLevelButtonTapped () {
        ReadyToClose();
        
        if (levelMG) {
            levelMG.LoadNextLevel();
        }
    }
    
    void ReadyToClose () {
        // The light is restored before the object is deactivated so the next scene view is not
        // left dimmed.
        levelLight.intensity = defaultIntensity;
        
        gameObject.SetActive(false);
        dialogMG.CheckShowSuperBubblesDialog();
        dialogMG.CheckShowAbilitiesDialog();
        levelMG.r.musicMG.WinDialogClose();
    }
}
