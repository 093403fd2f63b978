using UnityEngine;

/// <summary>
/// A fish's state and energy. A live fish quits when its energy is spent or it sinks below the
/// off-limits line; FishManager then ends the turn.
/// </summary>
public class Fish : MonoBehaviour {

	public enum Status { Idle, Loaded, Reserve, Live, Quit }

	public Status state;

	[System.NonSerialized]
	public Swimmable swimmable;
	[System.NonSerialized]
	public Rigidbody2D rb;

	public float energy;
	public float startEnergy;

	LevelReferencesManager lr;
	float removeAfter = 3f;

	void Awake () {
		swimmable = GetComponent<Swimmable>();
		rb = GetComponent<Rigidbody2D>();
		lr = GameObject.FindGameObjectWithTag("LevelManagers").GetComponent<LevelReferencesManager>();

		// The "More Energy" ability sets the energy; without GlobalManagers it is the level 1 value.
		GlobalReferenceManager r = FindObjectOfType<GlobalReferenceManager>();
		startEnergy = XPLevels.MaxFishEnergy(r ? r.abilitiesMG.abilities[2].level : 1);
		energy = startEnergy;
	}

	void Update () {
		if (state == Status.Live && (energy <= 0 || transform.position.y < lr.clustersMG.yOffLimits))
			Quit();
	}

	public void Quit () {
		if (state == Status.Quit)
			return;
		state = Status.Quit;

		ColorMatchFish colorMatchFish = GetComponent<ColorMatchFish>();
		if (colorMatchFish)
			colorMatchFish.TellBabiesImGone();

		Invoke("RemoveFish", removeAfter);
		lr.fishMG.FishQuit(this);
	}

	void RemoveFish () {
		Destroy(gameObject);
	}
}
