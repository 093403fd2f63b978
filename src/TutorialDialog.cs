/*
 * Drives the upgrade tutorial inside a dialog, showing a text panel and an animated pointing hand,
 * both found under GlobalCanvas, next to an upgrade button. Each Show method places the hand, sets
 * the text, starts a hand clip, hides the Done button and shows the panel. The panel is dismissed
 * by a click outside UI elements or when an upgrade starts, which also restores the Done button.
 * Hiding stops the hand at once, while Update fades the panel through the shared fadingOut flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TutorialDialog : MonoBehaviour
{
	bool fadingOut;

	/// <summary>
	/// Places the hand 40 units to the right of the targeted button's position.
	/// </summary>
	Vector3 tutHandOffset = new Vector3(40f, 0f, 0f);
	GameObject tutorialHandGO;
	GameObject tutorialPanelGO;
    GameObject doneButtonGO;

    Animation tutorialHandAnimation;
    Transform abilityUpgradeButtonTrans;
    Transform superBubUpgradeButtonTrans;
	Text tutorialPanelText;

	RectTransform tutorialPanelTrans;

    public Vector2 tutorialPanelPos;

    CanvasGroup tutorialPanelGroup;
    GlobalReferenceManager r;

    void Awake()
    {
    	tutorialPanelGO = GameObject.Find("GlobalCanvas").transform.Find("TutorialPanel").gameObject;
    	tutorialPanelGroup = tutorialPanelGO.GetComponent<CanvasGroup>();
    	tutorialPanelText = tutorialPanelGO.transform.Find("Text").GetComponent<Text>();
    	tutorialPanelTrans = tutorialPanelGO.GetComponent<RectTransform>();

        tutorialHandGO = GameObject.Find("GlobalCanvas").transform.Find("TutorialHand").gameObject;
        tutorialHandAnimation = tutorialHandGO.transform.GetChild(0).GetComponent<Animation>();

        doneButtonGO = transform.Find("DoneButton").gameObject;

        r = FindObjectOfType<GlobalReferenceManager>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Clicks on UI elements, the upgrade button included, do not dismiss the panel.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }
            HideTutorialPanel();
        }

        if (fadingOut)
        {
            // Alpha drops by 1 per second, so a full fade from 1 takes about one second; the panel
            // is then deactivated and reset to opaque for its next showing.
            tutorialPanelGroup.alpha -= 1f * Time.deltaTime;
            if (tutorialPanelGroup.alpha <= 0f)
            {
                fadingOut = false;
                tutorialPanelGO.SetActive(false);
                tutorialPanelGroup.alpha = 1f;
            }
        }
    }

    public void ShowAbilitiesTutorial()
    {
        // Points at the ability at index 1 of the abilities list.
        abilityUpgradeButtonTrans = r.abilitiesMG.abilities[1].UpgradeButton.transform;
        tutorialHandGO.transform.position = abilityUpgradeButtonTrans.position + 
                                            tutHandOffset;
        tutorialPanelText.text = "Abilities make tough levels easier. Let's upgrade one now.";
        StartTutorialHand("tutorialHandChooseAnim");
        doneButtonGO.SetActive(false);
        ShowTutorialPanel();
    }

    public void ShowSuperBubblesTutorial()
    {
        // Finds the first child named SuperBubblePanel, so the hand points at the first row's
        // upgrade button.
        superBubUpgradeButtonTrans = transform.Find("SuperBubblesPanel").
                                               Find("SuperBubblePanel").
                                               Find("UpgradeButton");
        tutorialHandGO.transform.position = superBubUpgradeButtonTrans.position + 
                                            tutHandOffset;
        tutorialPanelText.text = "Puffer Upgrade Unlocked! Make him bigger to pop more bubbles!";
        StartTutorialHand("tutorialHandTouchAnim");
        doneButtonGO.SetActive(false);
        ShowTutorialPanel();
    }

    /// <summary>
    /// Called from SuperBubblesDialog when an upgrade begins.
    /// </summary>
    public void AbilityUpgradeStarted()
    {
        doneButtonGO.SetActive(true);
        HideTutorialPanel();
    }

    void ShowTutorialPanel()
    {
        tutorialPanelTrans.anchoredPosition = tutorialPanelPos;
        tutorialPanelGO.SetActive(true);
        // Alpha is reset and the fade stopped in case a show interrupts a fade midway.
        tutorialPanelGroup.alpha = 1f;
        fadingOut = false;
    }

    public void HideTutorialPanel()
    {
        fadingOut = true;
        StopTutorialHand();
    }

    void StartTutorialHand(string clipToPlay)
    {
        tutorialHandGO.SetActive(true);
        tutorialHandAnimation.Play(clipToPlay);
    }

    /// <summary>
    /// Stops the clip before hiding the hand so it restarts cleanly on the next Play.
    /// </summary>
    void StopTutorialHand()
    {
        tutorialHandAnimation.Stop();
        tutorialHandGO.SetActive(false);
    }

    /// <summary>
    /// Hides the hand and panel immediately, with no fade.
    /// </summary>
    public void ClosingDialog()
    {
        tutorialHandGO.SetActive(false);
        tutorialPanelGO.SetActive(false);
    }
}
