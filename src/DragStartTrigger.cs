/*
 * A click on an idle parent Fish swaps fish; any other click turns off the level camera's pan
 * mode.
 */
using UnityEngine;

public class DragStartTrigger : MonoBehaviour {

	LevelReferencesManager lr;
	Fish fish;

	void Awake () {
		lr = GameObject.FindGameObjectWithTag ("LevelManagers").GetComponent<LevelReferencesManager>();
		// fish stays null unless the parent is tagged "Fish", so such clicks always take the pan
		// branch.
		if (transform.parent && transform.parent.tag == "Fish") {
			fish = transform.parent.GetComponent<Fish> ();
		}
	}

	void OnMouseDown () {
        if (fish && fish.state == Fish.Status.Idle)
        {
            lr.fishMG.SwapFish();
        }
        else
        {
            lr.levelCamera.panMode = false;
        }
    }
}
