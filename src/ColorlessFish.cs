/*
 * Hands its Fish to the AimLine once on Start, after Awake has cached both references.
 */
using UnityEngine;

public class ColorlessFish : MonoBehaviour {

	AimLine aimLine;
	public Fish fish;

	void Awake () {
		aimLine = GameObject.Find ("AimLine").GetComponent<AimLine> ();
		fish = GetComponent<Fish> ();

	}

	void Start () {
		aimLine.NewFishLoaded (fish);
	}

    public void FishLaunched()
    {
    }
}
