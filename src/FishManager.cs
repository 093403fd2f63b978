using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads, swaps and launches the fish of a level, and ends each turn when the live fish quits or
/// comes to rest at a catcher.
/// </summary>
public class FishManager : MonoBehaviour {

	public GameObject colorMatchFishPfb;
	public GameObject colorlessFishPfb;
	public GameObject escapedFishPfb;
	public Vector3 escapedFishZOffset = new Vector3(0, 0, -0.5f);

	[System.NonSerialized]
	public GameObject activeCatcher;
	[System.NonSerialized]
	public Fish lastLaunchedFish;
	[System.NonSerialized]
	public Fish lastReservedFish;
	[System.NonSerialized]
	public LoseableFishCounter fishCounter;

	GlobalReferenceManager r;
	LevelReferencesManager lr;

	Fish loadedFish;
	GameObject[] catchers = new GameObject[0];
	List<Fish> spentFish = new List<Fish>();
	bool aimHeld;
	float liveTime;

	// The force grows by forcePerUnit for each unit between the fish and the pointer.
	float forcePerUnit = 40f;
	float minAimDistance = 0.3f;
	Vector3 reserveOffset = new Vector3(0.9f, -0.5f, 0f);

	void Awake () {
		GameObject globalManagers = GameObject.FindGameObjectWithTag("GlobalManagers");
		if (globalManagers)
			r = globalManagers.GetComponent<GlobalReferenceManager>();
		lr = GetComponent<LevelReferencesManager>();
	}

	public void NewLevelStarted () {
		foreach (Fish fish in FindObjectsOfType<Fish>())
			Destroy(fish.gameObject);
		loadedFish = null;
		lastReservedFish = null;
		lastLaunchedFish = null;
		spentFish.Clear();
		aimHeld = false;

		// The first catcher of the level is the start catcher.
		catchers = GameObject.FindGameObjectsWithTag("FishCatcher");
		activeCatcher = catchers[0];
		fishCounter = FindObjectOfType<LoseableFishCounter>();

		ChooseAFishTypeToLoad();
	}

	void Update () {
		if (!activeCatcher)
			return;

		// AimLine clears aiming on release; the shot goes when an aim that was valid ends.
		if (lr.aimline.aiming) {
			aimHeld = true;
		} else if (aimHeld) {
			aimHeld = false;
			Vector2 force = LaunchForce();
			if (lr.aimline.validAim && force != Vector2.zero)
				LaunchAFishWithVector(loadedFish, force);
		}

		// The waiting fish can be tapped once it rests at its spot.
		if (lastReservedFish) {
			bool atSpot = Vector2.Distance(lastReservedFish.transform.position, ReservePosition()) < 0.3f;
			lastReservedFish.state = atSpot && lastReservedFish.swimmable.Settled() ? Fish.Status.Idle : Fish.Status.Reserve;
		}

		if (lastLaunchedFish && lastLaunchedFish.state == Fish.Status.Live)
			CheckLiveFish(lastLaunchedFish);
	}

	void CheckLiveFish (Fish fish) {
		liveTime += Time.deltaTime;
		if (liveTime < 0.5f || !fish.swimmable.Settled())
			return;

		GameObject catcher = CatcherAt(fish.transform.position);
		if (catcher)
			FishCaught(fish, catcher);
		else if (liveTime > 1f && fish.rb.velocity.sqrMagnitude < 0.25f)
			fish.Quit();
	}

	GameObject CatcherAt (Vector3 pos) {
		foreach (GameObject catcher in catchers) {
			if (!catcher)
				continue;
			CircleCollider2D circ = catcher.GetComponent<CircleCollider2D>();
			if (Vector2.Distance(pos, circ.bounds.center) < circ.bounds.extents.x)
				return catcher;
		}
		return null;
	}

	void FishCaught (Fish fish, GameObject catcher) {
		activeCatcher = catcher;
		FishLoaded(fish, false);
	}

	public Vector2 LaunchForce () {
		if (!loadedFish || !Camera.main)
			return Vector2.zero;

		Vector3 pointer = Input.mousePosition;
		pointer.z = -Camera.main.transform.position.z;
		Vector2 aim = Camera.main.ScreenToWorldPoint(pointer) - loadedFish.transform.position;
		if (aim.magnitude < minAimDistance)
			return Vector2.zero;

		// "Faster Fish" caps the force; without GlobalManagers the cap is 100.
		float maxForce = r ? XPLevels.maxLaunchForceValues[r.abilitiesMG.abilities[0].level] : 100f;
		Vector2 force = aim * forcePerUnit;
		if (force.magnitude > maxForce)
			force = force.normalized * maxForce;
		return force;
	}

	public void LaunchAFishWithVector (Fish fish, Vector2 force) {
		fish.state = Fish.Status.Live;
		// Applied for one physics step from rest, as AimLine predicts.
		fish.rb.velocity = Vector2.zero;
		fish.rb.AddForce(force);
		lastLaunchedFish = fish;
		if (fish == loadedFish)
			loadedFish = null;
		liveTime = 0f;

		fish.SendMessage("FishLaunched");
		lr.aimline.ClearPath();

		// A fish is spent on its first launch only, not when it leaves a catcher again.
		if (fishCounter && !spentFish.Contains(fish)) {
			spentFish.Add(fish);
			if (fish.GetComponent<ColorMatchFish>())
				fishCounter.MatchableFishSpent();
			else fishCounter.SpecialFishSpent();
		}
	}

