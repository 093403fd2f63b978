/*
 * Places the left and right side walls around the level content, first filling in any missing
 * level transforms from scene objects found by name.
 */
using UnityEngine;

public class LvlGenWalls : MonoBehaviour
{
	private GenerateLevel gL;


	private void Awake() 
	{
		gL = GetComponent<GenerateLevel>();
	}

	public void AddWalls()
	{
		float width = 6; // how wide you want the screen to be 
		// The bounds start at 0, so the span always includes the center line.
		float minX = 0;
		float maxX = 0;
		float bubbleR = 0.75f;
		float catcherR = 0.5f;
		float tubeR = 0.25f;
		if (!gL.clustersTrans) {
			gL.clustersTrans = GameObject.Find("Clusters").transform;
		}
		if (!gL.newLevelTrans) {
			gL.newLevelTrans = gL.clustersTrans.parent;
		}
		if (!gL.catchersTrans) {
			gL.catchersTrans = GameObject.Find("FishCatchers").transform;
		}
		if (!gL.tubesTrans) {
			GameObject tubes = GameObject.Find("Tubes");
			if (tubes) {
				gL.tubesTrans = tubes.transform;
			}
		}
		if (!gL.wallsTrans) {
			gL.wallsTrans = new GameObject("Walls").transform;
			gL.wallsTrans.SetParent(gL.newLevelTrans);
		}

		foreach (Transform lane in gL.clustersTrans) {
			foreach (Transform child in lane) {
				// Each object widens the span by its own radius: 0.75 for active bubbles, 0.5 for
				// catchers and 0.25 for tubes.
				if (child.gameObject.activeInHierarchy && child.position.x-bubbleR < minX) {
					minX = child.position.x-bubbleR;
				}
				if (child.gameObject.activeInHierarchy && child.position.x+bubbleR > maxX) {
					maxX = child.position.x+bubbleR;
				}
			}
		}
		foreach (Transform child in gL.catchersTrans) {
			if (child.position.x-catcherR < minX) {
				minX = child.position.x-catcherR;
			}
			if (child.position.x+catcherR > maxX) {
				maxX = child.position.x+catcherR;
			}
		}
		if (gL.tubesTrans) {
			foreach (Transform child in gL.tubesTrans) {
				if (child.position.x-tubeR < minX) {
					minX = child.position.x-tubeR;
				}
				if (child.position.x+tubeR > maxX) {
					maxX = child.position.x+tubeR;
				}
			}
		}
		float minWidth = width;
		float contentWidth = maxX - minX;
		// Narrow content is padded evenly to the 6-unit width. Bounds -2 and 2 give width 4, so
		// each side moves out by 1, to -3 and 3.
		if (contentWidth < minWidth) {
			float extraWall = minWidth - contentWidth; 
			minX -= extraWall/2;
			maxX += extraWall/2;
		}

		gL.DrawItem("SideWall", new Vector2(minX,0), gL.wallsTrans, 0, "SideWallLeft"); 
		// The right wall is the same piece turned 180 degrees.
		gL.DrawItem("SideWall", new Vector2(maxX,0), gL.wallsTrans, 180, "SideWallRight"); 
	} 
}
