/*
 * Keeps a bubble's ColorType and its renderer's material in step, using the material sets held by
 * the ColorManager on the "LevelManagers" object. The setters map a color to a bubble, puffer,
 * fish or oil material. SetBubbleColorFromMaterial goes the other way: it reads the assigned
 * material to recover the color and, for goal materials, turns the bubble into a trapped-fish
 * goal. Each color setter ends by snapshotting the material's emission, which NormalBrightness
 * restores after glow, dim or transparency changes.
 */
using UnityEngine;

public class Colorable : MonoBehaviour {

	public ColorManager colorMG;
	MeshRenderer rend;

	public ColorType color;
	/// <summary>
	/// Emission read from the shared material by SetDefaultEmissionColor; NormalBrightness restores
	/// it.
	/// </summary>
	Color defaultEmissionColor;

	Matchable matchable;

    void Awake() {
		GetReferences ();
		// Bubble Powerups (only for instance power ups) replace bubbles and material in awake
		if (GetComponent<SuperBubble> () != null) {
			return;
		}
		// Ensure correct bubble material is set on awake
		if (matchable && !ColorMatchesBubbleMat ()) {
			SetBubbleColorFromMaterial ();
		}
    }

	void GetReferences() {
		// Looked up by name on every call, so any setter works even if it runs before this
		// object's Awake.
		colorMG = GameObject.Find ("LevelManagers").GetComponent<ColorManager> ();
		matchable = GetComponent<Matchable> ();
		// A renderer that is already cached is kept, so after SetAsGoal the child fish mesh stays
		// the target.
		if (!rend) {
			rend = GetComponent<MeshRenderer> ();
		}
		// Get function will get BubbleTrappedFish mesh materials, since that is the child (index 0)
		// of the main empty parent object "BubbleTrappedFish"
		if (!rend) {
			// Fallback for the trapped-fish layout, where the mesh sits on the first child.
			rend = transform.GetChild (0).GetComponent<MeshRenderer> ();
		}
	}

	void SetDefaultEmissionColor() {
		// Reads sharedMaterial, so it gets the asset's value rather than a per-instance copy
		// changed by GlowOn or DimOn.
		defaultEmissionColor = rend.sharedMaterial.GetColor("_EmissionColor");
	}

	public void SetNewBubbleColor(ColorType newColor) {
		GetReferences ();
		// A non-matchable bubble always ends up Grey, whatever color was asked for.
		if (!matchable) {
			newColor = Colors.Grey;
			Debug.LogWarning ("Trying to set color on non-matchable bubble");
		}
		color = newColor;

		// Only these seven colors change the material; for any other color, Grey included, the
		// current material stays, while color and the emission snapshot still update.
		if (color == Colors.Red) {
			rend.sharedMaterial = colorMG.redBubbleMat;
		} else if (color == Colors.Orange) {
			rend.sharedMaterial = colorMG.orangeBubbleMat;
		} else if (color == Colors.Yellow) {
			rend.sharedMaterial = colorMG.yellowBubbleMat;
		} else if (color == Colors.Green) {
			rend.sharedMaterial = colorMG.greenBubbleMat;
		} else if (color == Colors.Blue) {
			rend.sharedMaterial = colorMG.blueBubbleMat;
		} else if (color == Colors.Purple) {
			rend.sharedMaterial = colorMG.purpleBubbleMat;
		} else if (color == Colors.Black) {
			rend.sharedMaterial = colorMG.blackBubbleMat;
		}
		SetDefaultEmissionColor ();
	}

	public void CleanOiledBubble() {
		// Puts back the plain fish material for the current color, replacing the oil material set
		// by OilCleanBubble.
		SetNewTrappedColor (color);
	}

	public void OilCleanBubble() {

		// Expects rend to already point at the trapped-fish mesh. The emission snapshot is not
		// refreshed here.
		if (color == Colors.Red) {
			rend.sharedMaterial = colorMG.redGoalOilBubbleMat;
		} else if (color == Colors.Orange) {
			rend.sharedMaterial = colorMG.orangeGoalOilBubbleMat;
		} else if (color == Colors.Yellow) {
			rend.sharedMaterial = colorMG.yellowGoalOilBubbleMat;
		} else if (color == Colors.Green) {
			rend.sharedMaterial = colorMG.greenGoalOilBubbleMat;
		} else if (color == Colors.Blue) {
			rend.sharedMaterial = colorMG.blueGoalOilBubbleMat;
		} else if (color == Colors.Purple) {
			rend.sharedMaterial = colorMG.purpleGoalOilBubbleMat;
		} else if (color == Colors.White) {
			rend.sharedMaterial = colorMG.whiteGoalOilBubbleMat;
		}
	}