	void ChooseAFishTypeToLoad () {
		// The level may have been left while the load waited.
		if (!activeCatcher)
			return;
		if (!loadedFish) {
			if (lastReservedFish) {
				loadedFish = lastReservedFish;
				lastReservedFish = null;
			} else {
				loadedFish = SpawnFish(activeCatcher.transform.position);
			}
			if (loadedFish)
				FishLoaded(loadedFish, true);
		}

		if (!lastReservedFish) {
			lastReservedFish = SpawnFish(ReservePosition());
			if (lastReservedFish)
				lastReservedFish.state = Fish.Status.Reserve;
		}

		if (!loadedFish && fishCounter && !(lastLaunchedFish && lastLaunchedFish.state == Fish.Status.Live))
			fishCounter.CheckForLoseCondition();

		if (loadedFish && lr.winFishBlast.blasting)
			lr.winFishBlast.BlastableFishLoaded(loadedFish);
	}

	/// <summary>
	/// Spawns a colour-match fish while the counter has more than are waiting, then a special one;
	/// a level without a counter (a timer level) never runs out.
	/// </summary>
	Fish SpawnFish (Vector3 pos) {
		GameObject prefab = colorMatchFishPfb;
		if (fishCounter) {
			int colorWaiting = 0, specialWaiting = 0;
			foreach (Fish waiting in new Fish[] { loadedFish, lastReservedFish }) {
				if (!waiting)
					continue;
				if (waiting.GetComponent<ColorMatchFish>()) colorWaiting++;
				else specialWaiting++;
			}
			if (fishCounter.colorMatchFishTotalCount > colorWaiting)
				prefab = colorMatchFishPfb;
			else if (fishCounter.specialFishCount > specialWaiting)
				prefab = colorlessFishPfb;
			else return null;
		}

		GameObject fishGO = Instantiate(prefab, pos, Quaternion.identity);
		fishGO.transform.SetParent(CurrentLevelT(), true);
		return fishGO.GetComponent<Fish>();
	}

	/// <summary>
	/// Tells the aim line, camera, energy bar and, for a new load, the tubes about the loaded fish.
	/// </summary>
	void FishLoaded (Fish fish, bool newLoad) {
		fish.state = Fish.Status.Loaded;
		loadedFish = fish;
		lr.aimline.NewFishLoaded(fish);
		lr.levelCamera.NewFishLoaded(fish.rb);
		lr.fishEnergyBar.SetCurrentFish(fish.transform);
		lr.fishEnergyBar.UpdateBar(fish.energy, fish.startEnergy, false);
		// A new fish takes its colour in its Start, so the aim line is coloured a moment later.
		Invoke("LoadedFishColor", 0.05f);

		if (newLoad) {
			foreach (PollutionTube tube in FindObjectsOfType<PollutionTube>())
				tube.NewFishLoaded();
		}
	}

	void LoadedFishColor () {
		if (!loadedFish)
			return;
		ColorMatchFish colorMatchFish = loadedFish.GetComponent<ColorMatchFish>();
		if (colorMatchFish)
			colorMatchFish.RestRefresh();
		else lr.aimline.NewPowerFishLoaded();
	}

	public void SwapFish () {
		if (!loadedFish || !lastReservedFish || lr.aimline.aiming)
			return;

		Fish wasLoaded = loadedFish;
		lastReservedFish.swimmable.PerformSwapCircle(false);
		wasLoaded.swimmable.PerformSwapCircle(true);
		FishLoaded(lastReservedFish, false);
		lastReservedFish = wasLoaded;
		wasLoaded.state = Fish.Status.Reserve;
	}

	/// <summary>
	/// Called by a fish that quits; the turn ends when it was the launched fish.
	/// </summary>
	public void FishQuit (Fish fish) {
		if (fish == loadedFish)
			loadedFish = null;
		if (fish == lastReservedFish)
			lastReservedFish = null;
		if (fish == lastLaunchedFish && (!r || r.levelMG.levelStarted))
			Invoke("ChooseAFishTypeToLoad", 0.5f);
	}

	public void BubblesPopped () {
		if (r)
			r.levelMG.CheckForLevelComplete();

		foreach (Fish fish in new Fish[] { loadedFish, lastReservedFish }) {
			if (!fish)
				continue;
			ColorableFish colorableFish = fish.GetComponent<ColorableFish>();
			ColorType color = colorableFish.color;
			colorableFish.EnsureColorInPlay();
			if (fish == loadedFish && colorableFish.color != color)
				lr.aimline.NewColorableFishLoaded(colorableFish.color);
		}
	}

	public void InstantiateEscapedFish (Vector3 pos, ColorType color) {
		GameObject escapedGO = Instantiate(escapedFishPfb, pos, Quaternion.identity);
		escapedGO.transform.SetParent(CurrentLevelT(), true);
		escapedGO.GetComponent<ColorableFish>().SetNewFishColor(color);
	}

	public Vector3 ReservePosition () {
		return activeCatcher.transform.position + reserveOffset;
	}

	public Transform ActiveCluster () {
		foreach (Transform cluster in CurrentLevelT().Find("Clusters")) {
			if (cluster.gameObject.activeSelf)
				return cluster;
		}
		return null;
	}

	/// <summary>
	/// The current level's root: the parent of its FishCatchers.
	/// </summary>
	Transform CurrentLevelT () {
		return activeCatcher.transform.parent.parent;
	}
}
