/*
 * Keeps an energy bar on screen under the current fish, scales its "Bar" child across by current
 * over total, and briefly brightens it on a flash.
 */
using UnityEngine;
using UnityEngine.UI;

public class FishEnergyBar : MonoBehaviour {
	
	private Transform energyBarT;
	private Transform currentFishT;
	private Image barImage;
	private Color defaultColor;
	private Color brightColor;

	private Vector3 offset = new Vector3 (0, -.31f, 0);

	private float lerp;
	private float value;
	private float lastValue;
	private float fullValue = 0f;

    private Camera cam;

	void Awake () {
		cam = Camera.main;

		energyBarT = transform.Find("Bar");
		barImage = energyBarT.GetComponent<Image>();
		defaultColor = barImage.color;
		brightColor = new Color(defaultColor.r,defaultColor.g,defaultColor.b,1);

	}

	public void SetCurrentFish (Transform fishT) {
		currentFishT = fishT;
	}

	public void UpdateBar (float currentValue, float totalValue, bool flash) {
		// A zero total is ignored, so the scale below never divides by zero.
		if (totalValue == 0) return;
		lastValue = Mathf.Lerp(value, lastValue, lerp);
		value = currentValue;
		fullValue = totalValue;

		// For example, 30 of 120 sets the x scale to 0.25.
		energyBarT.localScale = new Vector2 (value/fullValue, 1);

		if (flash) {
			lerp = 1.0f;
		}
	}

	void Update () {
		if (currentFishT) {
			transform.position = cam.WorldToScreenPoint(currentFishT.position + offset);
		}

		if (lerp > 0) {
			// The flash decays at 1.5 per second, so a full flash returns to the default colour in
			// about two-thirds of a second.
			lerp -= Time.deltaTime * 1.5f;
			barImage.color = Color.Lerp(defaultColor, brightColor, lerp);
		}
	}
}