    public void SetBubbleColorFromMaterial()
    {
        GetReferences();
        
        // Materials are tested in three groups: plain bubbles, goal bubbles (which convert to
        // trapped fish), and oiled goal bubbles. A matching material with a different color field
        // still sets the color from the material.
        if (rend.sharedMaterial == colorMG.redBubbleMat) {
			color = Colors.Red;
		} else if (rend.sharedMaterial == colorMG.orangeBubbleMat) {
			color = Colors.Orange;
		} else if (rend.sharedMaterial == colorMG.yellowBubbleMat) {
			color = Colors.Yellow;
		} else if (rend.sharedMaterial == colorMG.greenBubbleMat) {
			color = Colors.Green;
		} else if (rend.sharedMaterial == colorMG.blueBubbleMat) {
			color = Colors.Blue;
		} else if (rend.sharedMaterial == colorMG.purpleBubbleMat) {
			color = Colors.Purple;
		} else if (rend.sharedMaterial == colorMG.whiteBubbleMat) {
			color = Colors.White;
		} else
			// Set as Trapped Fish
			if (rend.sharedMaterial == colorMG.redGoalBubbleMat) {
			color = Colors.Red;
			SetAsGoal();
		} else if (rend.sharedMaterial == colorMG.orangeGoalBubbleMat) {
			color = Colors.Orange;
			SetAsGoal();
		} else if (rend.sharedMaterial == colorMG.yellowGoalBubbleMat) {
			color = Colors.Yellow;
			SetAsGoal();
		} else if (rend.sharedMaterial == colorMG.greenGoalBubbleMat) {
			color = Colors.Green;
			SetAsGoal();
		} else if (rend.sharedMaterial == colorMG.blueGoalBubbleMat) {
			color = Colors.Blue;
			SetAsGoal();
		} else if (rend.sharedMaterial == colorMG.purpleGoalBubbleMat) {
			color = Colors.Purple;
			SetAsGoal();
		} else if (rend.sharedMaterial == colorMG.whiteGoalBubbleMat) {
			color = Colors.White;
			SetAsGoal();
		} else if (rend.sharedMaterial == colorMG.greyGoalBubbleMat) {
			color = Colors.Grey;
			SetAsGoalNonMatch();
		} else
			// Set as Trapped Fish Oiled
			if (rend.sharedMaterial == colorMG.redGoalOilBubbleMat) {
			color = Colors.Red;
			SetAsGoalOil();
		} else if (rend.sharedMaterial == colorMG.orangeGoalOilBubbleMat) {
			color = Colors.Orange;
			SetAsGoalOil();
		} else if (rend.sharedMaterial == colorMG.yellowGoalOilBubbleMat) {
			color = Colors.Yellow;
			SetAsGoalOil();
		} else if (rend.sharedMaterial == colorMG.greenGoalOilBubbleMat) {
			color = Colors.Green;
			SetAsGoalOil();
		} else if (rend.sharedMaterial == colorMG.blueGoalOilBubbleMat) {
			color = Colors.Blue;
			SetAsGoalOil();
		} else if (rend.sharedMaterial == colorMG.purpleGoalOilBubbleMat) {
			color = Colors.Purple;
			SetAsGoalOil();
		} else if (rend.sharedMaterial == colorMG.whiteGoalOilBubbleMat) {
			color = Colors.White;
			SetAsGoalOil();
		} else if (rend.sharedMaterial == colorMG.blackBubbleMat) {
			color = Colors.Black;
		} else {
			// An unrecognised material leaves color unchanged.
			Debug.LogWarning ("Color undefined: " + rend.sharedMaterial);
		}
		// After a goal conversion rend is the child fish mesh, so the snapshot comes from the fish
		// material.
		SetDefaultEmissionColor ();
	}

	public void SetAsGoal () {
		// Swap out the fish bubble mesh few the goal bubble (fish and oil) mesh
		Destroy (GetComponent<MeshFilter> ());
		Destroy (GetComponent<MeshRenderer> ());
		GameObject build = Instantiate (Resources.Load ("Level/TrappedFishMesh") as GameObject);
		build.transform.SetParent (this.transform,false);
        
        // The new mesh is appended as the last child, so it is child 0 only if the bubble had no
        // children before.
        this.rend = this.transform.GetChild(0).GetComponent<MeshRenderer>();
		build.name = "TrappedFishMesh";

		this.name = "BubbleTrappedFish";
		Goal goal = GetComponent<Goal> ();

		// Add a goal script, it will be destoryed if bubble is removed from grid
		if (goal == null) {
			// Added only if absent, so repeated conversions keep a single Goal.
			this.gameObject.AddComponent<Goal> ();
		}
		// Applies the fish material for the current color to the newly created mesh.
		SetNewTrappedColor (color);
	}

