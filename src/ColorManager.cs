/*
 * Picks the colour of each new fish from the colours still on the board, and holds material and
 * colour slots for bubbles, fish, goals and puffers. ColorsInPlay scans the Bubble-tagged objects
 * for distinct colours other than white and grey, and RandomColor picks one of them uniformly.
 * NextFishColor rerolls whenever the pick would make a fourth fish in a row of the same colour. It
 * records each colour it picks this way in lastFishColors, which LastThreeFishColors reads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ColorManager : MonoBehaviour
{

    public Material redBubbleMat;
    public Material orangeBubbleMat;
    public Material yellowBubbleMat;
    public Material greenBubbleMat;
    public Material blueBubbleMat;
    public Material purpleBubbleMat;
    public Material whiteBubbleMat;
    public Material blackBubbleMat;

    public Material redFishMat;
    public Material orangeFishMat;
    public Material yellowFishMat;
    public Material greenFishMat;
    public Material blueFishMat;
    public Material purpleFishMat;
    public Material whiteFishMat;
    public Material greyFishMat;

    public Material redGoalBubbleMat;
    public Material orangeGoalBubbleMat;
    public Material yellowGoalBubbleMat;
    public Material greenGoalBubbleMat;
    public Material blueGoalBubbleMat;
    public Material purpleGoalBubbleMat;
    public Material whiteGoalBubbleMat;
    public Material greyGoalBubbleMat;

    public Material redPufferMat;
    public Material orangePufferMat;
    public Material yellowPufferMat;
    public Material greenPufferMat;
    public Material bluePufferMat;
    public Material purplePufferMat;

    public Material redGoalOilBubbleMat;
    public Material orangeGoalOilBubbleMat;
    public Material yellowGoalOilBubbleMat;
    public Material greenGoalOilBubbleMat;
    public Material blueGoalOilBubbleMat;
    public Material purpleGoalOilBubbleMat;
    public Material whiteGoalOilBubbleMat;

    public Material cleanBubbleMat;
    public Material oiledBubbleMat;


    /// <summary>
    /// These colour fields are kept out of Unity serialization, so they don't appear in the
    /// inspector and stay default clear black unless assigned at runtime.
    /// </summary>
    [System.NonSerialized]
    public Color white;
    [System.NonSerialized]
    public Color whiteDim;

    [System.NonSerialized]
    public Color whiteInv;


    [System.NonSerialized]
    public Color red;

    [System.NonSerialized]
    public Color redDim;

    [System.NonSerialized]
    public Color redInv;


    [System.NonSerialized]
    public Color orange;


    [System.NonSerialized]
    public Color orangeDim;

    [System.NonSerialized]
    public Color orangeInv;

    [System.NonSerialized]
    public Color yellow;

    [System.NonSerialized]
    public Color yellowDim;

    [System.NonSerialized]
    public Color yellowInv;

    [System.NonSerialized]
    public Color green;

    [System.NonSerialized]
    public Color greenDim;

    [System.NonSerialized]
    public Color greenInv;

    [System.NonSerialized]
    public Color blue;

    [System.NonSerialized]
    public Color blueDim;

    [System.NonSerialized]
    public Color blueInv;

    [System.NonSerialized]
    public Color purple;

    [System.NonSerialized]
    public Color purpleDim;

    [System.NonSerialized]
    public Color purpleInv;

    LevelReferencesManager lr;

    /// <summary>
    /// Every colour returned by the random path of NextFishColor is appended here; nothing in this
    /// class removes entries.
    /// </summary>
    List<ColorType> lastFishColors = new List<ColorType>();

    void Awake()
    {
        lr = GameObject.FindGameObjectWithTag("LevelManagers").GetComponent<LevelReferencesManager>();
    }

    public void LevelStarted()
    {
    }



    public List<ColorType> ColorsInPlay()
    {
        List<ColorType> cs = new List<ColorType>();
        GameObject[] allBubbles = GameObject.FindGameObjectsWithTag("Bubble");

        foreach (GameObject bGO in allBubbles)
        {
            Colorable bC = bGO.GetComponent<Colorable>();
            // Colours are compared by reference, since ColorType defines no equality, so two
            // separate ColorType objects with equal values would both be listed.
            if (bC && !cs.Contains(bC.color) && bC.color != Colors.White && bC.color != Colors.Grey)
            {
                cs.Add(bC.color);
            }
        }

        return cs;
    }

    public ColorType NextFishColor()
    {
        List<ColorType> colorsInPlay = ColorsInPlay();

        // With no coloured bubbles left, red is returned as a fallback and is not added to the
        // history.
        if (colorsInPlay.Count < 1)
        {
            Debug.Log("No Bubbles Left.");
            return Colors.Red;
        }

        // A single colour is returned without a streak check or a history entry, so these fish
        // never count toward a streak.
        if (colorsInPlay.Count == 1)
        {
            return colorsInPlay[0];
        }

        ColorType newColor = RandomColor(colorsInPlay);

        // Loops until the pick differs from a three-long streak. For example, a history of blue,
        // blue, blue with blue and red in play keeps rerolling until red. A null streak ends the
        // loop at once.
        while (newColor == LastThreeFishColors())
        {
            newColor = RandomColor(colorsInPlay);
        }

        lastFishColors.Add(newColor);

        return newColor;
    }

    public ColorType RandomColor(List<ColorType> colorsInPlay)
    {

        if (colorsInPlay.Count == 0) { return Colors.Red; }

        // The int overload excludes the maximum, so the index runs from 0 to Count - 1.
        int randI = UnityEngine.Random.Range(0, colorsInPlay.Count);
        return colorsInPlay[randI];
    }

    ColorType LastThreeFishColors()
    {
        int numFishColors = lastFishColors.Count;

        // Returns the streak colour only when the last three entries are the same object; a
        // history ending blue, red, blue gives null and bars no colour.
        if (numFishColors < 3) { return null; }

        if (lastFishColors[numFishColors - 1] == lastFishColors[numFishColors - 2]
            && lastFishColors[numFishColors - 2] == lastFishColors[numFishColors - 3])
        {
            return lastFishColors[numFishColors - 1];
        }

        return null;
    }

    public void NormalizeLevelBG()
    {
    }

    public void DimLevelBG()
    {

    }

}
