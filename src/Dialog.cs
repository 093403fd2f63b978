/*
 * Animates a dialog opening. ShowDialog resets the timer, shrinks the "Panel" child and activates
 * the object, and Update then eases the panel scale and the backdrop alpha together over
 * lerpLength seconds. Closing sends ClosingDialog to this object's components before it is
 * deactivated.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dialog : MonoBehaviour {
	private Transform panelT;

	private bool scalingUp;
	private float currentLerpTime;
	private float lerpLength = 0.175f;
	private float startingScale = 0.25f;

	private Image blackImage;
	private Color defaultBlack;
	private Color transBlack = new Color(0, 0, 0, 0);
	
    private void SetRefs() {
		panelT = transform.Find("Panel");
		blackImage = GetComponent<Image>();
		defaultBlack = blackImage.color;
    }

	void Update () {

		if (scalingUp == true) {
						//Add my current time to my lerp time
						currentLerpTime += Time.deltaTime;

						float percentageComplete = currentLerpTime / lerpLength; 

						// Sine easing: a linear progress of 0.5 becomes about 0.71, so growth is
						// quick at first and slows toward full size.
						percentageComplete = Mathf.Sin(percentageComplete * Mathf.PI * 0.5f);

						SetPanelLerpScale(percentageComplete);
						SetBlackAlpha(percentageComplete);

						//if my percentage is 100%, stop the lerping
						if (currentLerpTime >= lerpLength) {
								scalingUp = false;
						}
			}
	}

	void SetBlackAlpha (float t) {
		blackImage.color = Color.Lerp(transBlack, defaultBlack, t);
	}

	void SetPanelLerpScale (float t) {
		panelT.localScale = Vector3.one * Mathf.Lerp(startingScale, 1, t);
	}

	public void ShowDialog () {
		// SetRefs has to come before SetPanelLerpScale, which uses panelT, and it runs here while
		// the object may still be inactive.
		SetRefs();
		currentLerpTime = 0f; //Reset to 0
		scalingUp = true;

		SetPanelLerpScale(0f);
		gameObject.SetActive(true);
	}

	public void CloseTheDialog () {
		SendMessage("ClosingDialog", SendMessageOptions.DontRequireReceiver);
		gameObject.SetActive(false);
	}
}