	// Changing the mesh to thinner tube end
	public void SetAsTubePlug () {
		string plugName = "BubbleTubePlug";
		GameObject build = Instantiate (Resources.Load ("Level/" + plugName) as GameObject);
		// The plug is placed under the same parent at the same world position.
		build.transform.SetParent (this.transform.parent);
		build.transform.position = this.transform.position;
		build.name = plugName;
		// Deactivated and untagged at once because Destroy only takes effect at frame end, so tag
		// or active lookups in the same frame skip it.
		this.gameObject.SetActive (false);
		this.gameObject.tag = "Untagged";
		Destroy (this.gameObject);
	}

	public void SetAsGoalOil () {
		// SetAsGoal must run first so that rend points at the fish mesh before the oil material is
		// applied.
		SetAsGoal ();
		OilCleanBubble ();
		GetComponent<Matchable> ().oiled = true;
	}

	public void SetAsGoalNonMatch() {
		// Matchable is removed before conversion, so the goal cannot match a color.
		Matchable match = GetComponent<Matchable> ();
		if (match) {
			Destroy (match);
		}
		SetAsGoal ();
		SetNewTrappedColor (Colors.Grey);
	}

	bool ColorMatchesBubbleMat() {
		GetReferences ();
		// True only when one of the six plain bubble materials is paired with its own color, for
		// example blueBubbleMat with Blue.
		if (rend.sharedMaterial == colorMG.redBubbleMat && color == Colors.Red) {
			return true;
		} else if (rend.sharedMaterial == colorMG.orangeBubbleMat && color == Colors.Orange) {
			return true;
		} else if (rend.sharedMaterial == colorMG.yellowBubbleMat && color == Colors.Yellow) {
			return true;
		} else if (rend.sharedMaterial == colorMG.greenBubbleMat && color == Colors.Green) {
			return true;
		} else if (rend.sharedMaterial == colorMG.blueBubbleMat && color == Colors.Blue) {
			return true;
		} else if (rend.sharedMaterial == colorMG.purpleBubbleMat && color == Colors.Purple) {
			return true;
		} else {
			return false;
		}
	}

	public void SetNewPufferColor(ColorType newColor) {
		// Six colors are handled; any other color leaves the puffer's material unchanged.
		GetReferences ();
		color = newColor;

		if (color == Colors.Red) {
			rend.sharedMaterial = colorMG.redPufferMat;
		} else if (color == Colors.Orange) {
			rend.sharedMaterial = colorMG.orangePufferMat;
		} else if (color == Colors.Yellow) {
			rend.sharedMaterial = colorMG.yellowPufferMat;
		} else if (color == Colors.Green) {
			rend.sharedMaterial = colorMG.greenPufferMat;
		} else if (color == Colors.Blue) {
			rend.sharedMaterial = colorMG.bluePufferMat;
		} else if (color == Colors.Purple) {
			rend.sharedMaterial = colorMG.purplePufferMat;
		}
		SetDefaultEmissionColor ();
	}

	// Applies a new fish mesh material to a (bubble) trapped fish mesh
	public void SetNewTrappedColor(ColorType newColor) {
		// Also used on plain bubbles through CleanOiledBubble and SetAsGoal. Grey has a fish
		// material here, unlike in the bubble setter.
		GetReferences ();
		color = newColor;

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
		SetDefaultEmissionColor ();
	}

// ==================================== //
// Colorable Bubble Dimming/Glowing Code
// ==================================== //
	public void GlowOn () {
		// rend.material gives this renderer its own material copy, so the glow does not spread to
		// other bubbles sharing the asset.
		rend.material.SetColor ("_EmissionColor", color.mainColor);
	}

	public void DimOn () {
		rend.material.SetColor ("_EmissionColor", Color.black);
	}

	public void GoTransparent () {
		rend.material.color = color.halfTransColor;
		// Pairs the half-transparent diffuse color with a fixed faint grey emission.
		rend.material.SetColor ("_EmissionColor", new Color(0.15f, 0.15f, 0.15f));
	}

	public void NormalBrightness () {
        // Skips when no renderer is cached, for example after the mesh was destroyed.
        if (rend)
        {
            rend.material.color = Color.white;
            rend.material.SetColor("_EmissionColor", defaultEmissionColor);
        }
	}
}
