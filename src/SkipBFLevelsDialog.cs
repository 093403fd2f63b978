using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lets a new player start at tutorial level 1 or skip ahead to level 5.
/// </summary>
public class SkipBFLevelsDialog : MonoBehaviour {
	private GlobalReferenceManager r;
    private MapReferencesManager mr;

    void Awake()
    {
        r = GameObject.FindGameObjectWithTag("GlobalManagers").GetComponent<GlobalReferenceManager>();
        mr = FindObjectOfType<MapReferencesManager>();
    }

	public void SkipButtonTapped(){
        // So, to start the player at level 5, their progress should be 4 levels completed.
        //
        // CompletePathTo() updates their current progress; it expects a level NUMBER to put them at
        // (not the number of levels completed).
        mr.mapPathMG.CompletePathTo(4, false);      // 4 => level number
        mr.mapPathMG.SaveMapData();

        // this [LoadLevel] call should show level 5.
        LoadLevel(5);
    
        // finish up...
        this.gameObject.SetActive(false);
    }

	public void StartButtonTapped(){
    	// Start at tutorial 1 (level 1).
    	LoadLevel(1);

    	// finish up...
    	this.gameObject.SetActive(false);  // close this dialog
	}

    private void LoadLevel(int levelNum) {
        // onPathArray is indexed by level number, so index 5 holds level 5's point.
        MapPathPoint levelPoint = mr.mapPathMG.onPathArray[levelNum];
        r.levelMG.PrepareToLoadLevel(levelNum, levelPoint);
    }
}
