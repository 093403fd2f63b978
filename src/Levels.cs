using UnityEngine;

/// <summary>
/// The map levels, indexed by level number from 1. Slot 0 belongs to the special levels, which
/// bring their own prefab and take only their fish count from shotCounts[0]. No authored level
/// prefab is in the project, so prefabLevels holds none and every map level is generated from
/// its LevelData. A shot count of 0 makes a level play against its timerSeconds instead.
/// </summary>
public static class Levels {

	public static LevelData[] levels;
	public static GameObject[] prefabLevels;
	public static int[] shotCounts;

	/// <summary>
	/// Called from the Awakes of LevelManager and GenerateLevel; only the first call fills the
	/// arrays.
	/// </summary>
	public static void InitializeLevels() {
		if (levels != null) {
			return;
		}
		levels = new LevelData[11];
		prefabLevels = new GameObject[levels.Length];
		shotCounts = new int[levels.Length];

		shotCounts[0] = 10;

		// Levels 1 to 4 are the beginner levels; TutorialLevel knows them by name.
		// The second starfish (catcher) is the one the tutorial hand points at.
		levels[1] = new LevelData {
			levelName = "LearnStarfish",
			randomSeed = 1,
			bubblesPerClusterCount = 24,
			targetDensity = 6f,
			mirrorX = true,
			mirrorY = true,
			colorChances = new float[] { 1f, 0f, 1f, 0f, 1f, 0f },
			typeChanceBasic = 1f,
			typeChanceGoal = 1f,
			catcherPositions = new GridPosition[] { new GridPosition(-3, -9), new GridPosition(4, -9) },
		};
		shotCounts[1] = 15;

		// Two colors, so matches come often.
		levels[2] = new LevelData {
			levelName = "LearnOnFire",
			randomSeed = 2,
			bubblesPerClusterCount = 30,
			targetDensity = 4f,
			mirrorX = true,
			colorChances = new float[] { 1f, 0f, 0f, 0f, 1f, 0f },
			typeChanceBasic = 2f,
			typeChanceGoal = 1f,
			catcherPositions = new GridPosition[] { new GridPosition(0, -8) },
		};
		shotCounts[2] = 15;

		// Two rows repeated upward make a tall field far above the catcher.
		levels[3] = new LevelData {
			levelName = "LearnFarther",
			randomSeed = 3,
			bubblesPerClusterCount = 30,
			targetDensity = 5f,
			copyPasteRows = 2,
			copyPasteRowCopies = 2,
			colorChances = new float[] { 1f, 1f, 0f, 1f, 0f, 0f },
			typeChanceBasic = 1f,
			typeChanceGoal = 1f,
			catcherPositions = new GridPosition[] { new GridPosition(0, -8) },
		};
		shotCounts[3] = 15;

		levels[4] = new LevelData {
			levelName = "LearnOil",
			randomSeed = 12,
			bubblesPerClusterCount = 30,
			targetDensity = 5f,
			mirrorX = true,
			colorChances = new float[] { 0f, 1f, 1f, 0f, 1f, 0f },
			typeChanceBasic = 1f,
			typeChanceGoal = 1f,
			typeChanceOilGoal = 1f,
			catcherPositions = new GridPosition[] { new GridPosition(0, -8) },
		};
		shotCounts[4] = 18;

		// Two clusters side by side, colors spread apart.
		levels[5] = new LevelData {
			levelName = "TwoClusters",
			randomSeed = 5,
			clusterPositions = new GridPosition[] { new GridPosition(-4, 0), new GridPosition(4, 0) },
			bubblesPerClusterCount = 22,
			targetDensity = 3.5f,
			colorChances = new float[] { 1f, 0f, 1f, 1f, 0f, 1f },
			reduceMatchingColors = 0.3f,
			typeChanceBasic = 1f,
			typeChanceGoal = 1f,
			catcherPositions = new GridPosition[] { new GridPosition(0, -8) },
		};
		shotCounts[5] = 20;

		// A row of nets above the field.
		levels[6] = new LevelData {
			levelName = "NetAbove",
			randomSeed = 6,
			netPositions = new GridPosition[] { new GridPosition(0, 6), new GridPosition(3, 6) },
			bubblesPerClusterCount = 30,
			targetDensity = 4.5f,
			mirrorX = true,
			colorChances = new float[] { 1f, 0f, 0f, 1f, 1f, 0f },
			typeChanceBasic = 1f,
			typeChanceGoal = 1f,
			catcherPositions = new GridPosition[] { new GridPosition(-3, -8), new GridPosition(3, -8) },
		};
		shotCounts[6] = 22;

		// Two pollution tubes in the side walls shoot a bubble in every third fish.
		levels[7] = new LevelData {
			levelName = "PollutionTubes",
			randomSeed = 7,
			bubblesPerClusterCount = 34,
			targetDensity = 4f,
			mirrorX = true,
			colorChances = new float[] { 0f, 1f, 1f, 1f, 1f, 0f },
			typeChanceBasic = 1f,
			typeChanceGoal = 1f,
			catcherPositions = new GridPosition[] { new GridPosition(0, -8) },
			tubePositions = new GridPosition[] { new GridPosition(-6, 2), new GridPosition(6, 2) },
			tubeLaunchVectors = new Vector2[] { new Vector2(1.5f, 0f), new Vector2(1.5f, 0f) },
			tubesPeriod = 3,
		};
		shotCounts[7] = 22;

		// Played against the clock: four columns repeated once to the right.
		levels[8] = new LevelData {
			levelName = "AgainstTheClock",
			randomSeed = 8,
			bubblesPerClusterCount = 24,
			targetDensity = 5f,
			copyPasteColumns = 4,
			copyPasteColCopies = 1,
			colorChances = new float[] { 1f, 1f, 0f, 0f, 1f, 0f },
			typeChanceBasic = 2f,
			typeChanceGoal = 1f,
			catcherPositions = new GridPosition[] { new GridPosition(-2, -8), new GridPosition(2, -8) },
			timerSeconds = 60,
		};
		shotCounts[8] = 0;

		// Many colors kept apart, with grey goals that only drop.
		levels[9] = new LevelData {
			levelName = "GreyGoals",
			randomSeed = 9,
			bubblesPerClusterCount = 36,
			targetDensity = 3f,
			mirrorY = true,
			colorChances = new float[] { 1f, 1f, 1f, 1f, 1f, 0f },
			reduceMatchingColors = 0.7f,
			typeChanceBasic = 2f,
			typeChanceGoal = 1f,
			typeChanceNonMatchGoal = 0.3f,
			catcherPositions = new GridPosition[] { new GridPosition(-4, -9), new GridPosition(0, -9), new GridPosition(4, -9) },
		};
		shotCounts[9] = 25;

		// Everything at once: two clusters mirrored both ways, six colors, every goal type and
		// one tube shooting up, one down.
		levels[10] = new LevelData {
			levelName = "AllTogether",
			randomSeed = 10,
			clusterPositions = new GridPosition[] { new GridPosition(0, 0), new GridPosition(4, 0) },
			bubblesPerClusterCount = 20,
			targetDensity = 4f,
			mirrorX = true,
			mirrorY = true,
			colorChances = new float[] { 1f, 1f, 1f, 1f, 1f, 1f },
			reduceMatchingColors = 0.3f,
			typeChanceBasic = 2f,
			typeChanceGoal = 1f,
			typeChanceOilGoal = 0.5f,
			typeChanceNonMatchGoal = 0.2f,
			catcherPositions = new GridPosition[] { new GridPosition(-4, -9), new GridPosition(0, -9), new GridPosition(4, -9) },
			tubePositions = new GridPosition[] { new GridPosition(-7, 2), new GridPosition(7, 2) },
			tubeLaunchVectors = new Vector2[] { new Vector2(1.5f, 0.5f), new Vector2(1.5f, -0.5f) },
			tubesPeriod = 2,
		};
		shotCounts[10] = 25;
	}
}
