/*
 * Drives the map scene through Player command strings ("show", "tap", "press", "move", "release",
 * "wait"), then checks the text that "show" returns against the live state of the map path, lives
 * and level managers. Each test starts from Player.NewGame or from SavedGame. SavedGame writes
 * save keys and restarts, so the game reads them back when it loads. Restart is also called
 * partway through tests to check that progress, the camera spot and finished talks are read back
 * from the save. R and MapPath look up their managers by tag each time they are read, so they
 * reach the objects of the current run.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The map's jobs played as a player: start, pan, talk, skip, choose a level, quit a level, lives,
/// the frame-rate label.
/// </summary>
public class MapTests
{
	/// <summary>
	/// Evaluated again on every read, so after player.Restart() it resolves whatever object carries
	/// the tag at that moment, not one captured before the restart.
	/// </summary>
	static GlobalReferenceManager R => GameObject.FindGameObjectWithTag("GlobalManagers").GetComponent<GlobalReferenceManager>();
	/// <summary>
	/// The tests index onPathArray by level number, starting at 1 for level 1; slot 0 is never
	/// checked.
	/// </summary>
	static MapPathManager MapPath => GameObject.FindGameObjectWithTag("MapManagers").GetComponent<MapPathManager>();

	/// <summary>The welcome character's three lines, then the tap that ends the talk.</summary>
	static readonly string[] TalkThroughWelcome = { "tap DialogueCanvas", "tap DialogueCanvas", "tap DialogueCanvas" };

	/// <summary>A game whose save holds progress a player earned earlier, started again.</summary>
	static Player SavedGame(int levelsCompleted, double secsToFullLives = 0)
	{
		// NewGame comes first so the keys below are written into this game's save; the Restart at
		// the end then makes the game load them.
		Player player = Player.NewGame();
		// The value n marks levels 1 to n done and opens n + 1. For example, SavedGame(1) shows
		// labels "1" and "2", and SavedGame(7) lets level 8 be played.
		SaveLoad.saveLoad.SaveInt("OnPathLvCompletedTo", levelsCompleted);
		// Marks the welcome talk as finished, so the restarted map opens without the welcome
		// dialogue over it.
		SaveLoad.saveLoad.SaveBool("OffPathNPCCompleteWelcomeDC", true);
		// TimeStampLog is the moment lives will be full again, stored as a file time. Zero seconds
		// leaves it unset, which means full lives.
		if (secsToFullLives > 0) {
			SaveLoad.saveLoad.SaveLong("TimeStampLog", DateTime.Now.AddSeconds(secsToFullLives).ToFileTime());
		}
		// Returns the restarted Player, which the callers use from here on.
		return player.Restart();
	}

	/// <summary>The numbers and "Talk"s on the map, in `show` order.</summary>
	static string[] MapLabels(string shown)
	{
		// Keeps only the map label lines and takes the text after the first " = ". For example,
		// "MapScene/MapCanvas/MapPathText(Clone) = 2" gives "2". Order follows the show output.
		return shown.Split('\n')
			.Where(l => l.StartsWith("MapScene/MapCanvas/MapPathText(Clone) = "))
			.Select(l => l.Substring(l.IndexOf(" = ") + 3))
			.ToArray();
	}

	// ---- Start ----------------------------------------------------------------------------------

	[Fact]
	public void ANewGameOpensLevelOneWithFullLivesAndAWonLevelStaysWonAfterARestart()
	{
		Player player = Player.NewGame();
		// A fresh game shows level 1, the welcome character's Talk label, full lives and the first
		// dialogue line without any tap.
		string shown = player.Do("show");
		Assert.Equal(new[] { "1", "Talk" }, MapLabels(shown));
		Assert.Contains("LivesPanel/LivesText = x10", shown);
		Assert.Contains("DialogueCanvas/TextPanel/MainText = Hello, My name's Caddy!", shown);
		// Only level 1 is open in a new game; level 2 stays locked until level 1 is won.
		Assert.True(MapPath.onPathArray[1].unlocked && !MapPath.onPathArray[1].completed);
		Assert.False(MapPath.onPathArray[2].unlocked);
		// While the welcome talk runs, the dialogue buttons are active and the abilities and
		// puffer HUD buttons stay hidden.
		Assert.True(R.dialogButtonsGO.activeSelf);
		Assert.False(R.abilitiesHudButtonGO.activeSelf);
		Assert.False(R.superBubHudButtonGO.activeSelf);

		// Start from the skip dialog opens level 1, which a new player cannot back out of.
		shown = player.Do(TalkThroughWelcome.Concat(new[] { "tap StartButton", "wait 1", "show" }).ToArray());
		Assert.Contains("StartLevelDialog/Panel/StartLevelText = Level 1", shown);
		// The Back button does not exist in this dialog, so tapping it reports "no object" instead
		// of closing the dialog.
		Assert.Equal("no object BackButton\n", player.Do("tap BackButton"));
		// The wait lets the level start before levelStarted is read.
		player.Do("tap PlayButton", "wait 2");
		Assert.True(R.levelMG.levelStarted);

		// Won through the game's own completion path, then back to the map from the win dialog.
		R.levelMG.CurrentLevelCompleted();
		Assert.Contains("Level 1 Complete", player.Do("wait 2", "show"));
		player.Do("tap ExitToMapButton", "wait 1");

		// Restart reloads from the save written by the win. The map must then show level 2 open,
		// no dialogue and lives back at x10.
		player = player.Restart();
		shown = player.Do("show");
		Assert.Equal(new[] { "1", "2" }, MapLabels(shown));
		Assert.Contains("LivesPanel/LivesText = x10", shown);
		Assert.DoesNotContain("DialogueCanvas", shown);
		Assert.True(MapPath.onPathArray[1].completed);
		Assert.True(MapPath.onPathArray[2].unlocked && !MapPath.onPathArray[2].completed);
		// Only the level after the completed one opens; level 3 stays locked.
		Assert.False(MapPath.onPathArray[3].unlocked);
	}

	// ---- Pan --------------------------------------------------------------------------------------

	[Fact]
	public void DraggingTheMapScrollsItSidewaysAndTheSpotIsKeptAfterARestart()
	{
		Player player = Player.NewGame();
		// The camera x starts at 0 in a new game.
		Assert.Equal(0f, player.List("MainCamera")[0].x);
		// Across the moves only the pointer's y falls, by half a unit per step, yet the camera's x
		// grows past 3 while its y holds at 11. The test pins this mapping of drag to pan.
		player.Do("press 2 11", "move 2 10.5", "move 2 10", "move 2 9.5");
		Player.Thing held = player.List("MainCamera")[0];
		Assert.True(held.x > 3f, "camera x " + held.x);
		Assert.Equal(11f, held.y);
		// After the release the camera keeps moving for two seconds of game time, so its x must
		// pass the value read while holding.
		player.Do("release", "wait 2");
		Assert.True(player.List("MainCamera")[0].x > held.x, "the fling carries it on");

		player = player.Restart();
		// The restored x equals the one read while still holding, not the spot the fling carried
		// the camera to.
		Assert.Equal(held.x, player.List("MainCamera")[0].x);
	}

	[Fact]
	public void DraggingPastTheMapsEndStopsAtTheEdgeAndAFlingPastItSpringsBack()
	{
		Player player = Player.NewGame();
		// cameraBounds is read from the camera's MapCamera, so the test follows whatever limits
		// the map sets.
		Bounds bounds = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<MapCamera>().cameraBounds;
		// Each move lowers the pointer's y by 2, more than the map allows, so the camera is held
		// at cameraBounds.max.x, to two decimal places.
		player.Do("press 2 11", "move 2 9", "move 2 7", "move 2 5");
		Assert.Equal(bounds.max.x, player.List("MainCamera")[0].x, 2);
		// Four seconds lets a fling past the edge settle back between the min and max x.
		player.Do("release", "wait 4");
		float x = player.List("MainCamera")[0].x;
		Assert.InRange(x, bounds.min.x, bounds.max.x);
	}

	// ---- Talk -------------------------------------------------------------------------------------

	[Fact]
	public void TheWelcomeCharactersLinesShowOneByOneThenTheTalkIsMarkedDoneAndSaved()
	{
		Player player = Player.NewGame();
		Assert.Contains("MainText = Hello, My name's Caddy!", player.Do("show"));
		// Each tap on the dialogue canvas moves the talk on by one line.
		Assert.Contains("MainText = Our fish friends have been caught in these bubble traps.", player.Do("tap DialogueCanvas", "show"));
		Assert.Contains("MainText = We need your help to free them!", player.Do("tap DialogueCanvas", "show"));
		// The third tap ends the talk: the dialogue closes, the Talk label leaves the map, and the
		// skip-levels dialog appears.
		string shown = player.Do("tap DialogueCanvas", "show");
		Assert.DoesNotContain("DialogueCanvas", shown);
		Assert.DoesNotContain("Talk", MapLabels(shown));
		Assert.Contains("SkipBFLevelsDialog/Text", shown);
		// The finished talk is written to the save at once, before any restart.
		Assert.True(SaveLoad.saveLoad.LoadBool("OffPathNPCCompleteWelcomeDC"));

		player = player.Restart();
		shown = player.Do("show");
		Assert.DoesNotContain("DialogueCanvas", shown);
		// After the restart the welcome character no longer takes taps.
		Assert.Contains("WelcomeNPC cannot be tapped now", player.Do("tap WelcomeNPC"));
	}

	[Fact]
	public void ACharacterTalksOnlyOnceTheLevelBesideItIsCompleted()
	{
		// With 5 levels done, the good-job character stays silent when tapped.
		Player player = SavedGame(5);
		Assert.DoesNotContain("DialogueCanvas", player.Do("tap GoodJobNPC", "show"));

		// With 6 levels done it shows a Talk label and speaks. Two more taps finish its lines,
		// save its done flag and remove the label.
		player = SavedGame(6);
		Assert.Contains("Talk", MapLabels(player.Do("show")));
		Assert.Contains("MainText = Hey, nice work!", player.Do("tap GoodJobNPC", "show"));
		player.Do("tap DialogueCanvas", "tap DialogueCanvas");
		Assert.True(SaveLoad.saveLoad.LoadBool("OffPathNPCCompleteGoodJobDC"));
		Assert.DoesNotContain("Talk", MapLabels(player.Do("show")));
	}

	// ---- Skip -------------------------------------------------------------------------------------

	[Fact]
	public void SkipCompletesLevelsOneToFourAndOpensLevelFive()
	{
		Player player = Player.NewGame();
		// Held in a local so the same MapPathManager is checked right after the skip.
		MapPathManager map = MapPath;
		// Skip in the skip dialog completes levels 1 to 4 and opens level 5's start dialog
		// straight away.
		string shown = player.Do(TalkThroughWelcome.Concat(new[] { "tap SkipButton", "wait 1", "show" }).ToArray());
		Assert.Contains("StartLevelDialog/Panel/StartLevelText = Level 5", shown);
		Assert.DoesNotContain("SkipBFLevelsDialog", shown);
		for (int level = 1; level <= 4; level++) {
			Assert.True(map.onPathArray[level].completed, "level " + level);
		}
		Assert.True(map.onPathArray[5].unlocked && !map.onPathArray[5].completed);

		// Back on the map, the labels read "?" first and then the five open level numbers.
		shown = player.Do("tap BackButton", "wait 1", "show");
		Assert.Equal(new[] { "?", "1", "2", "3", "4", "5" }, MapLabels(shown));

		// The skip is saved: a restart on the same save folder keeps levels 1 to 4 done and 5 open.
		player.Restart();
		// The value Restart returns is ignored here. MapPath looks up the tag again, so it reads
		// the restarted map.
		for (int level = 1; level <= 4; level++) {
			Assert.True(MapPath.onPathArray[level].completed, "after restart, level " + level);
		}
		Assert.True(MapPath.onPathArray[5].unlocked && !MapPath.onPathArray[5].completed);
		Assert.False(MapPath.onPathArray[6].unlocked);
	}

	// ---- Choose a level -----------------------------------------------------------------------------

	[Fact]
	public void TappingALevelOpensItsStartDialog_BackReturnsToTheMap_PlayStartsItAndSpendsALife()
	{
		Player player = SavedGame(1);
		string shown = player.Do("tap LevelPoint2", "wait 1", "show");
		Assert.Contains("StartLevelDialog/Panel/StartLevelText = Level 2", shown);
		Assert.Contains("StartLevelDialog/Panel/LevelGoalLine1Text = Rescue all fish.", shown);
		// Level 2 limits the fish, so a second goal line gives the count.
		Assert.Contains("StartLevelDialog/Panel/LevelGoalLine2Text = using 15 fish or less", shown);

		shown = player.Do("tap BackButton", "wait 1", "show");
		Assert.DoesNotContain("StartLevelDialog", shown);
		Assert.Equal(new[] { "1", "2" }, MapLabels(shown));
		// Backing out loads nothing and spends no life: lives stay at x10.
		Assert.True(R.levelMG.currentLevelGO == null, "no level loaded");
		Assert.Contains("LivesText = x10", shown);

		// Playing spends one life, 10 to 9, and writes TimeStampLog so the refill time is known.
		player.PlayLevel(2);
		Assert.True(R.levelMG.levelStarted);
		Assert.Equal(2, R.levelMG.currentLevel);
		// The start is written to the analytics log with the level number appended.
		Assert.Contains("[Leanplum] Track LevelStarted2", player.Log);
		Assert.Equal(9, R.livesMG.livesLeft);
		Assert.True(SaveLoad.saveLoad.KeyExists("TimeStampLog"));
	}

	[Fact]
	public void TheStartDialogNamesEachKindOfGoal()
	{
		Player player = SavedGame(8);
		// show runs before Back, so the returned text holds the dialog while it is open.
		string shown = player.Do("tap LevelPoint7", "wait 1", "show", "tap BackButton", "wait 1");
		Assert.Contains("LevelGoalLine1Text = Rescue all fish. Plug all pipes.", shown);
		Assert.Contains("LevelGoalLine2Text = using 22 fish or less", shown);

		shown = player.Do("tap LevelPoint8", "wait 1", "show", "tap BackButton", "wait 1");
		Assert.Contains("StartLevelText = Level 8", shown);
		// Level 8 is timed, so its second goal line gives seconds instead of a fish count.
		Assert.Contains("LevelGoalLine2Text = within 60 seconds or less", shown);

		// The special map button opens the bonus level's dialog. It is left open when the test
		// ends.
		shown = player.Do("tap MapButtonLevelSpecial", "wait 1", "show");
		Assert.Contains("StartLevelText = Bonus Level", shown);
		Assert.Contains("LevelGoalLine1Text = Free the Puffer!", shown);
	}

	// ---- Quit a level -------------------------------------------------------------------------------

	[Fact]
	public void TheQuitButtonLeavesTheLevelForTheMap()
	{
		Player player = SavedGame(1);
		player.PlayLevel(1);
		GameObject level = R.levelMG.currentLevelGO;
		// The quit button is active only while a level runs; on the map it is hidden again.
		Assert.True(R.quitLevelButtonGO.activeSelf);

		string shown = player.Do("tap QuitLevelButton", "wait 1", "show");
		Assert.Equal(new[] { "1", "2" }, MapLabels(shown));
		// Quitting does not give back the life spent on starting, so lives read x9.
		Assert.Contains("LivesText = x9", shown);
		Assert.False(R.quitLevelButtonGO.activeSelf);
		// Unity's overloaded == makes a destroyed GameObject compare equal to null, so this checks
		// that the level object was destroyed.
		Assert.True(level == null, "the level is gone");
		Assert.Equal("no objects tagged Fish\n", player.Do("list Fish"));
	}

	// ---- Lives --------------------------------------------------------------------------------------

	[Fact]
	public void EachPlaySpendsALifeAndWithNoneLeftTheLivesDialogShowsInsteadOfTheLevel()
	{
		Player player = SavedGame(1);
		// Ten starts use all ten lives. Each quit returns to the map before the next start.
		for (int i = 0; i < 10; i++) {
			player.PlayLevel(1);
			player.Do("tap QuitLevelButton", "wait 1");
		}
		Assert.Contains("LivesText = x0", player.Do("show"));

		string shown = player.Do("tap LevelPoint1", "wait 1", "show");
		Assert.Contains("LivesDialog/Panel/LivesLeftText = 0 Lives Left", shown);
		// Only the prefix "19m 5" is matched, because the exact seconds depend on how long the
		// loop took.
		Assert.Contains("LivesDialog/Panel/InTimeText = More energy in 19m 5", shown);
		Assert.DoesNotContain("StartLevelDialog", shown);
		// With no lives, tapping a level shows the lives dialog and loads no level.
		Assert.True(R.levelMG.currentLevelGO == null, "no level loaded");

		shown = player.Do("tap LivesDialog/CloseButton", "wait 1", "show");
		Assert.DoesNotContain("LivesDialog", shown);
		Assert.Equal(new[] { "1", "2" }, MapLabels(shown));
	}

	[Fact]
	public void LivesFollowTheSavedTimeAtFullAndOneComesBackWhenItsTwentyMinutesPass()
	{
		// 2400 s and a little to full: three lives missing, the third back in about a second.
		Player player = SavedGame(1, 2400 + 1.5);
		// 2401.5 s to full at 1200 s a life rounds up to three lives missing, hence x7. The next
		// life is about 1.5 s away, shown as 0m 0x.
		string shown = player.Do("show");
		Assert.Contains("LivesText = x7", shown);
		Assert.Contains("TimeText = 0m 0", shown);

		// Real time has to pass, because lives are worked out from the saved DateTime stamp. "wait
		// 1" then lets the labels update.
		Thread.Sleep(1500);
		shown = player.Do("wait 1", "show");
		// Now 2400 s remain: two lives missing gives x8, and the next life is just under twenty
		// minutes away.
		Assert.Contains("LivesText = x8", shown);
		Assert.Contains("TimeText = 19m 5", shown);
	}

	[Fact]
	public void PlayWithNoLivesLeftGoesBackToTheMapWithoutStartingTheLevelOrSpendingALife()
	{
		// One life left; the timed level is lost, and Retry opens its start dialog with none left.
		Player player = SavedGame(7, 9 * 1200);
		// 9 * 1200 s to full leaves one life; PlayLevel(8) spends it.
		player.PlayLevel(8);
		// Level 8's 60-second timer has run out after 61 seconds of waiting.
		Assert.Contains("LoseDialog/Panel/OutOfText = Ran out of Time", player.Do("wait 61", "show"));
		Assert.Equal(0, R.livesMG.livesLeft);
		// Kept so the test can show that the failed Play below leaves the refill stamp unchanged.
		long timeAtFull = SaveLoad.saveLoad.LoadLong("TimeStampLog");

		Assert.Contains("StartLevelText = Level 8", player.Do("tap RetryButton", "wait 1", "show"));
		// With no lives left, Play returns to level 8's map point instead of starting the level.
		string shown = player.Do("tap PlayButton", "wait 1", "show");
		Assert.Contains("MapPathText(Clone) = 8", shown);
		Assert.DoesNotContain("StartLevelDialog", shown);
		Assert.False(R.levelMG.levelStarted);
		// Exactly one LevelStarted8 entry is in the log: the earlier play, not this one.
		Assert.Single(player.Log.Split('\n'), l => l.Contains("Track LevelStarted8"));
		Assert.Equal(timeAtFull, SaveLoad.saveLoad.LoadLong("TimeStampLog"));
		Assert.Contains("LivesText = x0", shown);
	}

	// ---- Frame rate -----------------------------------------------------------------------------------

	[Fact]
	public void TheFrameRateLabelShows()
	{
		Player player = Player.NewGame();
		// show includes a GUI timing label. At 60 fps a frame takes about 16.x ms.
		Assert.Matches(@"GUI: 16\.\d ms \(60 fps\)", player.Do("wait 1", "show"));
	}
}
