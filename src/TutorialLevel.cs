/*
 * Runs the in-level tutorial, choosing text and hand animations by this GameObject's exact name,
 * such as the "(Clone)" names of instantiated prefabs. LevelStarted schedules ShowTutorial half a
 * second later. ShowTutorial fills the shared GlobalCanvas panel and hand, and levels with two
 * messages step through them with shownOne and shownTwo. forceTimer stops clicks from dismissing
 * anything for a short time after each message. While the hand is animating, Update moves it over
 * a per-level world point each frame. Hiding fades the panel and zooms the level camera out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TutorialLevel : MonoBehaviour 
{
	bool animatingHand, fadingOut;
	/// <summary>
	/// Two-step progress for levels that have a second message; once both are set, hiding fades
	/// normally.
	/// </summary>
	bool shownOne, shownTwo;

	/// <summary>
	/// Seconds left before clicks may dismiss the panel or hand.
	/// </summary>
	float forceTimer;

	/// <summary>
	/// World offset added to the hand's target. Only the LearnToSwimAndWin branch sets it, so
	/// elsewhere it stays zero and the LearnToDrop hand points at the world origin.
	/// </summary>
	Vector2 lvOneHandOffset;
    GameObject tutorialHandGO, tutorialPanelGO;
    Animation tutorialHandAnimation;
	Transform fishStart;
	Text tutorialPanelText;

	RectTransform tutorialPanelTrans;

	public Vector2 tutorialPanelPos;

	CanvasGroup tutorialPanelGroup;
	LevelReferencesManager lr;
	GlobalReferenceManager r;

	/// <summary>
	/// After each message is shown, clicks are ignored for one second.
	/// </summary>
	float forceDuration = 1f;

    void Awake()
    {
    	GameObject levelManagers = GameObject.Find("LevelManagers");

    	lr = levelManagers.GetComponent<LevelReferencesManager>();
    	r = FindObjectOfType<GlobalReferenceManager>();

    	GameObject globalCanvas = GameObject.Find("GlobalCanvas");
    	// GlobalCanvas may be absent, so the panel and hand stay null and the later null checks
    	// skip them.
    	if (globalCanvas)
    	{
	    	tutorialPanelGO = globalCanvas.transform.Find("TutorialPanel").gameObject;
	    	tutorialHandGO = globalCanvas.transform.Find("TutorialHand").gameObject;
		}

    	if (tutorialPanelGO)
    	{
	    	tutorialPanelGroup = tutorialPanelGO.GetComponent<CanvasGroup>();
	    	tutorialPanelText = tutorialPanelGO.transform.Find("Text").GetComponent<Text>();
	    	tutorialPanelTrans = tutorialPanelGO.GetComponent<RectTransform>();
		}

		if (tutorialHandGO)
		{
        	tutorialHandAnimation = tutorialHandGO.transform.GetChild(0).GetComponent<Animation>();
		}

		fishStart = transform.Find("FishCatchers").Find("FishCatcher");
    }

    void OnEnable()
    {
    	// A large value blocks click dismissal until ShowTutorial resets it to forceDuration.
    	forceTimer = 1000f;

    	if (r)
    	{
	    	// The panel's Button can also dismiss it; every enable adds another listener, and
	    	// OnDestroy clears every listener on that button.
	    	r.tutorialPanelGO.GetComponent<Button>().onClick.AddListener(() =>
	    	{
	    		HideTutorialPanel();
	    	});
	    }
    }

	void OnDestroy()
	{
	    r.tutorialPanelGO.GetComponent<Button>().onClick.RemoveAllListeners();
	}

    void Update()
    {

    	// Counts down until it reaches zero or below, then stays there.
    	if (forceTimer > 0)
    	{
    		forceTimer -= Time.deltaTime;
    	}

    	// Panel and hand are dismissed separately, so one click can do both.
    	if (tutorialPanelGO && 
    		tutorialPanelGO.activeInHierarchy && 
    		Input.GetMouseButtonDown(0) && 
    		forceTimer <= 0)
    	{
    		HideTutorialPanel();
    	}

    	if (tutorialHandGO && 
    		tutorialHandGO.activeInHierarchy &&
    		Input.GetMouseButtonDown(0) && 
    		forceTimer <= 0)
    	{
    		StopTutorialHand();
    	}

    	// Recomputed every frame so the hand stays over its target if the camera or the target
    	// moves; WorldToScreenPoint converts the world point to screen space for the UI hand.
    	if (animatingHand)
    	{
    		// Names must match exactly; LearnStarfish, LearnOnFire, LearnFarther and LearnOil have
    		// no "(Clone)" suffix.
    		if (gameObject.name == "LearnToSwimAndWin(Clone)")
    		{
    			tutorialHandGO.transform.position =
    				Camera.main.WorldToScreenPoint(fishStart.position + 
    											   (Vector3)lvOneHandOffset);
    		}
    		else if (gameObject.name == "LearnToSwap(Clone)")
    		{
    			tutorialHandGO.transform.position =
    				Camera.main.WorldToScreenPoint(lr.fishMG.lastReservedFish.transform.position + 
    											   (Vector3)lvOneHandOffset);
    		}
    		else if (gameObject.name == "LearnToDrop(Clone)")
    		{
    			tutorialHandGO.transform.position =
    				Camera.main.WorldToScreenPoint(lvOneHandOffset);
    		}
    		else if (gameObject.name == "LearnGravity(Clone)")
    		{
    			tutorialHandGO.transform.position =
    				Camera.main.WorldToScreenPoint(new Vector3(-0.5f, 2.25f, 0f));
    		}
    		else if (gameObject.name == "LearnStarfish")
    		{
    			// Grid position seven bubble radii to the right and nine rows down.
    			tutorialHandGO.transform.position = 
    			  Camera.main.WorldToScreenPoint(new Vector3(Layout.bubbleRad * 7f,
    			  											 Layout.rowHeight * -9f, 
    			  											 0f));
    		}
    	}

    	// Same fade as TutorialDialog: one unit of alpha per second, then the panel is deactivated
    	// and reset to opaque.
    	if (fadingOut && tutorialPanelGroup)
    	{
    		tutorialPanelGroup.alpha -= 1f * Time.deltaTime;
    		if (tutorialPanelGroup.alpha <= 0f)
    		{
    			fadingOut = false;
    			tutorialPanelGO.SetActive(false);
    			tutorialPanelGroup.alpha = 1f;
    		}
    	}
    }

    public void LevelStarted()
    {
    	// Invoke calls the method by name after 0.5 seconds.
    	Invoke("ShowTutorial", 0.5f);
    }

    void ShowTutorial()
    {
    	// Every call restarts the one-second lock, the second message included; a name with no
    	// branch still resets it.
    	forceTimer = forceDuration;
    	if (gameObject.name == "LearnToSwimAndWin(Clone)")
    	{
    		if (!shownOne)
    		{
	    		// Aims the hand 1.65 units above the fish catcher.
	    		lvOneHandOffset = new Vector2(0f, 1.65f);
	    		// The hand stops by itself after 20 seconds, or sooner on a click once the lock
	    		// has expired.
	    		StartTutorialHand("tutorialHandAimHereAnim", 20f);
	    		tutorialPanelText.text = "Hold to aim. Release to Swim.";
	    		ShowTutorialPanel();
	    		shownOne = true;
	    	}
    		else if (!shownTwo)
    		{
	    		tutorialPanelText.text = "Free all fish to win.";
	    		ShowTutorialPanel();
	    		shownTwo = true;
	    	}
    	}
    	else if (gameObject.name == "LearnToMatchSameColors(Clone)")
    	{
    		if (!shownOne)
    		{
	    		tutorialPanelText.text = "Match same colors to pop.";
	    		ShowTutorialPanel();
	    		shownOne = true;
	    	}
    		else if (!shownTwo)
    		{
	    		tutorialPanelText.text = "Different colors get stuck.";
	    		ShowTutorialPanel();
	    		shownTwo = true;
	    	}
    	}
    	else if (gameObject.name == "LearnTwoOrMoreToPop(Clone)")
    	{
    		tutorialPanelText.text = "Need two or more same color bubbles to pop!";
    		ShowTutorialPanel();
    	}
    	else if (gameObject.name == "LearnToSwap(Clone)")
    	{
    		tutorialPanelText.text = "Swap for a better color!";
    		ShowTutorialPanel();
    		StartTutorialHand("tutorialHandAimHereAnim", 20f);
    	}
    	else if (gameObject.name == "LearnToDrop(Clone)")
    	{
    		tutorialPanelText.text = "Detach bubbles from water line to drop them!";
    		StartTutorialHand("tutorialHandAimHereAnim", 20f);
    		ShowTutorialPanel();
    	}
    	else if (gameObject.name == "LearnToBounce(Clone)")
    	{
    		tutorialPanelText.text = "Bounce off sides to reach more!";
    		// Screen coordinates at the left edge, mid-height; Update has no branch for this name,
    		// so the hand stays there.
    		tutorialHandGO.transform.position = new Vector3(0f, Screen.height * 0.5f, 0f);
    		StartTutorialHand("tutorialHandAimHereAnim", 20f);
    		ShowTutorialPanel();
    	}
    	else if (gameObject.name == "LearnToPan(Clone)")
    	{
    		tutorialPanelText.text = "Swipe along the sides to view higher or lower.";
    		ShowTutorialPanel();
    		StartTutorialHand("tutorialHandChooseAnim", 4.5f);
    		RectTransform handRect = tutorialHandGO.GetComponent<RectTransform>();
    		// Set after StartTutorialHand, placing the hand at 94% of the screen width,
    		// mid-height, beside the area to swipe.
    		handRect.position = new Vector3(Screen.width * 0.94f, 
    		                                Screen.height * 0.5f, 
    		                                0f);
    	}
    	else if (gameObject.name == "LearnGravity(Clone)")
    	{
    		if (!shownOne)
    		{
	    		tutorialPanelText.text = "Fish out of water feel gravity.";
	    		ShowTutorialPanel();
	    		shownOne = true;
	    	}
    		else if (!shownTwo)
    		{
	    		tutorialPanelText.text = "Use the arc of gravity by aiming above.";
	    		ShowTutorialPanel();
	    		StartTutorialHand("tutorialHandAimHereAnim", 4.5f);
	    		shownTwo = true;
	    	}
    	}
    	else if (gameObject.name == "LearnOnFire")
    	{
    		if (!shownOne)
    		{
	    		tutorialPanelText.text = "Make a match: Fish is \"On Fire!\" ";
	    		ShowTutorialPanel();
	    		shownOne = true;
	    	}
    		else if (!shownTwo)
    		{
	    		tutorialPanelText.text = "\"On Fire\" fish keep matching til bounce meter's out.";
	    		ShowTutorialPanel();
	    		shownTwo = true;
	    	}
    	}
    	else if (gameObject.name == "LearnFarther")
    	{
    		tutorialPanelText.text = "Aim farther to go farther!";
    		ShowTutorialPanel();
    	}
    	else if (gameObject.name == "LearnStarfish")
    	{
    		tutorialPanelText.text = "Swim to different Starfish to improve your angle.";
    		StartTutorialHand("tutorialHandAimHereAnim", 15f);
    		ShowTutorialPanel();
    	}
    	else if (gameObject.name == "LearnOil")
    	{
    		tutorialPanelText.text = "Match Oil bubbles twice to pop them.";
    		ShowTutorialPanel();
    		// Zooms toward the height of an oiled bubble, or height 0 if none is found.
    		lr.levelCamera.ZoomInOn(new Vector3(0f, OiledPos().y, -6.5f));
    	}
    	else if (gameObject.name == "UnlockPufferLevel2(Clone)")
    	{
    		tutorialPanelText.text = "Hit the puffer with any color to free him.";
    		ShowTutorialPanel();
    	}
    	else if (gameObject.name == "LearnTubes(Clone)")
    	{
    		tutorialPanelText.text = "Reach the plugs to stop the pollution.";
    		ShowTutorialPanel();
    	}
    	else if (gameObject.name == "LearnGreyFish(Clone)")
    	{
    		tutorialPanelText.text = "Greyfish don't match. Pop bubbles they're stuck to.";
    		ShowTutorialPanel();
    	}
    }

    void ShowTutorialPanel()
    {
    	// Unlike the fade in Update, this does not clear fadingOut, so a show during a fade still
    	// fades out.
    	tutorialPanelTrans.anchoredPosition = tutorialPanelPos;
    	tutorialPanelGO.SetActive(true);
    	tutorialPanelGroup.alpha = 1f;
    }

    public void HideTutorialPanel()
    {
    	// In a two-message level, the first dismissal shows the second message instead of fading.
    	// For LearnToSwimAndWin, the click after the first lock shows "Free all fish to win." and
    	// restarts the lock. This check comes before the lock test, so the panel button can
    	// advance it early.
    	if (shownOne && !shownTwo)
    	{
    		ShowTutorial();
    		return;
    	}
    	// Clicks during the lock do nothing.
    	if (forceTimer > 0)
    	{
    		return;
    	}
    	fadingOut = true;
		// Called on every hide, not only after LearnOil zooms in.
		lr.levelCamera.ZoomOut();
    }

    void StartTutorialHand(string clipToPlay, float animLength)
    {
    	animatingHand = true;
    	tutorialHandGO.SetActive(true);
    	tutorialHandAnimation.Play(clipToPlay);
    	// Schedules the automatic stop after animLength seconds.
    	Invoke("StopTutorialHand", animLength);
    }

    void StopTutorialHand()
    {
    	animatingHand = false;
    	// Null checks cover scenes where GlobalCanvas, and so the hand, was not found.
    	if (tutorialHandAnimation)
    	{
    		tutorialHandAnimation.Stop();
    	}
    	if (tutorialHandGO)
    	{
    		tutorialHandGO.SetActive(false);
    	}
    }

    /// <summary>
    /// Returns the position of the first oiled Matchable found, or Vector3.zero if none is oiled.
    /// </summary>
    Vector3 OiledPos()
    {
    	foreach (Matchable mtch in FindObjectsOfType<Matchable>())
    	{
    		if (mtch.oiled)
    		{
    			return mtch.transform.position;
    		}
    	}
    	return Vector3.zero;
    }
}
