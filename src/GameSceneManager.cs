/*
 * Loads the Map and Levels scenes additively. When each scene reports itself enabled, it records
 * that scene's root, finds its reference manager, disables its EventSystem and notifies
 * DevOptions. Switching then toggles the two roots and the HUD objects and changes Unity's active
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameSceneManager : MonoBehaviour
{
	[System.NonSerialized]
	public GameObject mapSceneGO;
	[System.NonSerialized]
	public GameObject levelsSceneGO;
	
	public GlobalReferenceManager r;
	public MapReferencesManager mr;
	public LevelReferencesManager lr;
	private DevOptions devOptions;
	
	void Awake ()
	{
		r = GameObject.FindGameObjectWithTag("GlobalManagers").GetComponent<GlobalReferenceManager>();
		SceneManager.LoadScene("Map", LoadSceneMode.Additive);
		SceneManager.LoadScene("Levels", LoadSceneMode.Additive);
		devOptions = GetComponent<DevOptions>();
		Application.targetFrameRate = 60;
	}
	
	public void MapSceneEnabled (GameObject actualMapSceneGO)
	{
		mapSceneGO = actualMapSceneGO;
		mr = FindObjectOfType<MapReferencesManager>();
		
		GameObject mapEventSystemGO = mapSceneGO.transform.Find("EventSystem").gameObject;
		if (mapEventSystemGO)
			mapEventSystemGO.SetActive(false);
		
		SceneManager.SetActiveScene(SceneManager.GetSceneByName("Map"));
		devOptions.MapSceneEnabled();
	}
	
	public void LevelsSceneEnabled (GameObject actualLevelsSceneGO)
	{
		levelsSceneGO = actualLevelsSceneGO;
		lr = FindObjectOfType<LevelReferencesManager>();
		
		// Kill sub scene event system
		GameObject levelEventSystemGO = levelsSceneGO.transform.Find("EventSystem").gameObject;
		// Only one EventSystem stays active; each sub-scene's own one is turned off.
		levelEventSystemGO.gameObject.SetActive(false);
		
		// Switch to the map if it's active
		if (mapSceneGO && mapSceneGO.activeSelf)
			SwitchToMap();
		
		devOptions.LevelsSceneEnabled(actualLevelsSceneGO);
	}
	
	public void SwitchToMap ()
	{
		// Needs lr, levelsSceneGO and mapSceneGO, so both scenes must have reported enabled before
		// either switch is called.
		r.quitLevelButtonGO.SetActive(false);
		lr.affirmationGO.SetActive(false);
		r.dialogButtonsGO.SetActive(true);
		
		levelsSceneGO.SetActive(false);
		mapSceneGO.SetActive(true);
		
		// The active scene decides where newly instantiated objects are placed. The map buttons
		// are refreshed only after the map root is active.
		SceneManager.SetActiveScene(SceneManager.GetSceneByName("Map"));
		mr.mapPathMG.RefreshButtons();
	}
	
	public void SwitchToLevels ()
	{
		r.dialogButtonsGO.SetActive(false);
		
		mapSceneGO.SetActive(false);
		levelsSceneGO.SetActive(true);
		
		SceneManager.SetActiveScene(SceneManager.GetSceneByName("Levels"));
		
	}
}
