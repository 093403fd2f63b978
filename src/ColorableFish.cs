/*
 * Gives a fish a material for its ColorType and tints its per-instance material for glow and dim
 * states. References come from the object tagged "LevelManagers" and are fetched only in Awake,
 * and only when the object is active. While the fish is loaded or idle, EnsureColorInPlay replaces
 * a color that is no longer in play.
 */
using UnityEngine;

public class ColorableFish : MonoBehaviour {

	public ColorManager colorMG;
	MeshRenderer rend;

	public ColorType color;

	Fish fish;

	Color defaultEmission;

	void Awake () {

		if (this.gameObject.activeInHierarchy) {
			GetReferences ();
		}
	}

	void GetReferences () {
		GameObject managerObject = GameObject.FindGameObjectWithTag ("LevelManagers");
		// With no manager object, rend stays null, and later calls on this component will fail.
		if (!managerObject) {
			return;
		}
		colorMG = managerObject.GetComponent<ColorManager> ();
		rend = GetComponent<MeshRenderer> ();
		fish = GetComponent<Fish> ();
		if (!rend) {
			rend = transform.GetComponentInChildren<MeshRenderer> ();
		}
		// Get default emission colors for normal brightness
		defaultEmission = rend.material.GetColor ("_EmissionColor");
	}

	// ==================================== //
	// Colorable Bubble Dimming/Glowing Code
	// ==================================== //
	public void GlowOn () {
		rend.material.SetColor ("_EmissionColor", color.glowColor);
	}

	public void DimOn () {
		rend.material.SetColor ("_EmissionColor", Color.black);
		rend.material.color = Color.grey;
	}

	// NOTE: From idle (not in slingshot) set color to normal brghtness
	public void DimGlowOff () {
		rend.material.SetColor ("_EmissionColor", defaultEmission);
		rend.material.color = Color.white;
	}

	public void EnsureColorInPlay () {
		// A fish in any other state keeps its color.
		if (fish.state == Fish.Status.Loaded || fish.state == Fish.Status.Idle) {
			if (!colorMG.ColorsInPlay ().Contains (color)) {
				// The replacement comes from ColorManager.NextFishColor, and its material is
				// applied right away.
				SetNewFishColor (colorMG.NextFishColor ());
			}
		}
	}

	public void SetNewFishColor (ColorType newColor) {
		color = newColor;
		// Black has no fish material, so it would set color without changing the material.
		if (color == Colors.Red) {
			rend.sharedMaterial = colorMG.redFishMat;
		} else if (color == Colors.Orange) {
			rend.sharedMaterial = colorMG.orangeFishMat;
		} else if (color == Colors.Yellow) {
			rend.sharedMaterial = colorMG.yellowFishMat;
		} else if (color == Colors.Green) {
			rend.sharedMaterial = colorMG.greenFishMat;
		} else if (color == Colors.Blue) {
			rend.sharedMaterial = colorMG.blueFishMat;
		} else if (color == Colors.Purple) {
			rend.sharedMaterial = colorMG.purpleFishMat;
		} else if (color == Colors.White) {
			rend.sharedMaterial = colorMG.whiteFishMat;
		} else if (color == Colors.Grey) {
			rend.sharedMaterial = colorMG.greyFishMat;
		}
	}
}
