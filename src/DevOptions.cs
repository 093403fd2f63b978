/*
 * Debug cheats that run only when devOptionsOn is true and the build is a debug build.
 * GameSceneManager calls the scene entry points when each scene enables. The cheats set XP and
 * lives, complete the map path and show a complete-level button.
 */
using UnityEngine;

public class DevOptions : MonoBehaviour
{
    private bool devOptionsOn = false;
	
	private MapPathManager onPathMG;
	private GameObject fPSDisplayGO;
	private GameObject completeLevelButtonGO;

	private GlobalReferenceManager r;

    void Awake ()
    {
		if (!devOptionsOn)
			return;
		if (!Debug.isDebugBuild)
			return;
		// r is assigned only when both gates pass, and every method that uses it repeats the same
		// gates.
		r = FindObjectOfType<GlobalReferenceManager>();
    }

    void Start ()
    {
		if (!devOptionsOn)
			return;
		if (!Debug.isDebugBuild)
			return;
		Invoke("SetGlobalValues", 0.5f);
    }
	
	private void SetGlobalValues ()
	{
		// This writes the field directly instead of calling EarnXP, so the value is not saved.
		r.abilitiesMG.playerExperiencePoints = 20000;
		for (int x = 0; x < 10; x++)
		{
			r.livesMG.EarnALife();
		}
	}
	
	public void MapSceneEnabled ()
	{
		if (!devOptionsOn)
			return;
		if (!Debug.isDebugBuild)
			return;
		Invoke("SetMapSceneOptions", 0.1f);
	}
	
	private void SetMapSceneOptions ()
	{
		onPathMG = GameObject.Find("MapScene").transform.Find("MapManagers").GetComponent<MapPathManager>();
		onPathMG.highestLevelCompleted = 0;
		onPathMG.highestOffPathCompleted = 0;
		// Progress is reset to 0 first, then the path up to 40 is marked complete and saved so it
		// persists.
		onPathMG.CompletePathTo(40, false);
		onPathMG.SaveMapData();
	}
	
	public void LevelsSceneEnabled (GameObject levelsSceneGO)
	{
		if (!devOptionsOn)
			return;
		if (!Debug.isDebugBuild)
			return;
		r.debugCompleteLevelButtonGO.SetActive(devOptionsOn);
	}
}
