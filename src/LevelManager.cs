/*
 * Runs a level's lifecycle. The PrepareToLoad methods validate and record what to load, then
 * invoke LoadLevel 0.1 s later. LoadLevel instantiates a prefab or generates the level from data,
 * wires loss tracking and notifies the camera, clusters and mermaids. StartLevel sets
 * levelStarted, which gates win, fail and completion checks so each outcome runs once per start.
 * Points accumulate through PointsEarned and become XP at a win, or halved at a loss. A non-null
 * levelPrefabToLoad marks a special level throughout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using LeanplumSDK;

public class LevelManager : MonoBehaviour {
	[HideInInspector]
	public GlobalReferenceManager r;
	[HideInInspector]
	public MapReferencesManager mr;
	[HideInInspector]
	public LevelReferencesManager lr;

    [Header("Set in inspector")]
    public bool levelStarted;
    public bool currentLvWasNew;

    [System.NonSerialized]
	public GameObject currentLevelGO;
	[System.NonSerialized]
    public int currentLevel;
    public bool showRealtimePoints = true;

    public float currentLevelPointsEarned;
	[System.NonSerialized]
	public GameObject levelPrefabToLoad;
	[System.NonSerialized]
	public MapPathPoint currentMapPathPoint;

	private OffPathLevel offPathLevel;

	private LoseableFishCounter lFC;
	private LoseableTimer loseableTimer;

	private void Awake() {
		r = GetComponent<GlobalReferenceManager>();
		// Level tables are built in Awake so they exist before any load request reads
		// Levels.levels.
		Levels.InitializeLevels();
	}

	void Start () {
    }

	void OnEnable() {
	}

	/// <summary>
	/// Subscribes a handler that logs the current flag whenever remote variables change.
	/// </summary>
	void SetRemoteVarsDelegates() {
		Leanplum.VariablesChanged += () => {
			Debug.Log("showRealtimePoints is " + showRealtimePoints);
		};
	}

	public void MapSceneEnabled(GameObject mapSceneGO) {
		mr = FindObjectOfType<MapReferencesManager>();
	}

    public void LevelsSceneEnabled(GameObject actualLevelsSceneGO) {
		lr = FindObjectOfType<LevelReferencesManager>();
	}

	public void PointsEarned(float points) {
		currentLevelPointsEarned += points;
	}

	/// <summary>
	/// Needs LoadLevel to have run first, because it uses lr and currentLevelGO. The analytics key
	/// depends on whether a special prefab was loaded.
	/// </summary>
	public void StartLevel() {
		r.hud.FadeOutHud();
		r.quitLevelButtonGO.SetActive(true);
		levelStarted = true;
		lr.fishMG.NewLevelStarted();
        lr.levelManagersGO.SendMessage("LevelStarted");
        currentLevelGO.SendMessage("LevelStarted");
        if(levelPrefabToLoad != null) {
            Leanplum.Track("SpecialLevelStarted" + (offPathLevel.superBubUnlockIndex.ToString()));
        } else {
            Leanplum.Track("LevelStarted" + currentLevel.ToString());
		}
	}

	public void PrepareToLoadLevel(int levelNumber, MapPathPoint mapPathPoint) {
		// Checks run in order: no lives opens the lives dialog, a number past the table opens the
		// more-levels dialog, and an active loading panel means a load is already pending, so
		// repeated taps are ignored.
		if (r.livesMG.livesLeft == 0) {
			r.livesDialogGO.SetActive(true);
			return;
		}
		if (levelNumber >= Levels.levels.Length) {
			//Load random levels
			r.moreLevelsDialogGO.SetActive(true);
			return;
		}
		if (r.loadingPanelGO.activeSelf) {
			return;
		}
		currentMapPathPoint = mapPathPoint;
		// Clearing both makes LoadLevel take the numbered-level path.
		offPathLevel = null;
		levelPrefabToLoad = null;
		currentLevel = levelNumber;
		r.loadingPanelGO.SetActive(true);
		Invoke("LoadLevel", 0.1f);
	}

	public void PrepareToLoadSpecialLevel(OffPathLevel offPathLevel, GameObject newLevelPrefabToLoad, MapPathPoint mapPathPoint) {
		if (r.loadingPanelGO.activeSelf) {
			return;
		}
		this.offPathLevel = offPathLevel;
		levelPrefabToLoad = newLevelPrefabToLoad;
		currentMapPathPoint = mapPathPoint;
		// Special levels use index 0, so the shot count in LoadLevel comes from entry 0.
		currentLevel = 0;
		r.loadingPanelGO.SetActive(true);
		Invoke("LoadLevel", 0.1f);
	}

	/// <summary>
	/// Tries a special prefab first, then a prefab from the table, then generation from level data.
	/// </summary>
	void LoadLevel() {
		r.gameSceneMG.SwitchToLevels();
		Transform levelManagersT = GameObject.Find("LevelManagers").transform;
		currentLevelPointsEarned = 0;
		if (levelPrefabToLoad != null) {
			currentLevelGO = Instantiate(levelPrefabToLoad);
			currentLevelGO.transform.SetParent(levelManagersT);
		} else if (Levels.prefabLevels[currentLevel] != null) {
			currentLevelGO = Instantiate(Levels.prefabLevels[currentLevel]);
			currentLevelGO.transform.SetParent(levelManagersT);
			lr.generateLevel.FinishLevel();
		} else if (Levels.levels[currentLevel] != null && currentLevel > 0 && currentLevel <= Levels.levels.Length) {
			currentLevelGO = lr.generateLevel.GenerateFromLevelData(currentLevel);
		}
		loseableTimer = currentLevelGO.GetComponent<LoseableTimer>();
		lFC = currentLevelGO.GetComponent<LoseableFishCounter>();
		if(lFC) {
			// The counter starts with this level's shot count and no special fish.
			lFC.Initialize(Levels.shotCounts[currentLevel], 0);
		}
		if (!lFC && !loseableTimer) {
			Debug.LogWarning("Level not loseable");
		}
		r.loadingPanelGO.SetActive(false);
		r.startLevelDLG.SetupAndShowDialog(currentLevel, currentLevelGO);
		// Wall positions for the camera are read here, after the level objects exist.
		lr.levelCamera.NewLevelLoaded();
		lr.clustersMG.NewLevelLoaded();
        lr.mermaidsMG.NewLevelLoaded();
    }

	/// <summary>
	/// The fish-left bonus is added before EarnXP, so it counts toward XP. The win dialog opens 1.5
	/// s later, after the fireworks start.
	/// </summary>
	public void CurrentLevelCompleted() {
		if (!levelStarted) {
			return;
		}
		levelStarted = false;

		if(lFC) {
			AddShowFishLeftPoints();
		}
		r.abilitiesMG.EarnXP(Mathf.RoundToInt(currentLevelPointsEarned));

		if(loseableTimer) {
			loseableTimer.LevelCompleted();
		}

        UpdateMapProgress();
		r.hud.FadeInHud();
		r.quitLevelButtonGO.SetActive(false);
		r.musicMG.LevelComplete();
		lr.colorMG.DimLevelBG();
		lr.winFireworksGO.SetActive(true);
		lr.winDancingFishMG.StartDancingFish();
        lr.mermaidsMG.LevelComplete();

        Invoke("ShowLevelWinDialog", 1.5f);
	}

    void UpdateMapProgress() {
        // Unity's object truth test distinguishes special from numbered levels. Only numbered
        // levels can report that they were newly completed.
        if (offPathLevel) {
            mr.mapPathMG.SpecialLevelCompleted(offPathLevel);
            r.superBubblesMG.SpecialLevelCompleted(offPathLevel);
            Leanplum.Track("SpecialLevelComplete" + offPathLevel.superBubUnlockIndex.ToString());
            Analytics.CustomEvent("SpecialLevelComplete" + offPathLevel.superBubUnlockIndex.ToString(),
                            new Dictionary<string, object>
                            {
                                { "NA", 0}
                            });
            currentLvWasNew = false;
		} else {
			currentLvWasNew = mr.mapPathMG.LevelCompleted(currentLevel);
			Leanplum.Track("LevelComplete" + currentLevel.ToString());
            Analytics.CustomEvent("LevelComplete" + currentLevel.ToString(),
                            new Dictionary<string, object>
                            {
                                { "NA", 0}
                            });
        }
    }

	private void AddShowFishLeftPoints() {
		if(!lFC) {
			return;
        }
        // For example, 3 fish left at 10 points each with a multiplier of 1.5 gives 45 points.
        float shotPointsRemaining = lFC.TotalFishRemaining() * XPLevels.pointsForRemainingFish;
        shotPointsRemaining *= XPLevels.XPMult(currentLevel);
		PointsEarned(shotPointsRemaining);
		//Show show fish left points on screen
		GameObject pointsEarnedTextGO = Instantiate(Resources.Load("UI/PointsEarnedText") as GameObject);
		pointsEarnedTextGO.transform.SetParent(lr.levelCanvasGO.transform);
		// Screen-space placement: horizontal center, one third up from the bottom.
		pointsEarnedTextGO.transform.position = new Vector3(Screen.width / 2f, Screen.height * 0.33f, 0);
		pointsEarnedTextGO.transform.localScale = Vector3.one;
		Text pointsEarnedText = pointsEarnedTextGO.GetComponent<Text>();
		pointsEarnedText.color = Colors.White.mainColor;
		pointsEarnedText.fontSize = 46;
        pointsEarnedText.text = lFC.TotalFishRemaining().ToString() + " Fish Left! +" + (Mathf.RoundToInt(shotPointsRemaining).ToString()) + " XP";
		CanvasGroupFader texFader = pointsEarnedTextGO.GetComponent<CanvasGroupFader>();
		texFader.fullyOpaqueTime = 2f;
	}

	public void FishBlastComplete() {
		ShowLevelWinDialog();
	}

	public void CurrentLevelFailed() {
		if (!levelStarted) {
			return;
		}
		levelStarted = false;
		// Halves the points before awarding XP; for example, 95.4 becomes 47.7, rounded to 48.
		currentLevelPointsEarned = Mathf.RoundToInt(currentLevelPointsEarned / 2);
		r.abilitiesMG.EarnXP(Mathf.RoundToInt(currentLevelPointsEarned));
		if (levelPrefabToLoad != null) {
			//Special level
		} else {
			Leanplum.Track("LevelFail" + currentLevel.ToString());
            Analytics.CustomEvent("LevelFail" + currentLevel.ToString(),
                            new Dictionary<string, object>
                            {
                                { "levelNumber", currentLevel}
                            });
        }
		r.hud.FadeInHud();
		ShowLevelFailedDialog();
	}

	public void ExitDialogToMap() {
		CleanupCurrentLevel();
		r.gameSceneMG.SwitchToMap();
		r.musicMG.WinDialogClose();
	}

	void ShowLevelWinDialog() {

		lr.affirmationGO.SetActive(false);
		r.winDialogGO.SetActive(true);
		XPEarnedDialog xPEarnedDLG = r.winDialogGO.GetComponent<XPEarnedDialog>();
		xPEarnedDLG.XPEarned(currentLevel);
	}

	void ShowLevelFailedDialog() {
		r.loseDialogGO.SetActive(true);
		XPEarnedDialog xPEarnedDLG = r.loseDialogGO.GetComponent<XPEarnedDialog>();
		xPEarnedDLG.XPEarned(currentLevel);
	}

    /// <summary>
    /// Any Bubble-tagged object that still carries a Goal keeps the level going.
    /// </summary>
    public void CheckForLevelComplete() {
		if (!levelStarted) {
			return;
		}
		GameObject[] bubbles = GameObject.FindGameObjectsWithTag("Bubble");
        foreach (GameObject bub in bubbles) {
			Goal goal = bub.GetComponent<Goal>();
			if (goal) {
				//Level not completed
				return;
			}
		}
		//Level is won
		CurrentLevelCompleted();
	}

	public void RestartCurrentLevel() {
        Debug.Log("RestartCurrentLevel");
        CleanupCurrentLevel();
        // currentLevel, levelPrefabToLoad and offPathLevel are untouched, so the same level,
        // special or not, reloads.
        Invoke("LoadLevel", 0.1f);
	}

	//Load next level in sequence, not level selector
	public void LoadNextLevel() {
		CleanupCurrentLevel();
		// The map path point is looked up with the new, incremented number.
		currentLevel++;
		currentMapPathPoint = mr.mapPathMG.onPathArray[currentLevel];
		Invoke("LoadLevel", 0.1f);
	}

	void CleanupCurrentLevel() {
		lr.winFireworksGO.SetActive(false);

		lr.winDancingFishMG.StopDancingFish();
		lr.colorMG.NormalizeLevelBG();
		// Destroy completes at the end of the frame, so the level is gone before the delayed
		// LoadLevel runs.
		Destroy(currentLevelGO);
		r.hud.FadeInHud();
	}
}
