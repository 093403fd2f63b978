/*
 * Assigns colors and types to the bubbles of a generated level, reading weights and transforms
 * from the GenerateLevel on the same object. ColorAllBubbles draws a weighted random color for
 * each bubble and can then recolor bubbles to differ from their neighbors; last, it blackens the
 * empties. SetBubbleTypes draws a weighted type for each bubble, then turns random bubbles into
 * tube plugs, one per tube position. All changes go through each bubble's Colorable.
 */
using System.Collections.Generic;
using UnityEngine;

// bubble colors and types
public class LvlGenColorType : MonoBehaviour
{
	private GenerateLevel gL;


	private void Awake() 
	{
		gL = GetComponent<GenerateLevel>();
	}

	// bubble colors:
	private List<ColorType> colorsInPlay = new List<ColorType>();  
	public void ColorAllBubbles()
	{
		foreach (Transform lane in gL.clustersTrans) {
			foreach (Transform child in lane) {
				SetBubbleColor(child.gameObject, 
					BubbleColor(child.position));
			}
		}

		if (gL.reduceMatchingColors > 0) {
			ReduceNeighborColors(gL.reduceMatchingColors);
		}
		foreach (Transform child in gL.emptiesTrans) {
			SetBubbleColor(child.gameObject, Colors.Black);
		}
	}

	/// <summary>
	/// Only whether amount is above 0 and above 0.5 matters. A bubble is recolored only when its
	/// neighbors show fewer colors than are in play, so a free color exists, and the shuffle makes
	/// the pick random among the free ones. A child without a Colorable ends the whole pass.
	/// </summary>
	private void ReduceNeighborColors(float amount) 
	{
		colorsInPlay = SelectedColors();
		if (amount > 0.5f) {
			SortAllBubbles();
		}
		foreach (Transform lane in gL.clustersTrans) {
			foreach (Transform child in lane) {
				Colorable colorable = child.GetComponent<Colorable>();
				if (!colorable) {
					return;
				}
				List<ColorType> neighborColors = LevelGen.NeighborColors(child);
				if (neighborColors.Count < colorsInPlay.Count) {
					colorsInPlay.Shuffle();
					foreach (ColorType color in colorsInPlay) {
						if (!neighborColors.Contains(color)) {
							SetBubbleColor(child.gameObject, color);
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Reorders each lane so that the sibling after each bubble is the nearest of those that follow
	/// it, by Layout.DistanceFrom.
	/// </summary>
	private void SortAllBubbles()
	{
		foreach (Transform lane in gL.clustersTrans) {
			for (int i=0; i<lane.childCount-2; i++) {
				Transform child1 = lane.GetChild(i);
				Transform nearest = null;
				for (int j=i+1; j<lane.childCount-1; j++) {
					if (!nearest 
						|| Layout.DistanceFrom(child1.position,lane.GetChild(j).position) < 
							Layout.DistanceFrom(child1.position,nearest.position)) {
						nearest = lane.GetChild(j);
					}
				}
				nearest.SetSiblingIndex(i+1);
			}
		}
	}

	private void SetBubbleColor(GameObject bubble, ColorType newColor) 
	{
		Colorable colorable = bubble.GetComponent<Colorable>();
		colorable.SetNewBubbleColor(newColor);
	}

	private ColorType BubbleColor(Vector2 pos)
	{
		float ran = Random.value;
		float total = 0;
		float sum = 0;
		ColorType color = Colors.White;
		// Cumulative weighted pick. With chances 1, 1, 2 (the rest 0) the total is 4, so ran 0.6
		// passes 0.25 and 0.5 and picks the third color. If every chance is 0 the division gives
		// NaN, no test passes and White is returned.
		foreach (float chance in gL.colorChances) {
			total += chance;
		} for (int i=0; i<Colors.SixColors.Count; i++) {
			sum += gL.colorChances[i];
			if (ran < sum/total) {
				color = Colors.SixColors[i];
				break;
			}
		}
		return color;
	} 

	private List<ColorType> SelectedColors() 
	{
		List<ColorType> selectedColors = new List<ColorType>();
		for (int i = 0; i<Colors.SixColors.Count; i++) {
			if (gL.colorChances[i] > 0) {
				selectedColors.Add(Colors.SixColors[i]);
			}
		}
		return selectedColors;
	}

	// bubble types:
	public void SetBubbleTypes()
	{
		foreach (Transform lane in gL.clustersTrans) {
			foreach (Transform child in lane) {
				SetBubbleType(child.gameObject, RandomizedBubbleType());
			}
		}
		ConvertTubePlugs();
	}

	private void ConvertTubePlugs()
	{
		if (gL.tubePositions == null || gL.tubePositions.Length == 0) {
			return;
		}
		// Searches the whole scene by tag and skips objects named EmptyBubble. At most as many
		// bubbles are converted as there are tube positions.
		GameObject[] bubbles = GameObject.FindGameObjectsWithTag("Bubble");
		bubbles.Shuffle();
		int numConverted = 0;
		for (int i=0; i<bubbles.Length; i++) {
			if (numConverted >= gL.tubePositions.Length) {
				break;
			}
			if (bubbles[i].name != "EmptyBubble") {
				SetBubbleType(bubbles[i], "TubePlug");
				numConverted++;
			}
		}
	}
		
	private void SetBubbleType(GameObject bubble, string type) 
	{
		Colorable colorable = bubble.GetComponent<Colorable>();
		// Basic leaves the bubble as it is, and an unknown type string is ignored.
		switch (type) {
		case "Basic":
			return;
		case "Goal":
			colorable.SetAsGoal();
			break;
		case "OilGoal":
			colorable.SetAsGoalOil();
			break;
		case "UnPopGoal":
			colorable.SetAsGoalNonMatch();
			break;
		case "TubePlug":
			colorable.SetAsTubePlug();
			break;
		default:
			break;
		}
	}

	private string RandomizedBubbleType()
	{
		// Same cumulative scheme as BubbleColor over the four type weights. When no share passes,
		// for instance with all weights 0, the result is Goal.
		float ran = Random.value;
		float sum = 0;
		float total = gL.typeChanceBasic + gL.typeChanceGoal + 
							gL.typeChanceOilGoal + gL.typeChanceNonMatchGoal;

		sum += gL.typeChanceBasic;
		if (ran < sum/total) {
			return "Basic";
		}
		sum += gL.typeChanceGoal;
		if (ran < sum/total) {
			return "Goal";
		}
		sum += gL.typeChanceOilGoal;
		if (ran < sum/total) {
			return "OilGoal";
		}
		sum += gL.typeChanceNonMatchGoal;
		if (ran < sum/total) {
			return "UnPopGoal";
		}
		return "Goal";
	}
} 
