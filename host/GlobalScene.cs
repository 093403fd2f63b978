// Part of the start (host/). Stands in for the game's first scene (the global one): the managers,
// the HUD and every dialog. Nothing here wakes until the build returns, so inspector fields are set
// freely.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Make;

/// <summary>
/// Handed to Engine.LoadScene as the "Global" builder in GameHost.Start, after Art.Create and
/// Prefabs.Create, so Art.mainTheme, Art.winLoop and Prefabs.speedUpRow already exist when Build
/// reads them.
/// </summary>
static class GlobalScene
{
	public static void Build()
	{
		Go("EventSystem").Add<EventSystem>();
		Go("FPSDisplay").Add<FPSDisplay>();

		// The root UI object: passing null as parent leaves it at the top of the hierarchy, and Ui
		// puts it on layer 5 like every object made with Ui.
		GameObject canvas = Ui("GlobalCanvas", null);

		// HUD: lives, the energy icon, the two dialog buttons and the upgrade timers.
		GameObject hudGO = Ui("Hud", canvas);
		hudGO.Add<CanvasGroup>();
		Hud hud = hudGO.Add<Hud>();
		GameObject livesPanel = Ui("LivesPanel", hudGO);
		Label("LivesText", livesPanel);
		Label("TimeText", livesPanel);
		GameObject energyIcon = Ui("EnergyIcon", hudGO);
		Animation energyAnim = energyIcon.Add<Animation>();
		GameObject dialogButtons = Ui("DialogButtons", hudGO);
		Ui("TimersBin", hudGO);

		// Off() makes it inactive, and tap looks only at active objects, so tap cannot reach this
		// button until the game activates it through r.quitLevelButtonGO.
		GameObject quitLevelButton = Ui("QuitLevelButton", canvas).Off();
		quitLevelButton.Add<Button>();
		quitLevelButton.Add<QuitLevelButton>();

		GameObject tutorialPanel = Ui("TutorialPanel", canvas).Off();
		tutorialPanel.Add<CanvasGroup>();
		tutorialPanel.Add<Button>();
		Text tutorialText = Label("Text", tutorialPanel);

		GameObject tutorialHand = Ui("TutorialHand", canvas).Off();
		// Child 0 plays tutorialHandChooseAnim, tutorialHandTouchAnim and tutorialHandAimHereAnim.
		Ui("Hand", tutorialHand).Add<Animation>();

		GameObject speedUps = Ui("TimerSpeedUpsDialog", canvas).Off();
		// Prefabs.speedUpRow must already be made; with Build running before Prefabs.Create, the
		// field would get whatever the prefab field held, not the row prefab.
		speedUps.Add<TimerSpeedUpsDialog>(d => d.speedUpPrefab = Prefabs.speedUpRow);
		// Builds the path TimerSpeedUpsDialog/TimersScrollList/Viewport/Content; tap accepts any
		// trailing part of such a path, such as "Viewport/Content".
		Ui("Content", Ui("Viewport", Ui("TimersScrollList", speedUps)));
		Ui("SelectedTimerBin", speedUps);
		CloseButton("CloseButton", speedUps);

		GameObject loadingPanel = Ui("LoadingPanel", canvas).Off();
		Label("Text", loadingPanel, "Loading...");

		GameObject startLevel = Ui("StartLevelDialog", canvas).Off();
		startLevel.Add<Image>(i => i.color = new Color(0f, 0f, 0f, 0.6f));
		Dialog startDialog = startLevel.Add<Dialog>();
		StartLevelDialog startLevelDLG = startLevel.Add<StartLevelDialog>();
		GameObject startPanel = Ui("Panel", startLevel);
		Label("StartLevelText", startPanel);
		Label("LevelGoalLine1Text", startPanel);
		Label("LevelGoalLine2Text", startPanel);
		Ui("IconsList", startPanel);
		GameObject startButtons = Ui("Buttons", startPanel);
		// Back calls StartLevelDialog.BackToMap, while Play at 516 only calls the generic
		// Dialog.CloseTheDialog on the same object.
		ButtonTo("BackButton", startButtons, startLevelDLG, "BackToMap");
		ButtonTo("PlayButton", startButtons, startDialog, "CloseTheDialog");

		// WinDialog and LoseDialog require XPEarnedDialog, which AddComponent adds first.
		GameObject win = Ui("WinDialog", canvas).Off();
		WinDialog winDLG = win.Add<WinDialog>();
		GameObject winPanel = Ui("Panel", win);
		Label("LevelCompleteText", winPanel);
		Label("FishUsedText", winPanel);
		Label("Text", Ui("EarnedLifePanel", winPanel), "+1 Life");
		Label("PlayerXPText", winPanel);
		Label("XPAddedText", winPanel);
		GameObject winButtons = Ui("Buttons", win);
		ButtonTo("NextLevelButton", winButtons, winDLG, "NextLevelButtonTapped");
		ButtonTo("ExitToMapButton", winButtons, winDLG, "ExitToMapButtonTapped");

		GameObject lose = Ui("LoseDialog", canvas).Off();
		LoseDialog loseDLG = lose.Add<LoseDialog>();
		GameObject losePanel = Ui("Panel", lose);
		Label("OutOfText", losePanel);
		Label("PlayerXPText", losePanel);
		Label("XPAddedText", losePanel);
		// Retry and BackToMap sit directly under LoseDialog, not under a Buttons child as in
		// WinDialog, so their paths are LoseDialog/RetryButton and LoseDialog/BackToMapButton.
		ButtonTo("RetryButton", lose, loseDLG, "RetryLevel");
		ButtonTo("BackToMapButton", lose, loseDLG, "BackToMap");

		GameObject lives = Ui("LivesDialog", canvas).Off();
		lives.Add<LivesDialog>();
		GameObject livesPanelDLG = Ui("Panel", lives);
		Label("LivesLeftText", livesPanelDLG);
		Label("InTimeText", livesPanelDLG);
		CloseButton("CloseButton", lives);

		GameObject moreLevels = Ui("MoreLevelsDialog", canvas).Off();
		Label("Text", moreLevels, "More levels coming soon!");
		CloseButton("CloseButton", moreLevels);

		GameObject skip = Ui("SkipBFLevelsDialog", canvas).Off();
		SkipBFLevelsDialog skipDLG = skip.Add<SkipBFLevelsDialog>();
		Label("Text", skip, "Start at level 1, or skip ahead to level 5?");
		ButtonTo("SkipButton", skip, skipDLG, "SkipButtonTapped");
		ButtonTo("StartButton", skip, skipDLG, "StartButtonTapped");

		// Upgrade dialogs: TutorialDialog on the same object; the DoneButton directly under it.
		GameObject abilities = Ui("AbilitiesDialog", canvas).Off();
		AbilitiesDialog abilitiesDLG = abilities.Add<AbilitiesDialog>(d => { d.greenToGo = Color.green; d.redNoGo = Color.red; });
		abilities.Add<TutorialDialog>(t => t.tutorialPanelPos = new Vector2(0f, 300f));
		GameObject abilitiesPanel = Ui("AbilitiesPanel", abilities);
		Ui("Header", abilitiesPanel);
		// Three rows, AbilityRow1 to AbilityRow3, whose upgrade buttons pass the zero-based i. For
		// example, AbilityRow2/Columns/UpgradeButton calls LevelUpButtonTapped(1).
		for (int i = 0; i < 3; i++) {
			GameObject row = Ui("AbilityRow" + (i + 1), abilitiesPanel);
			Label("AbilityLabel", row);
			GameObject columns = Ui("Columns", row);
			GameObject property = Ui("PropertyColumn", columns);
			Label("currentLabel", property);
			Label("newLabel", property);
			GameObject value = Ui("ValueColumn", columns);
			Label("AbilityValueText", value);
			Label("AbilityValueAfterText", value);
			ButtonTo("UpgradeButton", columns, abilitiesDLG, "LevelUpButtonTapped", i);
			Label("UpgradingText", columns, "Upgrading...");
		}
		Label("PlayerExperiencePointsText", abilities);
		Label("ExperiencePointsNeededText", abilities);
		CloseButton("DoneButton", abilities);

		GameObject superBubbles = Ui("SuperBubblesDialog", canvas).Off();
		SuperBubblesDialog superBubblesDLG = superBubbles.Add<SuperBubblesDialog>();
		superBubbles.Add<TutorialDialog>(t => t.tutorialPanelPos = new Vector2(0f, 300f));
		GameObject superBubblesPanel = Ui("SuperBubblesPanel", superBubbles);
		// Four panels with the same name give identical paths, so only tap's index N tells their
		// buttons apart. Panel i shows SuperBubbleName(i) and passes i; i = 2 shows "Hammerhead"
		// and calls StartUpgradingSuperBubble(2).
		for (int i = 0; i < 4; i++) {
			GameObject panel = Ui("SuperBubblePanel", superBubblesPanel);
			Ui("SuperBubbleImage", panel).Add<Image>();
			Label("NameText", panel, SuperBubbleName(i));
			Label("SuperBubbleLevelText", panel);
			Label("PowerText", panel);
			Label("UpgradingText", panel, "Upgrading...");
			ButtonTo("UpgradeButton", panel, superBubblesDLG, "StartUpgradingSuperBubble", i);
		}
		CloseButton("DoneButton", superBubbles);

		GameObject unlocked = Ui("SuperBubbleUnlockedDialog", canvas).Off();
		SuperBubbleUnlockedDialog unlockedDLG = unlocked.Add<SuperBubbleUnlockedDialog>();
		GameObject unlockedPanel = Ui("Panel", unlocked);
		Label("SuperBubbleNameText", unlockedPanel);
		Label("DescriptionText", unlockedPanel);
		Ui("Icon", unlockedPanel).Add<Image>();
		CloseButton("CloseButton", unlocked);

		GameObject notification = Ui("NotificationPanel", canvas).Off();
		Label("Text", notification);

		// Only a bare UI object here; its Button and binding are added at the end, once r.levelMG
		// exists.
		GameObject debugComplete = Ui("DebugCompleteLevelButton", canvas).Off();

		// The managers, made last so that the canvas is in place when GameSceneManager.Awake (the
		// last component) loads Map and Levels. SaveLoad wakes first: LivesManager.Awake reads it.
		GameObject managers = Go("Managers", null, "GlobalManagers");
		managers.Add<SaveLoad>();
		// Each manager is added to this one object and stored in the reference manager as it is
		// made, so the component order here is also their wake order.
		GlobalReferenceManager r = managers.Add<GlobalReferenceManager>();
		r.levelMG = managers.Add<LevelManager>();
		managers.Add<DevOptions>();
		r.livesMG = managers.Add<LivesManager>();
		r.abilitiesMG = managers.Add<AbilitiesManager>();
		r.superBubblesMG = managers.Add<SuperBubblesManager>();
		r.upgradeablesMG = managers.Add<UpgradeablesManager>();
		r.dialogMG = managers.Add<DialogManager>();
		r.notificationMG = managers.Add<NotificationManager>();
		// The main theme plays on a loop at half volume from this source, and MusicManager below
		// gets both clips.
		managers.Add<AudioSource>(a => { a.clip = Art.mainTheme; a.loop = true; a.volume = 0.5f; });
		r.musicMG = managers.Add<MusicManager>(m => { m.mainTheme = Art.mainTheme; m.winLoop = Art.winLoop; });
		managers.Add<TimerSpeedUpsManager>();
		r.gameSceneMG = managers.Add<GameSceneManager>();

		// These late assignments still reach the components before they wake, because nothing in
		// the scene wakes until Build returns.
		r.hud = hud;
		r.startLevelDLG = startLevelDLG;
		r.superBubblesUnlockedDLG = unlockedDLG;
		r.abilitiesDLG = abilitiesDLG;
		r.superBubblesDLG = superBubblesDLG;
		r.energyIconAnim = energyAnim;
		r.tutorialText = tutorialText;
		r.tutorialPanelGO = tutorialPanel;
		r.abilitiesDialogGO = abilities;
		r.superBubblesDialogGO = superBubbles;
		// These HUD buttons are made here and not with the HUD, because their target r.dialogMG is
		// added only at 619.
		r.abilitiesHudButtonGO = ButtonTo("AbilitiesHudButton", dialogButtons, r.dialogMG, "ToggleAbilitiesDialog");
		r.superBubHudButtonGO = ButtonTo("SuperBubHudButton", dialogButtons, r.dialogMG, "ToggleSuperBubblesDialog");
		r.quitLevelButtonGO = quitLevelButton;
		r.dialogButtonsGO = dialogButtons;
		r.livesDialogGO = lives;
		r.moreLevelsDialogGO = moreLevels;
		r.loadingPanelGO = loadingPanel;
		r.winDialogGO = win;
		r.loseDialogGO = lose;
		r.notificationPanelGO = notification;
		r.skipBFLevelsDialogGO = skip;
		r.debugCompleteLevelButtonGO = debugComplete;

		// Bindings to the managers, now that they exist.
		livesPanel.Add<Button>();
		// Tapping the lives panel on the HUD shows LivesDialog by calling SetActive(true) on that
		// object.
		livesPanel.Add<OnClickCall>(c => c.Set(lives, "SetActive", true));
		notification.Add<Button>();
		notification.Add<OnClickCall>(c => c.Set(r.notificationMG, "HideNotificationPanel"));
		debugComplete.Add<Button>();
		// A debug shortcut that reports the current level as completed to LevelManager.
		debugComplete.Add<OnClickCall>(c => c.Set(r.levelMG, "CurrentLevelCompleted"));
	}

	/// <summary>A Close or Done button directly under its dialog: CloseDialogButton sends the dialog
	/// ClosingDialog and hides it.</summary>
	static GameObject CloseButton(string name, GameObject dialog)
	{
		// Made directly under the dialog, so a path like "AbilitiesDialog/DoneButton" finds it.
		GameObject go = Ui(name, dialog);
		// tap checks for a Button first and invokes its OnClick; without one it would need an
		// enabled collider and would get mouse messages instead.
		go.AddComponent<Button>();
		CloseDialogButton close = go.Add<CloseDialogButton>();
		go.Add<OnClickCall>(c => c.Set(close, "CloseTheDialog"));
		return go;
	}

	static string SuperBubbleName(int i)
	{
		// Only indexes 0 to 3 are valid, matching the four panels built at 584; any other index
		// throws.
		string[] names = { "Puffer", "DoubleFish", "Hammerhead", "Rainbow" };
		return names[i];
	}
}
