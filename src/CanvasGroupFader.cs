/*
 * Fades a CanvasGroup in over fadeInTime, holds it fully opaque for fullyOpaqueTime, then fades it
 * out and destroys or deactivates the object. OnEnable records the start time and picks either a
 * fade-in or instant opacity, and each Update steps the fade from the time since enabling.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasGroupFader : MonoBehaviour {
	
	public float fadeInTime;
	public float fullyOpaqueTime;
	public float fadeOutTime;
	public bool destroyOnComplete;

	private CanvasGroup canvasGroup;
	private bool fadingIn, fadingOut;
	private float enabledTime, timeSinceEnabled;

	void OnEnable () {

		if (fullyOpaqueTime == 0){
			Debug.LogWarning("need to set fullyOpaqueTime");
		}

		canvasGroup = GetComponent<CanvasGroup>();
		if (!canvasGroup) {
			canvasGroup = gameObject.AddComponent<CanvasGroup>();
		}

		if (fadeInTime > 0) {
			fadingIn = true;
		} else {
			canvasGroup.alpha = 1;
		}
	
		enabledTime = Time.time;
	}
	
	void Update () {
		timeSinceEnabled = (Time.time - enabledTime);
		TryFade();
	}

	void TryFade(){

		if (fadingIn) {
			// Alpha rises by deltaTime/fadeInTime each frame, so with fadeInTime 0.5 it reaches 1
			// after about half a second and is clamped there.
			canvasGroup.alpha += 1/fadeInTime * Time.deltaTime;
			if (canvasGroup.alpha >= 1) {
				canvasGroup.alpha = 1;
				fadingIn = false;
			}
		} else if (fadingOut) {
			canvasGroup.alpha -= 1/fadeOutTime * Time.deltaTime;
			if (canvasGroup.alpha <= 0) {
				canvasGroup.alpha = 0;
				fadingOut = false;
				Complete();
			}
		} else if (timeSinceEnabled > (fadeInTime + fullyOpaqueTime)) {
			fadingOut = true;
		}
	}

	void Complete () {
		if (destroyOnComplete) {
			Destroy(gameObject);
		} else {
			gameObject.SetActive(false);
		}
	}
}
