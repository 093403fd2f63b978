/*
 * Runs the end-of-level blast: every fish quits, then each loaded fish is converted to a blast
 * fish and fired at a bubble. This goes on until the counter reports no fish or the scene has no
 * poppables, and then LevelManager is told the blast is complete. ReadyDoneOrLoad drives the loop:
 * it launches the loaded fish, finishes, or asks FishManager to load another fish after 0.5 s.
 */
using UnityEngine;

public class WinFishBlast : MonoBehaviour {

	LevelManager levelMG;
	LoseableFishCounter fishCounter;
	FishManager fishMG;

	public bool blasting;

	void Awake () {
		levelMG = FindObjectOfType<LevelManager>();
		fishMG = FindObjectOfType<FishManager>();
	}
	
	public void StartFishBlast() {
		foreach(Fish fish in FindObjectsOfType<Fish>())
			fish.Quit();

		fishCounter = FindObjectOfType<LoseableFishCounter>();
		// Without a counter there is no end test, so the blast ends at once.
		if(!fishCounter) {
			Debug.LogWarning("WinFishBlast needs LoseableFishCounter");
			DoneBlasting();
			return;
		}

		blasting = true;
		Invoke("ReadyDoneOrLoad", 0.5f);  
	}

	void ReadyDoneOrLoad() {
		if(LoadedFish())
			BlastableFishLoaded(LoadedFish());
		else if(BlastIsComplete())
			DoneBlasting();
		else  fishMG.Invoke("ChooseAFishTypeToLoad", 0.5f);
	}

	bool BlastIsComplete() {
		if(fishCounter.colorMatchFishTotalCount + fishCounter.specialFishCount <= 0)
			return true;

		if(FindObjectsOfType<Poppable>().Length <= 0)
			return true;

		return false;
	}

	public void BlastableFishLoaded(Fish loadedFish) {
		// Ignored outside an active blast, so fish loaded at other times are not launched here.
		if(!blasting)
			return;

		ConvertToBlastFish(loadedFish.gameObject);
		fishMG.LaunchAFishWithVector(loadedFish, VectorToRandomBubble(loadedFish.gameObject));
		ReadyDoneOrLoad();
	}

	public void DoneBlasting() {
		blasting = false;
		levelMG.FishBlastComplete();
	}

	Fish LoadedFish() {
		foreach(Fish fish in FindObjectsOfType<Fish>()) {
			if(fish.state == Fish.Status.Loaded)
				return fish;
		}
		Debug.LogWarning("No Loaded Fish!");
		return null;
	}

	void ConvertToBlastFish(GameObject fishGO) {
		// Rainbow colour-match fish keep their behaviour and are launched unconverted.
		if(fishGO.GetComponent<ColorMatchFish>() && fishGO.GetComponent<ColorMatchFish>().rainbowType)
			return;

		if(fishGO.GetComponent<BlastFish>()) {
			Debug.LogWarning("Already converted to blast fish");
			return;
		}

		ColorMatchFish matchFish = fishGO.GetComponent<ColorMatchFish>();
		if(matchFish)
			Destroy(matchFish);
		fishGO.GetComponent<CircleCollider2D>().enabled = false;
		fishGO.AddComponent<BlastFish>();
	}

	Vector2 VectorToRandomBubble(GameObject fishGO) {
		Vector2 pos = Vector2.zero;
		ColorType fishColor = fishGO.GetComponent<ColorableFish>().color;
		if(fishColor == null) {
			print("fishColor == null " + fishGO.name);
			return Vector2.zero;
		}
		foreach(Matchable matchable in FindObjectsOfType<Matchable>()) {
			// White fish accept any bubble. The last matching bubble found wins, and with none,
			// pos stays at the origin and the fish aims there.
			if(fishColor == Colors.White || matchable.GetComponent<Colorable>().color == fishColor)
				pos = matchable.transform.position;
		}
		Vector2 vector = pos - (Vector2)(fishGO.transform.position);
		vector.Normalize();
		// Normalised, then scaled to length 100 for use as the launch vector.
		return  vector*100f;
	}
}
