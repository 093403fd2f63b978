using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What grows around the levels, played as a player: XP and abilities, super bubbles, upgrade
/// timers and their speed-ups, tutorials, notifications, music and sound, and the save.
/// </summary>
public class ProgressionTests
{
	static GlobalReferenceManager R => GameObject.FindGameObjectWithTag("GlobalManagers").GetComponent<GlobalReferenceManager>();
	static Upgradeable Ability(int i) => R.abilitiesMG.abilities[i];
	static Upgradeable Puffer => R.superBubblesMG.superBubs[0];

	/// <summary>A game whose save holds what a player earned earlier (the welcome talk done),
	/// started again.</summary>
	static Player SavedGame(int levelsCompleted, int xp = 0, int pufferLevel = 0)
	{
		Player player = Player.NewGame();
		SaveLoad.saveLoad.SaveBool("OffPathNPCCompleteWelcomeDC", true);
		SaveLoad.saveLoad.SaveInt("OnPathLvCompletedTo", levelsCompleted);
		if (xp > 0)
			SaveLoad.saveLoad.SaveInt("XPoints", xp);
		if (pufferLevel > 0)
			SaveLoad.saveLoad.SaveInt("PufferCompleted", pufferLevel);
		return player.Restart();
	}

	/// <summary>Aims the loaded fish at a direction (degrees, 90 = straight up) at full force and
	/// lets the shot run.</summary>
	static void ShootAtAngle(Player player, float degrees, float seconds = 4f)
	{
		Player.Thing fish = player.LoadedFish();
		float rad = degrees * Mathf.Deg2Rad;
		player.Do(Player.Point("press", fish.x, fish.y),
			Player.Point("move", fish.x + 3f * Mathf.Cos(rad), fish.y + 3f * Mathf.Sin(rad)),
			"wait 0.2", "release", "wait " + seconds.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>The bonus level (MapButtonLevelSpecial): three reds around the red trapped fish, three
	/// yellows at the left, blues at the right. Its first fish is yellow, the next ones red.</summary>
	static void OpenBonusLevel(Player player)
	{
		player.Do("tap MapButtonLevelSpecial", "wait 1", "tap PlayButton", "wait 2");
	}

	/// <summary>Yellow pops the yellows, then red pops the reds and with them the trapped fish.</summary>
	static void WinBonusLevel(Player player)
	{
		OpenBonusLevel(player);
		ShootAtAngle(player, 105f);
		ShootAtAngle(player, 110f);
	}

	static string TimerText(string shown, string child)
	{
		string line = shown.Split('\n').FirstOrDefault(l => l.Contains("SkippableTimer(Clone)/" + child + " = "));
		return line?.Substring(line.IndexOf(" = ") + 3);
	}

	// ---- XP and abilities -----------------------------------------------------------------------

	[Fact]
	public void XpWonInALevelOpensAnAbilityUpgradeWhoseEndRaisesTheLaunchForceCap()
	{
		Player player = SavedGame(3, xp: 5100);
		Assert.False(R.abilitiesHudButtonGO.activeSelf);

		WinBonusLevel(player);
		int xp = SaveLoad.saveLoad.LoadInt("XPoints");
		Assert.True(xp > 5200, "XP " + xp);

		string shown = player.Do("tap SuperBubbleUnlockedDialog/CloseButton", "tap ExitToMapButton", "show");
		Assert.Contains("AbilitiesDialog/PlayerExperiencePointsText = " + xp, shown);
		Assert.Contains("AbilityRow1/Columns/ValueColumn/AbilityValueText = 100", shown);
		Assert.Contains("AbilityRow1/Columns/ValueColumn/AbilityValueAfterText = 102", shown);
		Assert.Contains("TutorialPanel/Text = Abilities make tough levels easier.", shown);

		shown = player.Do("tap AbilityRow1/Columns/UpgradeButton", "show");
		Assert.Equal("Faster Fish lv. 2", TimerText(shown, "UpgradingText"));
		Assert.StartsWith("23m ", TimerText(shown, "ProgressMeter/TimeRemainingText"));
		Assert.Contains("AbilityRow1/Columns/UpgradingText = Upgrading...", shown);
		Assert.DoesNotContain("AbilityRow2/Columns/UpgradeButton", shown);

		// The 40 minute speed-up (the fourth Use button) ends the 24 minute upgrade.
		shown = player.Do("tap AbilitiesDialog/DoneButton", "tap SkippableTimer(Clone)", "tap UseBuyButton 4", "wait 0.1", "show");
		Assert.Equal(2, Ability(0).level);
		Assert.Null(TimerText(shown, "UpgradingText"));
		Assert.Contains("NotificationPanel/Text = Faster Fish Upgrade Complete!", shown);

		// In play the fish's launch force now caps at level 2's 101 instead of 100.
		player.Do("tap TimerSpeedUpsDialog/CloseButton");
		player.PlayLevel(1);
		Player.Thing fish = player.LoadedFish();
		player.Do(Player.Point("press", fish.x, fish.y), Player.Point("move", fish.x, fish.y + 8f), "wait 0.1");
		Assert.Equal(101f, UnityEngine.Object.FindObjectOfType<FishManager>().LaunchForce().magnitude, 3);
	}

	[Fact]
	public void AnUpgradeTimerSurvivesARestartAndEndsOnceItsSavedTimeComes()
	{
		Player player = SavedGame(0, xp: 5300);
		DateTime before = DateTime.Now;
		player.Do("tap AbilitiesHudButton", "tap AbilityRow3/Columns/UpgradeButton");
		Assert.True(SaveLoad.saveLoad.LoadBool("More EnergyUpgrading"));
		double secs = (SaveLoad.saveLoad.LoadDateTime("More EnergyUpgradeCompleteDateTime") - before).TotalSeconds;
		Assert.InRange(secs, 1440, 1445);

		// Closed and opened again: the timer is back with its remaining time; one second before
		// the end it has not ended.
		SaveLoad.saveLoad.SaveDateTime("More EnergyUpgradeCompleteDateTime", DateTime.Now.AddSeconds(1.2));
		player = player.Restart();
		string shown = player.Do("show");
		Assert.Equal("More Energy lv. 2", TimerText(shown, "UpgradingText"));
		Assert.Matches("^0m 0[01]s$", TimerText(shown, "ProgressMeter/TimeRemainingText"));
		Assert.Equal(1, Ability(2).level);
		Assert.True(Ability(2).upgrading);

		Thread.Sleep(1300);
		shown = player.Do("wait 0.1", "show");
		Assert.Equal(2, Ability(2).level);
		Assert.False(Ability(2).upgrading);
		Assert.Null(TimerText(shown, "UpgradingText"));
		Assert.Equal(2, SaveLoad.saveLoad.LoadInt("More EnergyCompleted"));
		Assert.False(SaveLoad.saveLoad.LoadBool("More EnergyUpgrading"));

		// A new fish has the level 2 energy.
		player.PlayLevel(1);
		Assert.Equal(31f, UnityEngine.Object.FindObjectsOfType<Fish>().First().startEnergy);
	}

	[Fact]
	public void AnUpgradeThatEndedWhileTheGameWasClosedAddsOneLevelOnTheNextStart()
	{
		Player player = SavedGame(0, xp: 5300);
		player.Do("tap AbilitiesHudButton", "tap AbilityRow2/Columns/UpgradeButton");
		SaveLoad.saveLoad.SaveDateTime("Longer AimUpgradeCompleteDateTime", DateTime.Now.AddSeconds(-60));

		player = player.Restart();
		string shown = player.Do("wait 0.5", "show");
		Assert.Equal(2, Ability(1).level);
		Assert.Equal(2, SaveLoad.saveLoad.LoadInt("Longer AimCompleted"));
		Assert.Null(TimerText(shown, "UpgradingText"));
		Assert.Contains("NotificationPanel/Text = Longer Aim Upgrade Complete!", shown);
	}

	// ---- Super bubbles --------------------------------------------------------------------------

	[Fact]
	public void TheBonusLevelFreesThePufferAndACompletedSpecialLevelOpensItsUpgrade()
	{
		// Level 4 carries SpecialLevel: once it is complete, the Puffer's first upgrade is open.
		Player player = SavedGame(4);
		Assert.Contains("NotificationPanel/Text = Puffer Upgrade unlocked.", player.Do("show"));
		Assert.Equal(1, Puffer.unlockedLevel);

		WinBonusLevel(player);
		string shown = player.Do("show");
		Assert.Contains("SuperBubbleUnlockedDialog/Panel/SuperBubbleNameText = Puffer Freed!", shown);
		Assert.Contains("SuperBubbleUnlockedDialog/Panel/DescriptionText = This loyal companion pops bubbles all around when matched.", shown);
		Assert.Equal(1, SaveLoad.saveLoad.LoadInt("OffPathLvCompletedTo"));

		// Closing the win dialog opens the super bubbles dialog at its upgrade.
		shown = player.Do("tap SuperBubbleUnlockedDialog/CloseButton", "tap ExitToMapButton", "show");
		Assert.Contains("TutorialPanel/Text = Puffer Upgrade Unlocked! Make him bigger to pop more bubbles!", shown);
		Assert.Contains("SuperBubblesPanel/SuperBubblePanel/SuperBubbleLevelText = 0", shown);
		Assert.True(R.superBubHudButtonGO.activeSelf);

		shown = player.Do("tap SuperBubblesPanel/SuperBubblePanel/UpgradeButton", "show");
		Assert.Equal("Puffer lv. 1", TimerText(shown, "UpgradingText"));
		Assert.True(Puffer.upgrading);
		Assert.True(SaveLoad.saveLoad.LoadBool("PufferUpgrading"));
		Assert.DoesNotContain("SuperBubblesPanel/SuperBubblePanel/UpgradeButton", shown);
	}

	[Fact]
	public void AnUpgradedPufferComesOutOfFiveSameColourPops()
	{
		Player player = SavedGame(3, pufferLevel: 1);
		OpenBonusLevel(player);
		// Yellow pops the yellows; a red sticks to the blues apart from the reds; the next red
		// pops the five reds, and the lone red turns into the Puffer.
		ShootAtAngle(player, 105f);
		ShootAtAngle(player, 42f);
		Assert.DoesNotContain(player.List("Bubble"), b => b.name.StartsWith("SuperBubble"));
		ShootAtAngle(player, 110f, 1f);

		Player.Thing puffer = Assert.Single(player.List("Bubble"), b => b.name == "SuperBubble4(Clone)");
		Assert.Equal("Red", puffer.color);
		Assert.Equal(0.4f, UnityEngine.Object.FindObjectOfType<PufferFish>().popRadius, 3);
		Assert.Contains("TutorialPanel/Text = Puffer pops bubbles all around.", player.Do("show"));
		Assert.True(SaveLoad.saveLoad.LoadBool("PufferInfoStatus"));
	}

	// ---- Timer speed-ups ------------------------------------------------------------------------

	[Fact]
	public void ASpeedUpShortensTheRunningUpgradeAndIsUsedUp()
	{
		Player player = SavedGame(0, xp: 5300);
		player.Do("tap AbilitiesHudButton", "tap AbilityRow2/Columns/UpgradeButton", "tap AbilitiesDialog/DoneButton");
		DateTime end = Ability(1).upgradeCompleteDateTime;

		string shown = player.Do("tap SkippableTimer(Clone)", "show");
		Assert.Contains("SpeedUpRow(Clone)/NameText = 10 Minutes Speed Up", shown);
		Assert.Contains("SpeedUpRow(Clone)/NumberText = Owned: 1", shown);
		// None of the two-minute one is owned: its row has no Use button.
		Assert.Equal(6, shown.Split('\n').Count(l => l.EndsWith("UseBuyButton/Text = Use")));
		Assert.Contains("TimerSpeedUpsDialog/SelectedTimerBin/SkippableTimer(Clone)/UpgradingText = Longer Aim lv. 2", shown);

		shown = player.Do("tap UseBuyButton 2", "wait 0.1", "show");
		Assert.Equal(end.AddMinutes(-10), Ability(1).upgradeCompleteDateTime);
		Assert.Equal(end.AddMinutes(-10), SaveLoad.saveLoad.LoadDateTime("Longer AimUpgradeCompleteDateTime"));
		Assert.StartsWith("13m ", TimerText(shown, "ProgressMeter/TimeRemainingText"));
		Assert.Equal(0, R.GetComponent<TimerSpeedUpsManager>().speedUpInv[TimerSpeedUps.TenMinute]);
		Assert.Equal(5, shown.Split('\n').Count(l => l.EndsWith("UseBuyButton/Text = Use")));
		Assert.True(Ability(1).upgrading);

		shown = player.Do("tap TimerSpeedUpsDialog/CloseButton", "show");
		Assert.Contains("Hud/TimersBin/SkippableTimer(Clone)/UpgradingText = Longer Aim lv. 2", shown);
	}

	// ---- Tutorials ------------------------------------------------------------------------------

	[Fact]
	public void BeginnerLevelsShowTheirHintsAndThePanelKeepsOneListener()
	{
		Player player = SavedGame(3);
		string[] hints = {
			"Swim to different Starfish to improve your angle.",
			"Make a match: Fish is \"On Fire!\" ",
			"Aim farther to go farther!",
			"Match Oil bubbles twice to pop them.",
		};
		Button panelButton = R.tutorialPanelGO.GetComponent<Button>();
		for (int level = 1; level <= 4; level++) {
			player.PlayLevel(level);
			Assert.Contains("GlobalCanvas/TutorialPanel/Text = " + hints[level - 1], player.Do("show"));
			Assert.Equal(1, panelButton.onClick.listenerCount);
			if (level == 2) {
				// Two-step hint: the first tap shows the second text.
				Assert.Contains("TutorialPanel/Text = \"On Fire\" fish keep matching til bounce meter's out.", player.Do("tap TutorialPanel", "show"));
			}
			// One tap after the hint's forced second fades the panel out.
			player.Do("wait 1", "tap TutorialPanel", "wait 1.2");
			Assert.False(R.tutorialPanelGO.activeSelf);
			player.Do("tap QuitLevelButton", "wait 1");
		}
	}

	// ---- Notifications --------------------------------------------------------------------------

	[Fact]
	public void AnUpgradeNotificationHidesItselfAfterEightSeconds()
	{
		Player player = SavedGame(4);
		Assert.Contains("NotificationPanel/Text = Puffer Upgrade unlocked.", player.Do("show"));
		player.Do("wait 6.5");
		Assert.True(R.notificationPanelGO.activeSelf);
		player.Do("wait 1");
		Assert.False(R.notificationPanelGO.activeSelf);
	}

	// ---- Music and sound ------------------------------------------------------------------------

	[Fact]
	public void PopsPlayTheirSoundsAndAWonLevelSwapsTheThemeForTheWinLoopAndBack()
	{
		Player player = SavedGame(3);
		AudioSource music = R.GetComponent<AudioSource>();
		OpenBonusLevel(player);
		ShootAtAngle(player, 105f);
		// The fish's new bubble, then it and the three yellows pop in turn through the pop clips.
		Assert.Equal(new[] { "newBubble", "pop0", "pop1", "pop2", "pop0" }, AudioSource.played);

		ShootAtAngle(player, 110f);
		Assert.Contains("winLoop", AudioSource.played);
		Assert.Equal("winLoop", music.clip.name);
		Assert.Equal(0.8f, music.volume, 3);

		AudioSource.played.Clear();
		player.Do("tap ExitToMapButton");
		Assert.Equal("mainTheme", music.clip.name);
		Assert.Equal(0.5f, music.volume, 3);
		Assert.Equal(new[] { "mainTheme" }, AudioSource.played);
	}

	// ---- Save and load --------------------------------------------------------------------------

	[Fact]
	public void ProgressXpLivesAndAnUpgradeSurviveARestart()
	{
		Player player = SavedGame(3, xp: 5100);
		WinBonusLevel(player);
		player.Do("tap SuperBubbleUnlockedDialog/CloseButton", "tap ExitToMapButton", "tap AbilityRow2/Columns/UpgradeButton", "tap AbilitiesDialog/DoneButton");
		int xp = R.abilitiesMG.playerExperiencePoints;
		DateTime end = Ability(1).upgradeCompleteDateTime;
		Assert.False(GameObject.Find("MapButtonLevelSpecial"));

		player = player.Restart();
		string shown = player.Do("show");
		Assert.Equal(1, UnityEngine.Object.FindObjectOfType<MapPathManager>().highestOffPathCompleted);
		Assert.False(GameObject.Find("MapButtonLevelSpecial"));
		Assert.Equal(xp, R.abilitiesMG.playerExperiencePoints);
		Assert.Contains("LivesPanel/LivesText = x9", shown);
		Assert.Equal(9, R.livesMG.livesLeft);
		Assert.True(Ability(1).upgrading);
		Assert.Equal(end, Ability(1).upgradeCompleteDateTime);
		Assert.Equal("Longer Aim lv. 2", TimerText(shown, "UpgradingText"));
	}
}
