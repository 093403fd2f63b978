/*
 * Fades the HUD's CanvasGroup in or out and deactivates the HUD once a fade-out reaches zero.
 * FadeInHud refreshes both managers' HUD button states before reactivating, so the fade-in starts
 * from current buttons.
 */
using UnityEngine;

public class Hud : MonoBehaviour {
    private GlobalReferenceManager r;
    private bool fadingOut = false;
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Alpha changes by this much per second, so a full fade takes about 1.33 seconds.
    /// </summary>
    private float fadeSpeed = 0.75f;

    void Awake() {
        r = GameObject.FindGameObjectWithTag("GlobalManagers").GetComponent<GlobalReferenceManager>();
        canvasGroup = GetComponent<CanvasGroup>();
    }
    
    void Update() {

        if (canvasGroup.alpha == 1f && fadingOut == false) return;          //faded in
        if (canvasGroup.alpha == 0f && fadingOut == true) {                 //faded out
            gameObject.SetActive(false);
            return;
        }

        if (!fadingOut) {
            canvasGroup.alpha += Time.deltaTime * fadeSpeed;
        }

        if (fadingOut) {
            canvasGroup.alpha -= Time.deltaTime * fadeSpeed;
        }
    }

    public void FadeInHud() {
        r.superBubblesMG.SetHUDButtonState();
        r.abilitiesMG.SetHUDButtonState();
        fadingOut = false;
        gameObject.SetActive(true);

    }

    public void FadeOutHud() {
        fadingOut = true;
    }
}
