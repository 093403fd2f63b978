/*
 * Fades every material of the attached Renderer between three looks: glow (base color restored,
 * emission brightened), dim (grey base, emission halved) and normal (base and emission restored to
 * the values read in Awake). GlowOn, DimOn and SetDefaultColors each snapshot the current colors
 * and clear the other modes. Update then advances one shared lerp until it reaches 1. Without a
 * Renderer the public methods return at once.
 */
using UnityEngine;

public class Glowable : MonoBehaviour
{
	Color[] defaultColor;
	Color[] defaultEmissionColor;
	Color[] glowColor;
	Color[] dimEmissionColor;
	Color dimColor;
	Color[] startingColor;
	Color[] startingEmissionColor;

	Renderer rend;
	int numMats;
	bool glowing = false;
	bool dimming = false;
	bool normaling = false;
	float lerpVal = 0;
	float lerpTime = 0;


	private void Awake() 
	{
		rend = GetComponent<Renderer>();
		if (!rend) {
			Debug.LogWarning("Object not glowable w/o rend.");
			return;
		}
		numMats = rend.materials.Length;
		defaultColor = new Color[numMats];
		defaultEmissionColor = new Color[numMats];
		glowColor = new Color[numMats];
		dimEmissionColor = new Color[numMats];
		startingColor = new Color[numMats];
		startingEmissionColor = new Color[numMats];
		for (int i=0; i<numMats; i++) {
			defaultColor[i] = rend.materials[i].color;
			defaultEmissionColor[i] = rend.materials[i].GetColor("_EmissionColor");
			// Glow adds 0.25 to each emission channel and dim halves it. Emission (0.2, 0.4, 0)
			// gives glow (0.45, 0.65, 0.25) and dim (0.1, 0.2, 0).
			glowColor[i] = new Color(defaultEmissionColor[i].r+0.25f, defaultEmissionColor[i].g+0.25f, 
										defaultEmissionColor[i].b+0.25f);
			dimEmissionColor[i] = new Color(defaultEmissionColor[i].r*0.5f, defaultEmissionColor[i].g*0.5f, 
										defaultEmissionColor[i].b*0.5f);
		}
		dimColor = new Color(0.33f,0.33f,0.33f);
	}

	void Update () {
		if (dimming) {
			// lerpVal grows by the fraction of the fade time that passed this frame. With a time
			// of 0 the step is infinite, so the fade finishes on the first frame.
			lerpVal += Time.deltaTime/lerpTime;
			if (lerpVal >= 1) {
				lerpVal = 1;
				dimming = false;
			}
			for (int i=0; i<numMats; i++) {
				rend.materials[i].color = Color.Lerp(startingColor[i], dimColor, lerpVal);
				rend.materials[i].SetColor("_EmissionColor", Color.Lerp(startingEmissionColor[i], dimEmissionColor[i], lerpVal));
			}
		} else if (glowing) {
			lerpVal += Time.deltaTime/lerpTime;
			if (lerpVal >= 1) {
				lerpVal = 1;
				glowing = false;
			}
			for (int i=0; i<numMats; i++) {
				// Glowing returns the base color to its default while only the emission goes past
				// its default, to the brightened value.
				rend.materials[i].color = Color.Lerp(startingColor[i], defaultColor[i], lerpVal);
				rend.materials[i].SetColor("_EmissionColor", Color.Lerp(startingEmissionColor[i], glowColor[i], lerpVal));
			}
		} else if (normaling) {
			lerpVal += Time.deltaTime/lerpTime;
			if (lerpVal >= 1) {
				lerpVal = 1;
				normaling = false;
			}
			for (int i=0; i<numMats; i++) {
				rend.materials[i].color = Color.Lerp(startingColor[i], defaultColor[i], lerpVal);
				rend.materials[i].SetColor("_EmissionColor", Color.Lerp(startingEmissionColor[i], defaultEmissionColor[i], lerpVal));
			}
		}
	}

	public void GlowOn(float time)
	{
		if (!rend) {
			return;
		}
		lerpTime = time;
		SetLerpStartValues();
		glowing = true;
	}

	public void DimOn(float time)
	{
		if (!rend) {
			return;
		}
		lerpTime = time;
		SetLerpStartValues();
		dimming = true;
	}

	public void SetDefaultColors(float time) 
	{
		if (!rend) {
			return;
		}
		lerpTime = time;
		SetLerpStartValues();
		normaling = true;
	}

	/// <summary>
	/// Starting from the current colors lets a new fade begin partway through another without a
	/// jump. Clearing all three flags means only the caller's mode runs next.
	/// </summary>
	private void SetLerpStartValues() 
	{
		lerpVal = 0;
		for (int i=0; i<numMats; i++) {
			startingColor[i] = rend.materials[i].color;
			startingEmissionColor[i] = rend.materials[i].GetColor("_EmissionColor");
		}
		normaling = false;
		dimming = false;
		glowing = false;
	}
}
