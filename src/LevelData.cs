/*
 * Holds one level's generation settings, with defaults that build a minimal level: one cluster at
 * the origin holding one bubble, equal odds for all six colours, every bubble a goal, and one fish
 * catcher below.
 */
using UnityEngine;
public class LevelData
{
    public string levelName = "NewLevel";
    public int randomSeed = 1;

    public GridPosition[] netPositions;
    public GridPosition[] clusterPositions = new GridPosition[] { new GridPosition(0, 0) };
    public int bubblesPerClusterCount = 1;
    public float targetDensity = 6f;

    public bool mirrorX;
    public bool mirrorY;

    public int copyPasteRows;
    public int copyPasteRowCopies;
    public int copyPasteColumns;
    public int copyPasteColCopies;

    public float[] colorChances = new float[] { 1f, 1f, 1f, 1f, 1f, 1f };
    public float reduceMatchingColors;

    public float[] typeChances;
    public float typeChanceBasic;
    public float typeChanceGoal = 1f;
    public float typeChanceOilGoal;
    public float typeChanceNonMatchGoal;

    public GridPosition[] catcherPositions = new GridPosition[] { new GridPosition(0, -6) };

    public GridPosition[] tubePositions;
    public Vector2[] tubeLaunchVectors;
    /// <summary>
    /// Copied into GenerateLevel.tubesPeriod along with the tube positions and launch vectors.
    /// </summary>
    public int tubesPeriod = 2;

    public int fishCount = 40;
    public int timerSeconds;
}
