/*
 * Plays levels through the same Player commands a person would use, then checks the game objects
 * directly: tagged things through player.List, components through FindObjectsOfType, and UI text
 * through show. NewGameWith writes save keys and restarts so the game loads them. Release, SwapTo
 * and WaitForTurn turn a shot or a swap into press, move, release and wait commands, then wait
 * until the next fish settles at its starfish. PlayGreedily chains these into a simple strategy,
 * with BestTarget and PathClear picking reachable groups of the fish's colour. The other helpers
 * map a Player.Thing back to components by position, or find managers by type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing a level from the map: the generated field, aiming, launching and swapping fish, matching
/// and popping, points, winning and losing (jobs 6 to 12).
/// </summary>
public class PlayTests
{
	// ---- A level's field is built from its data -------------------------------------------------

	[Fact]
	public void EachLevelBuildsTheFieldItsDataDescribes()
	{
		// Levels 1 to 9 marked done, so PlayLevel can start every level up to 10.
		Player player = NewGameWith(("OnPathLvCompletedTo", 9));
		// Ordered like LevelData.colorChances, so the name at index i matches chance slot i.
		string[] colorNames = { "Red", "Orange", "Yellow", "Green", "Blue", "Purple" };

		for (int n = 1; n <= 10; n++) {
			LevelData data = Levels.levels[n];
			player.PlayLevel(n);
			List<Player.Thing> bubbles = player.List("Bubble");
			// A colour is allowed only if its chance is above zero; for example, a zero in slot 3
			// leaves Green out.
			HashSet<string> allowed = new HashSet<string>(colorNames.Where((c, i) => data.colorChances[i] > 0));
			// Non-matching goals bring grey bubbles and tubes bring white plugs, so those colours
			// are allowed only when the level has them.
			if (data.typeChanceNonMatchGoal > 0) allowed.Add("Grey");
			if (data.tubePositions != null) allowed.Add("White");
			Transform level = Level().transform;

			Assert.True(bubbles.Count > 10, "level " + n + " has a field of bubbles");
			Assert.Contains(bubbles, b => b.name == "BubbleTrappedFish");
			Assert.All(bubbles, b => Assert.Contains(b.color, allowed));
			Assert.Equal(2, player.List("Wall").Count);
			Assert.Equal(data.catcherPositions.Length, player.List("FishCatcher").Count);
			// The level's Nets child has active children exactly when the data lists net
			// positions.
			Assert.Equal(data.netPositions != null, ActiveChildren(level.Find("Nets")) > 0);
			// Each tube has one plug bubble, so both counts equal the number of tube positions, or
			// 0 when that array is null.
			Assert.Equal(data.tubePositions?.Length ?? 0, UnityEngine.Object.FindObjectsOfType<PollutionTube>().Length);
			Assert.Equal(data.tubePositions?.Length ?? 0, bubbles.Count(b => b.name == "BubbleTubePlug"));
			// An oil chance above zero must give at least one oiled Matchable; a zero chance must
			// give none.
			Assert.Equal(data.typeChanceOilGoal > 0, UnityEngine.Object.FindObjectsOfType<Matchable>().Any(m => m.oiled));
			Assert.Equal(data.typeChanceNonMatchGoal > 0, bubbles.Any(b => b.color == "Grey"));

			string shown = player.Do("show");
			// Timed levels show a countdown in the fifties just after the start and no fish
			// counter. Other levels show the count from Levels.shotCounts.
			if (data.timerSeconds > 0) {
				Assert.Matches(@"LoseableUI/TimerText = 00:5\d", shown);
				Assert.DoesNotContain("Fish Left", shown);
			} else {
				Assert.Contains("PercentBarMatchableFish/Label = " + Levels.shotCounts[n] + " Fish Left", shown);
			}
			// Quitting and waiting clears this field before the next PlayLevel builds another.
			player.Do("tap QuitLevelButton", "wait 1");
		}
	}

	[Fact]
	public void ALevelBuildsTheSameFieldEveryTime()
	{
		Player player = NewGameWith(("OnPathLvCompletedTo", 9));
		player.PlayLevel(10);
		// The raw list text is compared, so every bubble's name, colour and coordinates must
		// match.
		string first = player.Do("list Bubble");
		player.Do("tap QuitLevelButton", "wait 1");
		// Level 1 is played between the two runs of level 10, so a field built from leftover state
		// would differ the second time.
		player.PlayLevel(1);
		player.Do("tap QuitLevelButton", "wait 1");

		player.PlayLevel(10);

		Assert.Equal(first, player.Do("list Bubble"));
	}

	[Fact]
	public void MirroredAndCopiedFieldsLieOnTheHexGrid()
	{
		// Level 1 is mirrored along both axes; level 3 keeps two rows and pastes them twice above.
		Player player = NewGameWith(("OnPathLvCompletedTo", 2));
		player.PlayLevel(1);
		List<Player.Thing> mirrored = player.List("Bubble");
		List<Player.Thing> catchers = player.List("FishCatcher");
		player.Do("tap QuitLevelButton", "wait 1");
		player.PlayLevel(3);
		List<Player.Thing> copied = player.List("Bubble");

		// OnHexGrid places each bubble on a row, with odd rows shifted by one radius.
		Assert.All(mirrored, b => Assert.True(OnHexGrid(b.x, b.y), b.x + ", " + b.y + " is on the hex grid"));
		// Keys round to hundredths, so two bubbles in one cell would share a key and fail the
		// count.
		Assert.Equal(mirrored.Count, mirrored.Select(b => Key(b.x, b.y)).Distinct().Count());
		HashSet<string> places = new HashSet<string>(mirrored.Select(b => Key(b.x, b.y)));
		// Mirroring along both axes means every (x, y) has partners at (-x, y) and at (x, -y).
		Assert.All(mirrored, b => Assert.Contains(Key(-b.x, b.y), places));
		Assert.All(mirrored, b => Assert.Contains(Key(b.x, -b.y), places));
		// Catcher cells from the data, turned into world points by Layout.GridPositionToVector2,
		// must match the scene's catchers as sorted keys.
		Assert.Equal(
			Levels.levels[1].catcherPositions.Select(g => Layout.GridPositionToVector2(g)).Select(v => Key(v.x, v.y)).OrderBy(k => k),
			catchers.Select(c => Key(c.x, c.y)).OrderBy(k => k));

		// Rows are grouped by exact y. Level 3 keeps two rows and pastes both copyPasteRowCopies
		// times, so there are 2 * (1 + copies) rows.
		List<IGrouping<float, Player.Thing>> rows = copied.GroupBy(b => b.y).OrderBy(r => r.Key).ToList();
		Assert.Equal(2 * (1 + Levels.levels[3].copyPasteRowCopies), rows.Count);
		// Each row repeats two rows up: the same sorted x values, two row heights higher, give or
		// take 0.015.
		for (int r = 0; r + 2 < rows.Count; r++) {
			Assert.InRange(rows[r + 2].Key - rows[r].Key, 2 * Layout.rowHeight - 0.015f, 2 * Layout.rowHeight + 0.015f);
			Assert.Equal(rows[r].Select(b => b.x).OrderBy(x => x), rows[r + 2].Select(b => b.x).OrderBy(x => x));
		}
	}

	// ---- Aiming shows the predicted path ---------------------------------------------------------

	[Fact]
	public void HoldingThePointerShowsTheAimDotsAndReleasingClearsThem()
	{
		Player player = Player.NewGame();
		player.PlayLevel(1);
		Player.Thing fish = player.LoadedFish();

		// The pointer is pulled 3 up and 0.5 right of the fish, so the dots must climb up and to
		// the right from the fish.
		player.Do(Player.Point("press", fish.x, fish.y), Player.Point("move", fish.x + 0.5f, fish.y + 3f), "wait 0.3");
		List<Transform> dots = AimDots();

		Assert.True(dots.Count >= 5, dots.Count + " dots shown");
		// The first dot starts at the fish, within half a unit.
		Assert.True(Vector2.Distance(dots[0].position, new Vector2(fish.x, fish.y)) < 0.5f);
		for (int i = 1; i < 5; i++)
			Assert.True(dots[i].position.y > dots[i - 1].position.y && dots[i].position.x > dots[i - 1].position.x, "the dots run toward the pointer");
		Color fishColor = ColorOf(fish.color).mainColor;
		Color dotColor = dots[0].GetComponent<SpriteRenderer>().color;
		// Only red, green and blue are compared; the dot's alpha may differ from the fish
		// colour's.
		Assert.Equal((fishColor.r, fishColor.g, fishColor.b), (dotColor.r, dotColor.g, dotColor.b));

		// After the release the dots are hidden, and AimDots counts only active ones.
		player.Do("release", "wait 0.05");

		Assert.Empty(AimDots());
	}

	[Fact]
	public void LongerAimLetsTheDotsReachFarther()
	{
		float[] reach = new float[2];
		int[] levels = { 1, 20 };
		for (int i = 0; i < 2; i++) {
			// Saved as the upgrade level: 1 in the first run and 20 in the second.
			Player player = NewGameWith(("Longer AimCompleted", levels[i]));
			player.PlayLevel(1);
			Player.Thing fish = player.LoadedFish();
			// Sideways below the water line: no bubble shortens the path.
			player.Do(Player.Point("press", fish.x, fish.y), Player.Point("move", fish.x + 2f, fish.y - 0.5f), "wait 0.3");
			List<Transform> dots = AimDots();
			// The sum of the gaps between neighbouring active dots gives the length of path
			// actually drawn.
			for (int d = 1; d < dots.Count; d++)
				reach[i] += Vector2.Distance(dots[d - 1].position, dots[d].position);
			// The expected reach is the upgrade's prediction length divided by 7. The drawn path
			// may fall up to 0.7 short of it and run at most 0.1 over.
			float predicted = XPLevels.PredictionLengthValue(levels[i]) / 7f;
			Assert.InRange(reach[i], predicted - 0.7f, predicted + 0.1f);
		}
		// The level-20 path must be more than 1.5 longer than the level-1 path.
		Assert.True(reach[1] > reach[0] + 1.5f);
	}

	// ---- Launching and swapping fish -------------------------------------------------------------

	[Fact]
	public void AReleaseAboveTheFishSendsItUpAndTheNextFishLoads()
	{
		Player player = Player.NewGame();
		player.PlayLevel(1);
		Player.Thing fish = player.LoadedFish();
		// The Fish nearest the loaded spot, found before launch so it can be followed after it
		// leaves.
		Fish launched = FishAt(fish);

		player.Do(Player.Point("press", fish.x, fish.y), Player.Point("move", fish.x - 0.3f, fish.y + 3f), "wait 0.1", "release", "wait 0.1");
		float y0 = launched.transform.position.y;
		// The fish's y is compared across 0.3 s of play.
		player.Do("wait 0.3");

		Assert.Equal(Fish.Status.Live, launched.state);
		Assert.True(launched.transform.position.y > y0 + 1f, "the fish swims up");
		// The counter drops from 15 to 14 as soon as the fish is launched.
		Assert.Contains("PercentBarMatchableFish/Label = 14 Fish Left", player.Do("show"));

		WaitForTurn(player);
		Player.Thing next = player.LoadedFish();
		Assert.NotSame(launched, FishAt(next));
		// A spent fish is either destroyed, which Unity's overloaded comparison reports as false,
		// or left in Quit.
		Assert.True(!launched || launched.state == Fish.Status.Quit, "the launched fish is spent");
		// A fish is still waiting, either Idle or in Reserve.
		Assert.Contains(player.List("Fish"), f => f.state == "Idle" || f.state == "Reserve");
		Assert.True(Vector2.Distance(new Vector2(next.x, next.y), new Vector2(fish.x, fish.y)) < 0.6f, "the next fish waits at the catcher");
	}

	[Fact]
	public void TappingTheWaitingFishSwapsIt()
	{
		Player player = Player.NewGame();
		player.PlayLevel(1);
		Player.Thing loaded = player.LoadedFish();
		// Single requires exactly one Idle fish waiting beside the loaded one.
		Player.Thing waiting = player.List("Fish").Single(f => f.state == "Idle");
		Fish wasLoaded = FishAt(loaded), wasWaiting = FishAt(waiting);

		// A tap without a drag swaps the waiting fish in.
		player.Do(Player.Point("press", waiting.x, waiting.y), "release", "wait 2");

		Assert.Equal(Fish.Status.Loaded, wasWaiting.state);
		Assert.Contains(wasLoaded.state, new[] { Fish.Status.Idle, Fish.Status.Reserve });
		Assert.Equal(waiting.color, player.LoadedFish().color);
		Assert.True(Vector2.Distance(wasWaiting.transform.position, new Vector2(loaded.x, loaded.y)) < 0.6f, "the swapped fish moved to the catcher");
		// A swap spends no fish, so the counter stays at 15.
		Assert.Contains("15 Fish Left", player.Do("show"));
	}

	[Fact]
	public void TheFishCounterSpendsBaseFishFirstThenBonusAndStopsAtZero()
	{
		Player player = Player.NewGame();
		player.PlayLevel(1);
		LoseableFishCounter counter = UnityEngine.Object.FindObjectOfType<LoseableFishCounter>();
		// No game code grants bonus fish yet (AbilitiesManager.recruitLevel is unused), so two are
		// put in the counter as Initialize would with a bonus.
		foreach (string field in new[] { "colorMatchFishBonusCount", "colorMatchFishTotalAmount" })
			typeof(LoseableFishCounter).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)
				.SetValue(counter, field.EndsWith("Amount") ? 17 : 2);
		// Setting the public total as well makes the counter start at 15 base + 2 bonus = 17.
		counter.colorMatchFishTotalCount = 17;

		// One spend comes from the base first: 15 to 14 base and 17 to 16 total, with the bonus
		// untouched.
		counter.MatchableFishSpent();
		Assert.Equal((14, 16), (counter.colorMatchFishBaseCount, counter.colorMatchFishTotalCount));
		// The label shows base and bonus apart.
		Assert.Contains("Label = 14 + 2 Fish Left", player.Do("wait 0.1", "show"));

		// Fourteen of these spends take the base from 14 to 0, and the fifteenth comes from the
		// bonus, leaving a total of 1.
		for (int i = 0; i < 15; i++)
			counter.MatchableFishSpent();
		Assert.Equal((0, 1), (counter.colorMatchFishBaseCount, counter.colorMatchFishTotalCount));

		// Two more spends take the last bonus fish and then one with nothing left. A special spend
		// at zero must also leave every count at 0.
		counter.MatchableFishSpent();
		counter.MatchableFishSpent();
		counter.SpecialFishSpent();
		Assert.Equal((0, 0, 0), (counter.colorMatchFishBaseCount, counter.colorMatchFishTotalCount, counter.specialFishCount));
		// Used is 17, the amount set above, although 18 matchable spends were made.
		Assert.Equal(17, counter.TotalFishUsed());
		Assert.Equal(0, counter.TotalFishRemaining());
	}

	[Fact]
	public void AFishCaughtInAnotherCatcherIsLoadedThereAndNotCountedAgain()
	{
		Player player = Player.NewGame();
		player.PlayLevel(1);
		Player.Thing fish = player.LoadedFish();
		Fish swimmer = FishAt(fish);
		// The right-hand catcher is the one with x > 0.
		Player.Thing otherCatcher = player.List("FishCatcher").Single(c => c.x > 0);

		// A gentle shot, a little above the waiting fish, that comes to rest at the right starfish.
		Release(player, fish, fish.x + 1.25f, fish.y + 0.15f);
		player.Do("wait 3");

		// The fish that came to rest at another starfish is Loaded there instead of being spent.
		Assert.Equal(Fish.Status.Loaded, swimmer.state);
		Assert.True(Vector2.Distance(new Vector2(otherCatcher.x, otherCatcher.y), FishManager().activeCatcher.transform.position) < 0.01f, "the right starfish is the active one");
		// Still 14: only the launch was counted.
		Assert.Contains("14 Fish Left", player.Do("show"));

		WaitForTurn(player);
		// The rested fish is thrown down from where it lies. Being the same fish, it must not be
		// counted a second time.
		Release(player, player.LoadedFish(), swimmer.transform.position.x, swimmer.transform.position.y - 2f);
		WaitForTurn(player);

		Assert.Contains("14 Fish Left", player.Do("wait 2", "show"));
		Player.Thing next = player.LoadedFish();
		Assert.NotSame(swimmer, FishAt(next));
		// The next fish loads at the starfish where the last one settled.
		Assert.True(Vector2.Distance(new Vector2(next.x, next.y), new Vector2(otherCatcher.x, otherCatcher.y)) < 0.6f, "the next fish loads at the new starfish");
	}

	[Fact]
	public void AFlightThatSinksOrComesToRestInOpenWaterEndsTheTurn()
	{
		Player player = Player.NewGame();
		player.PlayLevel(1);

		// Down below the off-limits line.
		Player.Thing fish = player.LoadedFish();
		Fish diver = FishAt(fish);
		// A drag 3 units below the fish throws it down past yOffLimits.
		Release(player, fish, fish.x, fish.y - 3f);
		player.Do("wait 0.5");
		Assert.True(diver.transform.position.y < ClustersManager().yOffLimits);
		// Sinking past the line ends the fish at once, as Quit.
		Assert.Equal(Fish.Status.Quit, diver.state);
		WaitForTurn(player);
		Assert.NotSame(diver, FishAt(player.LoadedFish()));

		// A short swim up that stops in open water.
		fish = player.LoadedFish();
		Fish drifter = FishAt(fish);
		// A short drag gives a weak launch that stops before it reaches any bubble.
		Release(player, fish, fish.x + 0.3f, fish.y + 0.5f);
		player.Do("wait 0.8");
		Assert.Equal(Fish.Status.Live, drifter.state);
		WaitForTurn(player);
		// It ends in Quit with energy left and above the line, so the turn ended because it came
		// to rest, not because it sank or ran out of energy.
		Assert.Equal(Fish.Status.Quit, drifter.state);
		Assert.True(drifter.energy > 0 && drifter.transform.position.y > ClustersManager().yOffLimits);
		Assert.NotSame(drifter, FishAt(player.LoadedFish()));
		// Two fish launched: 15 to 13.
		Assert.Contains("13 Fish Left", player.Do("show"));
	}

	// ---- Matching and popping --------------------------------------------------------------------

	[Fact]
	public void AFishBubbleBesideTwoOfItsColourPopsThem()
	{
		// Level 2: the red fish's first shot meets the red pair at the lower right.
		Player player = NewGameWith(("OnPathLvCompletedTo", 1));
		player.PlayLevel(2);
		Player.Thing fish = player.LoadedFish();
		// The lowest bubble of the fish's colour is the target.
		Player.Thing target = player.List("Bubble").Where(b => b.color == fish.color).OrderBy(b => b.y).First();
		// BubblesNear includes the target itself, so the two are the target and one neighbour of
		// its colour; the fish makes a group of three.
		GameObject[] pair = BubblesNear(target, 0.6f).Where(b => b.GetComponent<Colorable>().color == ColorOf(fish.color)).ToArray();
		Assert.Equal(2, pair.Length);

		Release(player, fish, target.x, target.y);
		List<string> points = WatchPoints(player, 2.5f);

		Assert.All(pair, b => Assert.True(b == null, "popped"));
		// Three pops show 10 each: the fish's own bubble and the pair.
		Assert.Equal(new[] { "10", "10", "10" }, points);
		// The points equal three times pointsForBubblePop scaled by level 2's XPMult, to two
		// decimal places.
		Assert.Equal(3 * XPLevels.pointsForBubblePop * XPLevels.XPMult(2), LevelManager().currentLevelPointsEarned, 2);
	}

	[Fact]
	public void ABubbleOfAnotherColourSticksAndSpendsTheFish()
	{
		Player player = Player.NewGame();
		player.PlayLevel(1);
		Player.Thing fish = player.LoadedFish();
		Fish swimmer = FishAt(fish);
		// The lowest bubble of another colour, with ties broken by the smaller x.
		Player.Thing target = player.List("Bubble").Where(b => b.color != fish.color).OrderBy(b => b.y).ThenBy(b => b.x).First();
		// Single requires exactly one bubble within 0.1 of the listed point.
		GameObject targetGO = BubblesNear(target, 0.1f).Single();
		int count = GameObject.FindGameObjectsWithTag("Bubble").Length;

		Release(player, fish, target.x, target.y);
		player.Do("wait 2");

		Assert.True(targetGO != null && targetGO.tag == "Bubble", "the bubble hit stays");
		// The fish adds exactly one bubble to the field.
		Assert.Equal(count + 1, GameObject.FindGameObjectsWithTag("Bubble").Length);
		// The new bubble is found through its myMom link back to the launched fish's
		// ColorMatchFish.
		GameObject stuck = GameObject.FindGameObjectsWithTag("Bubble").Single(b => b.GetComponent<Matchable>().myMom == swimmer.GetComponent<ColorMatchFish>());
		Assert.Same(ColorOf(fish.color), stuck.GetComponent<Colorable>().color);
		// It lands within about one bubble width, 0.55, of the bubble it hit.
		Assert.True(Vector2.Distance(stuck.transform.position, targetGO.transform.position) < 0.55f, "it sticks beside the bubble hit");
		Assert.Equal(0, swimmer.energy);
		Assert.Equal(Fish.Status.Quit, swimmer.state);
		// A stick with no match earns no points.
		Assert.Equal(0, LevelManager().currentLevelPointsEarned);
	}

	[Fact]
	public void BubblesCutLooseDropAndScoreDropPoints()
	{
		// Level 1: the yellow fish pops the big yellow group, which holds three bubbles up.
		Player player = Player.NewGame();
		player.PlayLevel(1);
		SwapTo(player, "Yellow");
		Player.Thing fish = player.LoadedFish();

		// A fixed aim point into the yellow group on level 1.
		Release(player, fish, -1f, -0.86f);
		List<Floatable> sinking = new List<Floatable>();
		Dictionary<Floatable, float> startY = new Dictionary<Floatable, float>();
		List<string> points = new List<string>();
		// Up to 30 slices of 0.1 s. Once a sinking bubble has been seen, the loop stops when every
		// recorded one has been destroyed.
		for (int i = 0; i < 30 && (sinking.Count == 0 || sinking.Any(f => f)); i++) {
			points.AddRange(WatchPoints(player, 0.1f));
			// A newly sinking Floatable is recorded with its starting height, and by then it no
			// longer carries the Bubble tag.
			foreach (Floatable f in UnityEngine.Object.FindObjectsOfType<Floatable>().Where(f => f.sinking && !sinking.Contains(f))) {
				sinking.Add(f);
				startY[f] = f.transform.position.y;
				Assert.NotEqual("Bubble", f.tag);
			}
			// A dropped bubble's y may never rise more than 0.01 above where it started sinking.
			foreach (Floatable f in sinking.Where(f => f))
				Assert.True(f.transform.position.y <= startY[f] + 0.01f, "a dropped bubble sinks");
		}

		Assert.NotEmpty(sinking);
		Assert.All(sinking, f => Assert.True(f == null, "a dropped bubble pops"));
		string drop = Mathf.RoundToInt(XPLevels.pointsForBubbleDrop * XPLevels.XPMult(1)).ToString();
		// Each dropped bubble shows exactly one drop score, rounded as on screen.
		Assert.Equal(sinking.Count, points.Count(t => t == drop));
	}

	[Fact]
	public void AnOiledGoalNeedsTwoMatches()
	{
		// Level 4: both first fish are blue; the blue group at the bottom holds three oiled goals.
		Player player = NewGameWith(("OnPathLvCompletedTo", 3));
		player.PlayLevel(4);
		Player.Thing fish = player.LoadedFish();
		// The single bubble of the fish's colour at x 0, just below y 0.
		Player.Thing target = player.List("Bubble").Single(b => b.color == fish.color && b.x == 0f && b.y < 0f && b.y > -1f);
		// The oiled goals of the fish's colour are listed before the shot, so any that pop or lose
		// their oil can be told apart afterwards.
		List<Matchable> oiled = UnityEngine.Object.FindObjectsOfType<Matchable>().Where(m => m.oiled && m.colorable.color == ColorOf(fish.color)).ToList();

		Release(player, fish, target.x, target.y);
		WaitForTurn(player);
		player.Do("wait 1");

		// Goals still oiled, or destroyed, are left out; at least two must have lost their oil yet
		// stayed in the field.
		List<Matchable> cleaned = oiled.Where(m => m && !m.oiled).ToList();
		Assert.True(cleaned.Count >= 2, cleaned.Count + " oiled goals cleaned by the first match");
		Assert.All(cleaned, m => Assert.True(m.tag == "Bubble" && m.GetComponent<Goal>(), "a cleaned goal stays"));

		// The lowest cleaned goal is the target of the second shot.
		Matchable second = cleaned.OrderBy(m => m.transform.position.y).First();
		fish = player.LoadedFish();
		// The next fish is blue as well, so the second shot can match.
		Assert.Equal("Blue", fish.color);
		Release(player, fish, second.transform.position.x, second.transform.position.y);
		player.Do("wait 2.5");

		Assert.True(second == null, "the second match pops it");
	}

	[Fact]
	public void AGreyGoalIsNeverMatchedButFallsWithItsNeighbours()
	{
		Player player = NewGameWith(("OnPathLvCompletedTo", 8));
		player.PlayLevel(9);
		// Grey goals have no Matchable, so a colour match cannot pop them.
		List<Colorable> greys = UnityEngine.Object.FindObjectsOfType<Colorable>().Where(c => c.GetComponent<Goal>() && c.color == Colors.Grey).ToList();
		Assert.All(greys, g => Assert.Null(g.GetComponent<Matchable>()));

		// A fish hitting a grey goal leaves it where it is.
		Player.Thing fish = player.LoadedFish();
		Colorable lowest = greys.OrderBy(g => g.transform.position.y).First();
		Release(player, fish, lowest.transform.position.x, lowest.transform.position.y);
		WaitForTurn(player);
		Assert.All(greys, g => Assert.True(g && g.tag == "Bubble", "no grey goal popped"));

		// Its neighbours pop (as a matched group would), so one grey goal hangs free and falls.
		Colorable grey = greys.First(g => BubblesNear(g.transform.position, 0.6f).All(b => b == g.gameObject || b.GetComponent<Colorable>().color != Colors.Grey));
		foreach (GameObject neighbour in BubblesNear(grey.transform.position, 0.6f).Where(b => b != grey.gameObject))
			neighbour.GetComponent<Poppable>().PopInTime(0.3f);
		player.Do("wait 0.6");
		// After 0.6 s the freed goal has a Floatable that is sinking.
		Assert.True(grey && grey.GetComponent<Floatable>() && grey.GetComponent<Floatable>().sinking, "the freed grey goal drops");
		// Counted before the drop ends, so a new EscapedFish shows that the goal's fish got out.
		int escaped = UnityEngine.Object.FindObjectsOfType<EscapedFish>().Length;
		player.Do("wait 1.2");
		Assert.True(grey == null || grey.GetComponent<Poppable>().popped, "and pops");
		Assert.True(UnityEngine.Object.FindObjectsOfType<EscapedFish>().Length > escaped, "its fish escapes");
	}

	[Fact]
	public void PollutionTubesShootAtEveryPeriodthNewFish()
	{
		// Level 7: two tubes, period 3, starting one apart; every fish here is sent harmlessly down.
		Player player = NewGameWith(("OnPathLvCompletedTo", 6));
		player.PlayLevel(7);
		// Sorted by x, so index 0 is the left tube, recorded as L, and index 1 the right, R.
		PollutionTube[] tubes = UnityEngine.Object.FindObjectsOfType<PollutionTube>().OrderBy(t => t.transform.position.x).ToArray();
		Assert.All(tubes, t => Assert.Equal(3, t.period));
		// Every Matchable already in the field is known; new ones that appear near a tube are its
		// shots.
		HashSet<GameObject> known = new HashSet<GameObject>(UnityEngine.Object.FindObjectsOfType<Matchable>().Select(m => m.gameObject));

		List<string> shots = new List<string>();
		// Loads 2 to 7 are the six fish after the first. Each is thrown down so it hits nothing.
		for (int load = 2; load <= 7; load++) {
			Player.Thing fish = player.LoadedFish();
			Fish spent = FishAt(fish);
			Release(player, fish, fish.x, fish.y - 3f);
			string fired = "";
			// Watches for up to 3 s in 0.1 s steps; the "|" marks the next fish loading and ends
			// the watch.
			for (int i = 0; i < 30 && !fired.Contains("|"); i++) {
				player.Do("wait 0.1");
				// known.Add is true only for a Matchable not seen before, so each new bubble is
				// placed once.
				foreach (Matchable m in UnityEngine.Object.FindObjectsOfType<Matchable>().Where(m => known.Add(m.gameObject)))
					for (int t = 0; t < tubes.Length; t++)
						if (Vector2.Distance(m.transform.position, tubes[t].transform.position) < 0.6f)
							fired += t == 0 ? "L" : "R";
				// A loaded fish other than the one just sent means the next turn has started.
				if (player.LoadedFish() != null && FishAt(player.LoadedFish()) != spent)
					fired += "|";
			}
			WaitForTurn(player);
			shots.Add(fired.Replace("|", ""));
		}

		// New fish 1 (at the start) fired the right tube; then each tube every third fish.
		Assert.Equal(new[] { "L", "", "R", "L", "", "R" }, shots);
	}

	[Fact]
	public void PoppingAPlugStopsATube()
	{
		// Level 10: the first fish swims up just right of the lower plug, whose white bubble (and
		// the white one beside it) pops at the touch.
		Player player = NewGameWith(("OnPathLvCompletedTo", 9));
		player.PlayLevel(10);
		PollutionTube[] tubes = UnityEngine.Object.FindObjectsOfType<PollutionTube>();
		// The lowest plug bubble.
		Player.Thing plug = player.List("Bubble").Where(b => b.name == "BubbleTubePlug").OrderBy(b => b.y).First();

		// Aimed a quarter unit right of the plug and 0.7 below it.
		Release(player, player.LoadedFish(), plug.x + 0.25f, plug.y - 0.7f);
		WaitForTurn(player);

		Assert.True(tubes.Any(t => t.Plugged()), "a plug popped");
		PollutionTube[] plugged = tubes.Where(t => t.Plugged()).ToArray();
		// A plugged tube has a TubePlugMesh clone as a child.
		Assert.All(plugged, t => Assert.NotNull(t.transform.Find("TubePlugMesh(Clone)")));
		// Two plug bubbles start in the field; each one no longer tagged Bubble stands for one
		// plugged tube.
		Assert.Equal(plugged.Length, 2 - UnityEngine.Object.FindObjectsOfType<TubePlug>().Count(p => p.tag == "Bubble"));

		HashSet<GameObject> known = new HashSet<GameObject>(UnityEngine.Object.FindObjectsOfType<Matchable>().Select(m => m.gameObject));
		// Three more fish are thrown down, and no new bubble may appear beside a plugged tube.
		for (int load = 0; load < 3; load++) {
			WaitForTurn(player);
			Player.Thing fish = player.LoadedFish();
			Release(player, fish, fish.x, fish.y - 3f);
			for (int i = 0; i < 20; i++) {
				player.Do("wait 0.1");
				foreach (Matchable m in UnityEngine.Object.FindObjectsOfType<Matchable>().Where(m => known.Add(m.gameObject)))
					Assert.DoesNotContain(plugged, t => Vector2.Distance(m.transform.position, t.transform.position) < 0.6f);
			}
		}
	}

	[Fact]
	public void AnUpgradedPufferAppearsAfterABigPopAndPopsWhatIsAroundIt()
	{
		// Level 6: the first fish, red, pops a big red group; the puffer takes the nearest red bubble.
		Player player = NewGameWith(("OnPathLvCompletedTo", 5), ("PufferCompleted", 1));
		player.PlayLevel(6);
		Player.Thing fish = player.LoadedFish();
		Assert.Equal("Red", fish.color);

		Release(player, fish, 0f, -0.86f);
		WaitForTurn(player);

		// Single requires exactly one puffer.
		SuperBubble puffer = UnityEngine.Object.FindObjectsOfType<SuperBubble>().Single();
		Assert.Same(Colors.Red, puffer.colorable.color);
		// A tutorial text introduces the puffer.
		Assert.Contains("TutorialPanel/Text = Puffer pops bubbles all around.", player.Do("show"));
		player.Do("wait 4.5");
		// Time.timeScale must be back at 1 after 4.5 s.
		Assert.Equal(1f, Time.timeScale);

		// Spend fish of other colours until a red one is ready.
		for (int i = 0; i < 10 && player.LoadedFish().color != "Red"; i++) {
			Player.Thing waiting = player.List("Fish").FirstOrDefault(f => f.state == "Idle");
			if (waiting != null && waiting.color == "Red") {
				SwapTo(player, "Red");
			} else {
				fish = player.LoadedFish();
				Release(player, fish, fish.x, fish.y - 3f);
				WaitForTurn(player);
			}
		}
		fish = player.LoadedFish();
		Assert.Equal("Red", fish.color);
		// The bubbles within 0.6 of the puffer must include at least one that is not red, so a
		// plain red match could not pop them all.
		List<GameObject> around = BubblesNear(puffer.transform.position, 0.6f).Where(b => b != puffer.gameObject).ToList();
		Assert.Contains(around, b => b.GetComponent<Colorable>().color != Colors.Red);

		Release(player, fish, puffer.transform.position.x, puffer.transform.position.y);
		player.Do("wait 3");

		Assert.True(puffer == null, "the puffer popped");
		// Every bubble that was around the puffer is destroyed, whatever its colour.
		Assert.All(around, b => Assert.True(b == null, "a bubble around the puffer popped"));
	}

	// ---- Points and praise ----------------------------------------------------------------------

	[Fact]
	public void PopsShowTheirPointsAndABigPopIsPraised()
	{
		// Level 6: the first fish, red, pops a red group of more than five (the puffer is not
		// upgraded, so none appears). The praise must not hang on when, within a second, the shot
		// is taken.
		foreach (string delay in new[] { "0", "0.25", "0.5", "0.75" }) {
			Player player = NewGameWith(("OnPathLvCompletedTo", 5));
			player.PlayLevel(6);
			// Each run waits a different delay before shooting.
			player.Do("wait " + delay);
			GameObject affirmation = LevelRefs().affirmationGO;
			Assert.False(affirmation.activeSelf);

			Release(player, player.LoadedFish(), 0f, -0.86f);
			List<string> points = WatchPoints(player, 3f);

			// Points per pop and per drop on level 6.
			float pop = XPLevels.pointsForBubblePop * XPLevels.XPMult(6), drop = XPLevels.pointsForBubbleDrop * XPLevels.XPMult(6);
			// Shown texts are rounded, while the points earned are checked against the unrounded
			// sums.
			int pops = points.Count(t => t == Mathf.RoundToInt(pop).ToString()), drops = points.Count(t => t == Mathf.RoundToInt(drop).ToString());
			Assert.True(pops >= 5, pops + " pops shown");
			// Every shown text is either a pop or a drop.
			Assert.Equal(points.Count, pops + drops);
			Assert.Equal(pops * pop + drops * drop, LevelManager().currentLevelPointsEarned, 2);
			Assert.True(affirmation.activeSelf, "praise shown for a shot after " + delay + " s");
			// Without the upgrade no puffer appears.
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<SuperBubble>());
		}
	}

	// ---- Winning --------------------------------------------------------------------------------

	[Fact]
	public void WinningShowsTheWinDialogAndNextLevelLoadsTheNext()
	{
		Player player = Player.NewGame();
		player.PlayLevel(1);
		// At most 15 shots, level 1's fish count.
		PlayGreedily(player, 15);
		string shown = player.Do("show");
		Assert.Contains("WinDialog/Panel/LevelCompleteText = Level 1 Complete", shown);
		// Fish left is read from the counter still on screen, and "Used" must equal 15 minus that.
		int left = int.Parse(Regex.Match(shown, @"Label = (\d+) Fish Left").Groups[1].Value);
		Assert.Contains("WinDialog/Panel/FishUsedText = Used " + (15 - left) + " Fish", shown);
		Assert.Contains("WinDialog/Panel/EarnedLifePanel/Text = +1 Life", shown);

		// After 5 s the XP tally has finished: the panel shows the saved total and no XPAddedText.
		shown = player.Do("wait 5", "show");
		int xp = SaveLoad.saveLoad.LoadInt("XPoints");
		Assert.True(xp > 0);
		Assert.Contains("WinDialog/Panel/PlayerXPText = XP " + xp, shown);
		Assert.DoesNotContain("XPAddedText", shown);
		// The win gives a life back: 10 at the start, 9 after playing, and 10 again.
		Assert.Contains("LivesText = x10", shown);
		// The save records level 1 as the highest completed.
		Assert.Equal(1, SaveLoad.saveLoad.LoadInt("OnPathLvCompletedTo"));

		player.Do("tap NextLevelButton", "wait 1");

		Assert.Equal(2, LevelManager().currentLevel);
		shown = player.Do("show");
		Assert.Contains("StartLevelDialog/Panel/StartLevelText = Level 2", shown);
		Assert.DoesNotContain("WinDialog", shown);
		// The level object is named after level 2's data.
		Assert.Equal(Levels.levels[2].levelName, Level().name);
	}

	[Fact]
	public void ExitToMapAfterAWinShowsTheLevelDoneAndTheNextOpen()
	{
		Player player = Player.NewGame();
		player.PlayLevel(1);
		PlayGreedily(player, 15);
		Assert.Contains("Level 1 Complete", player.Do("show"));

		// The wait lets the win dialog finish before Exit to Map is tapped.
		player.Do("wait 3", "tap ExitToMapButton", "wait 1");

		MapPathPoint[] path = UnityEngine.Object.FindObjectOfType<MapPathManager>().onPathArray;
		Assert.True(path[1].completed);
		Assert.True(path[2].unlocked && !path[2].completed);
		// Level 3 is neither open nor done.
		Assert.False(path[3].unlocked || path[3].completed);
		string shown = player.Do("show");
		Assert.Contains("MapCanvas/MapPathText(Clone) = 2", shown);
		Assert.DoesNotContain("WinDialog", shown);
		// The level object is destroyed on the way back to the map.
		Assert.True(LevelManager().currentLevelGO == null, "the level is gone");

		player.Do("tap LevelPoint2", "wait 1");
		Assert.Contains("StartLevelText = Level 2", player.Do("show"));
	}

	[Fact]
	public void WinningTheTimerLevelAwardsItsPointsAsXP()
	{
		// XP starts at 100, so the award shows as growth.
		Player player = NewGameWith(("OnPathLvCompletedTo", 7), ("XPoints", 100));
		player.PlayLevel(8);
		// Timer levels show no fish count, so 40 is only a cap for PlayGreedily.
		PlayGreedily(player, 40);
		string shown = player.Do("show");
		Assert.Contains("WinDialog/Panel/LevelCompleteText = Level 8 Complete", shown);

		shown = player.Do("wait 5", "show");

		int xp = SaveLoad.saveLoad.LoadInt("XPoints");
		Assert.True(xp > 100, "the level's points were awarded");
		Assert.Contains("WinDialog/Panel/PlayerXPText = XP " + xp, shown);
		// Winning level 8 saves it as the highest level completed.
		Assert.Equal(8, SaveLoad.saveLoad.LoadInt("OnPathLvCompletedTo"));
	}

	// ---- Losing ---------------------------------------------------------------------------------

	[Fact]
	public void RunningOutOfFishShowsTheLoseDialogWithHalfThePointsAndRetryReplays()
	{
		// Level 2: the first shot pops three; the other fourteen fish are sent down.
		Player player = NewGameWith(("OnPathLvCompletedTo", 1));
		player.PlayLevel(2);
		Player.Thing fish = player.LoadedFish();
		Player.Thing target = player.List("Bubble").Where(b => b.color == fish.color).OrderBy(b => b.y).First();
		Release(player, fish, target.x, target.y);
		WaitForTurn(player);
		player.Do("wait 1");
		// Points from the first pop, kept to check the halved XP.
		float points = LevelManager().currentLevelPointsEarned;
		Assert.True(points > 0);

		// Throws fish down until the lose dialog appears, with a cap of 30.
		for (int i = 0; i < 30 && !player.Do("show").Contains("LoseDialog/"); i++) {
			fish = player.LoadedFish();
			Release(player, fish, fish.x, fish.y - 3f);
			WaitForTurn(player);
		}
		string shown = player.Do("wait 1", "show");
		Assert.Contains("LoseDialog/Panel/OutOfText = Ran out of Fish", shown);
		Assert.Contains("Label = 0 Fish Left", shown);

		shown = player.Do("wait 4", "show");
		// A loss awards half the points, rounded; for example, 30 points would give 15 XP.
		int half = Mathf.RoundToInt(points / 2);
		Assert.Equal(half, SaveLoad.saveLoad.LoadInt("XPoints"));
		Assert.Contains("LoseDialog/Panel/PlayerXPText = XP " + half, shown);

		player.Do("tap RetryButton", "wait 1");

		shown = player.Do("show");
		Assert.DoesNotContain("LoseDialog", shown);
		Assert.Contains("StartLevelText = Level 2", shown);
		// Retry restores level 2's 15 fish.
		Assert.Contains("Label = 15 Fish Left", shown);
	}

	[Fact]
	public void RunningOutOfTimeShowsTheLoseDialogAndBackToMapReturns()
	{
		Player player = NewGameWith(("OnPathLvCompletedTo", 7));
		player.PlayLevel(8);

		// At 53 s the timer shows single-digit seconds and the low-time overlay is mostly opaque.
		Assert.Matches(@"TimerText = 00:0\d", player.Do("wait 53", "show"));
		Assert.True(GameObject.Find("TimeLowOverlay").GetComponent<UnityEngine.UI.Image>().color.a > 0.5f, "the low-time overlay shows");
		// Six more seconds runs the timer out.
		string shown = player.Do("wait 6", "show");
		Assert.Contains("LoseDialog/Panel/OutOfText = Ran out of Time", shown);
		Assert.Contains("TimerText = 00:00", shown);
		// Running out of time ends the level, so levelStarted is false again.
		Assert.False(LevelManager().levelStarted);

		player.Do("tap BackToMapButton", "wait 1");

		shown = player.Do("show");
		Assert.DoesNotContain("LoseDialog", shown);
		Assert.Contains("MapCanvas/MapPathText(Clone) = 8", shown);
		// The level object is destroyed on the way back.
		Assert.True(LevelManager().currentLevelGO == null, "the level is gone");
	}

	// ---- helpers ---------------------------------------------------------------------------------

	/// <summary>A new game whose save holds these values, started again so that it loads them.</summary>
	static Player NewGameWith(params (string key, int value)[] saves)
	{
		// The keys are written after NewGame, so they land in the save that the restart reads.
		Player player = Player.NewGame();
		foreach ((string key, int value) in saves)
			SaveLoad.saveLoad.SaveInt(key, value);
		return player.Restart();
	}

	/// <summary>Presses on the fish, drags to (x, y) and lets go; the pointer is moved again just
	/// before the release, as the camera may have moved.</summary>
	static void Release(Player player, Player.Thing fish, float x, float y)
	{
		// The final wait lets the launch begin before the caller checks any state.
		player.Do(Player.Point("press", fish.x, fish.y), Player.Point("move", x, y), "wait 0.1", Player.Point("move", x, y), "release", "wait 0.1");
	}

	/// <summary>Waits until no fish is live and one is loaded at its starfish (or a dialog opened).</summary>
	static void WaitForTurn(Player player)
	{
		// At most 80 checks 0.25 s apart, about 20 s. If none passes, the method returns with no
		// error and the caller goes on.
		for (int i = 0; i < 80; i++) {
			List<Player.Thing> fish = player.List("Fish");
			Player.Thing loaded = fish.FirstOrDefault(f => f.state == "Loaded");
			// Ready when a Loaded fish lies within 0.35 of the active catcher, no fish is Live,
			// the loaded fish is nearly still and the camera has stopped, so a Point command lands
			// where intended.
			if (loaded != null && !fish.Any(f => f.state == "Live")
				&& Vector2.Distance(new Vector2(loaded.x, loaded.y), FishManager().activeCatcher.transform.position) < 0.35f
				&& FishAt(loaded).rb.velocity.magnitude < 1.5f && Camera.main.GetComponent<Rigidbody>().velocity.magnitude < 0.2f)
				return;
			// Any open dialog ends the wait, so a finished level does not use up all 80 checks.
			if (player.Do("show").Contains("Dialog/"))
				return;
			player.Do("wait 0.25");
		}
	}

	/// <summary>Taps the waiting fish if it has the colour, and waits for it to settle at the starfish.</summary>
	static void SwapTo(Player player, string color)
	{
		// Single requires exactly one Idle fish, and the assert checks that it has the wanted
		// colour before tapping.
		Player.Thing waiting = player.List("Fish").Single(f => f.state == "Idle");
		Assert.Equal(color, waiting.color);
		player.Do(Player.Point("press", waiting.x, waiting.y), "release", "wait 2");
		Assert.Equal(color, player.LoadedFish().color);
	}

	/// <summary>
	/// Plays as a simple player would: shoots the loaded fish at a reachable group of its colour,
	/// swaps to the waiting fish when it has a better one, and on a timer level sends a fish with
	/// nothing to hit away. Stops when a dialog opens or after maxShots fish.
	/// </summary>
	static void PlayGreedily(Player player, int maxShots)
	{
		// Timer levels are recognised by TimerText in the show output.
		bool timer = player.Do("show").Contains("TimerText");
		bool swapped = false;
		int shots = 0;
		// Swaps and drags that do not launch use turns too, so up to three turns are allowed per
		// shot.
		for (int turn = 0; turn < 3 * maxShots && shots < maxShots; turn++) {
			WaitForTurn(player);
			if (player.Do("show").Contains("Dialog/"))
				break;
			List<Player.Thing> fish = player.List("Fish");
			List<Player.Thing> bubbles = player.List("Bubble");
			Player.Thing loaded = fish.FirstOrDefault(f => f.state == "Loaded");
			Player.Thing waiting = fish.FirstOrDefault(f => f.state == "Idle");
			// No loaded fish or an empty field means the turn is not ready yet, so the loop waits
			// and tries again.
			if (loaded == null || bubbles.Count == 0) {
				player.Do("wait 0.5");
				continue;
			}
			(Player.Thing target, float score) = BestTarget(bubbles, loaded);
			// Swaps only when the waiting fish scores more than one point better. The swapped flag
			// stops two swaps in a row, so the fish cannot be swapped back and forth.
			if (waiting != null && !swapped && BestTarget(bubbles, waiting).score > score + 1) {
				player.Do(Player.Point("press", waiting.x, waiting.y), "release", "wait 0.75");
				swapped = true;
				continue;
			}
			swapped = false;
			// With nothing worth hitting, a timer level throws the fish two units down to get the
			// next one. Otherwise the fish aims at the lowest bubble of its colour, or at the
			// lowest bubble of all.
			if (target == null && timer)
				target = new Player.Thing { x = loaded.x, y = loaded.y - 2f };
			else if (target == null)
				target = bubbles.Where(b => b.color == loaded.color).OrderBy(b => b.y).FirstOrDefault() ?? bubbles.OrderBy(b => b.y).First();
			Release(player, loaded, target.x, target.y);
			// Only a launch that leaves a Live fish counts as a shot. A drag that did not launch
			// waits and goes round again.
			if (player.List("Fish").Any(f => f.state == "Live"))
				shots++;
			else
				player.Do("wait 0.25");
		}
		// Lets the last shot settle before the caller reads the dialog.
		WaitForTurn(player);
	}

	/// <summary>
	/// Scores each bubble of the fish's colour that a straight path reaches: group size, plus 2 for
	/// each trapped fish, minus a tenth of the distance. For example, a group of 3 holding one
	/// trapped fish 4 units away scores 3 + 2 - 0.4 = 4.6. Lone bubbles are skipped, and a score
	/// must beat 0, so null comes back when no group qualifies.
	/// </summary>
	static (Player.Thing target, float score) BestTarget(List<Player.Thing> bubbles, Player.Thing fish)
	{
		Player.Thing best = null;
		float bestScore = 0f;
		foreach (Player.Thing b in bubbles.Where(b => b.color == fish.color)) {
			if (!PathClear(bubbles, fish, b))
				continue;
			List<Player.Thing> group = new List<Player.Thing> { b };
			// The group grows while it is walked; the index loop reaches bubbles added along the
			// way, and the Contains check adds each bubble once. Neighbours lie within 0.6 in x
			// and 0.5 in y.
			for (int i = 0; i < group.Count; i++)
				group.AddRange(bubbles.Where(n => n.color == b.color && !group.Contains(n)
					&& Math.Abs(n.x - group[i].x) < 0.6f && Math.Abs(n.y - group[i].y) < 0.5f).ToList());
			if (group.Count < 2)
				continue;
			float distance = Vector2.Distance(new Vector2(fish.x, fish.y), new Vector2(b.x, b.y));
			float score = group.Count + 2 * group.Count(g => g.name == "BubbleTrappedFish") - 0.1f * distance;
			if (score > bestScore) {
				best = b;
				bestScore = score;
			}
		}
		return (best, bestScore);
	}

	/// <summary>No other bubble within a fish's reach of the straight path up to the target.</summary>
	static bool PathClear(List<Player.Thing> bubbles, Player.Thing fish, Player.Thing target)
	{
		Vector2 from = new Vector2(fish.x, fish.y), to = new Vector2(target.x, target.y);
		// The end is pulled half a unit back toward the fish, so bubbles right beside the target
		// do not count as blocking it.
		to -= (to - from).normalized * 0.5f;
		foreach (Player.Thing b in bubbles.Where(b => b != target)) {
			Vector2 p = new Vector2(b.x, b.y);
			// t places the bubble's nearest point on the segment, clamped to 0..1 so it stays
			// between the ends. Any bubble within 0.55 of that point blocks the path.
			float t = Mathf.Clamp01(Vector2.Dot(p - from, to - from) / (to - from).sqrMagnitude);
			if (Vector2.Distance(p, from + t * (to - from)) <= 0.55f)
				return false;
		}
		return true;
	}

	static bool OnHexGrid(float x, float y)
	{
		// Odd rows are shifted by one radius. The check uses != 0 rather than == 1, so negative
		// odd rows, where % gives -1, shift too.
		int row = Mathf.RoundToInt(y / Layout.rowHeight);
		float column = (x - (row % 2 != 0 ? Layout.bubbleRad : 0f)) / Layout.spaceBetweenColumns;
		// On the grid means within 0.011 of the row's height and within 0.03 of a whole column.
		return Mathf.Abs(y - row * Layout.rowHeight) < 0.011f && Mathf.Abs(column - Mathf.Round(column)) < 0.03f;
	}

	/// <summary>
	/// Rounds to hundredths so float positions compare as strings; for example, (0.504, -1.2) gives
	/// "50,-120".
	/// </summary>
	static string Key(float x, float y) => Mathf.RoundToInt(x * 100) + "," + Mathf.RoundToInt(y * 100);

	/// <summary>
	/// The dots are children of AimLine/DottedLine, and inactive ones are skipped.
	/// </summary>
	static List<Transform> AimDots() =>
		GameObject.Find("AimLine").transform.Find("DottedLine").Cast<Transform>().Where(t => t.gameObject.activeInHierarchy).ToList();

	/// <summary>Lets the seconds pass and returns the points texts that appeared in the world.</summary>
	static List<string> WatchPoints(Player player, float seconds)
	{
		// Texts already present are marked seen first, so only those that appear during the wait
		// are returned.
		HashSet<UnityEngine.UI.Text> seen = new HashSet<UnityEngine.UI.Text>(LevelRefs().InWorldTextGO.GetComponentsInChildren<UnityEngine.UI.Text>());
		List<string> points = new List<string>();
		// Steps of 0.05 s. The 0.001 margin keeps float drift from adding a step, so 0.1 s gives
		// two steps.
		for (float t = 0f; t < seconds - 0.001f; t += 0.05f) {
			player.Do("wait 0.05");
			foreach (UnityEngine.UI.Text text in LevelRefs().InWorldTextGO.GetComponentsInChildren<UnityEngine.UI.Text>())
				if (seen.Add(text))
					points.Add(text.text);
		}
		return points;
	}

	static List<GameObject> BubblesNear(Player.Thing seen, float radius) => BubblesNear(new Vector2(seen.x, seen.y), radius);

	static List<GameObject> BubblesNear(Vector2 pos, float radius) =>
		GameObject.FindGameObjectsWithTag("Bubble").Where(b => Vector2.Distance(b.transform.position, pos) < radius).ToList();

	/// <summary>
	/// The Fish nearest the given point. First throws if no fish exists.
	/// </summary>
	static Fish FishAt(Player.Thing seen) =>
		UnityEngine.Object.FindObjectsOfType<Fish>().OrderBy(f => Vector2.Distance(f.transform.position, new Vector2(seen.x, seen.y))).First();

	/// <summary>
	/// Reads the static field of Colors with the same name as the colour string, so "Red" gives
	/// Colors.Red.
	/// </summary>
	static ColorType ColorOf(string name) => (ColorType)typeof(Colors).GetField(name).GetValue(null);

	/// <summary>
	/// Counts children by activeSelf, so a child counts even when its parent is inactive.
	/// </summary>
	static int ActiveChildren(Transform parent) => parent.Cast<Transform>().Count(t => t.gameObject.activeSelf);

	static LevelManager LevelManager() => UnityEngine.Object.FindObjectOfType<LevelManager>();

	static FishManager FishManager() => UnityEngine.Object.FindObjectOfType<FishManager>();

	static ClustersMangager ClustersManager() => UnityEngine.Object.FindObjectOfType<ClustersMangager>();

	static LevelReferencesManager LevelRefs() => UnityEngine.Object.FindObjectOfType<LevelReferencesManager>();

	/// <summary>
	/// Null after the level has been destroyed, by Unity's overloaded comparison.
	/// </summary>
	static GameObject Level() => LevelManager().currentLevelGO;
}
