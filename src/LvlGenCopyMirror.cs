/*
 * Reshapes the generated layout of nets and bubbles by symmetry or tiling. MirrorAll deletes
 * everything on the negative side of the chosen axes and redraws the positive side reflected.
 * CopyPaste keeps a centered block of rows and columns and draws repeated copies of it. Deleted
 * objects are also deactivated because Destroy only takes effect later in the frame, and the
 * redraw passes skip inactive objects so nothing deleted is copied.
 */
using UnityEngine;

public class LvlGenCopyMirror : MonoBehaviour
{
	private GenerateLevel gL;


	private void Awake() 
	{
		gL = GetComponent<GenerateLevel>();
	}

	public void MirrorAll(bool alongX, bool alongY)
	{
		// Walking children from the last index down keeps the loop valid while siblings are
		// destroyed.
		for (int i=gL.netsTrans.childCount-1; i>=0; i--) {
			GameObject child = gL.netsTrans.GetChild(i).gameObject;
			Vector2 pos = child.transform.position;
			if (alongY && pos.y < 0) {
				GameObject.Destroy(child.gameObject);
				child.SetActive(false);
			}
			if (alongX && pos.x < 0) {
				GameObject.Destroy(child.gameObject);
				child.SetActive(false);
			}  
		} 
		for (int i=gL.netsTrans.childCount-1; i>=0; i--) {
			GameObject child = gL.netsTrans.GetChild(i).gameObject;
			Vector2 pos = child.transform.position;
			// The small thresholds keep items lying on an axis from being copied onto themselves.
			// Reflected across the x axis a net is drawn at 180 degrees; across the y axis it
			// keeps its own angle.
			if (alongY && child.activeSelf && pos.y > 0.1f) { 		
				gL.DrawItem("NetOneWay", new Vector2(pos.x, -pos.y), gL.netsTrans, 180, "Net"); 
			}
			if (alongX && child.activeSelf && pos.x > 0.125f) { 
				gL.DrawItem("NetOneWay", new Vector2(-pos.x, pos.y), gL.netsTrans, 
										child.transform.localEulerAngles.z, "Net");
			}
			// With both axes, an item in the positive quadrant also gets a diagonal copy. A bubble
			// at (1, 2) yields (1, -2), (-1, 2) and (-1, -2).
			if (alongX && alongY && child.activeSelf && pos.x > 0.125f && pos.y > 0.1f) {
				gL.DrawItem("NetOneWay", new Vector2(-pos.x, -pos.y), gL.netsTrans, 180, "Net");
			}
		}


		foreach (Transform lane in gL.clustersTrans) {
			for (int i=lane.childCount-1; i>=0; i--) {
				GameObject child = lane.GetChild(i).gameObject;
				Vector2 pos = child.transform.position;
				if (alongY && pos.y < 0) {
					GameObject.Destroy(child.gameObject);
					child.SetActive(false);
				}
				if (alongX && pos.x < 0) {
					GameObject.Destroy(child.gameObject);
					child.SetActive(false);
				}
			} 
		}
		foreach (Transform lane in gL.clustersTrans) {
			for (int i=lane.childCount-1; i>=0; i--) {
				GameObject child = lane.GetChild(i).gameObject;
				Vector2 pos = child.transform.position;
				if (alongY && child.activeSelf && pos.y > 0.1f) {		
					gL.DrawItem("Bubble", new Vector2(pos.x, -pos.y), lane, 0, "Bubble"); 
				}
				if (alongX && child.activeSelf && pos.x > 0.125f) {		
					gL.DrawItem("Bubble", new Vector2(-pos.x, pos.y), lane, 0, "Bubble"); 
				}
				if (alongX && alongY && child.activeSelf && pos.x > 0.125f && pos.y > 0.1f) {
					gL.DrawItem("Bubble", new Vector2(-pos.x, -pos.y), lane, 0, "Bubble");
				}
			} 
		}
	}

	public void CopyPaste(int numRowsToCopy, int numRowCopies, int numColsToCopy, int numColCopies)
	{
		if (numRowCopies == 0 && numColCopies == 0) {
			return;
		}
		// Half the size of the kept block: 4 rows give a half-height of 2 row heights. A count of
		// 0 gives 0, which turns off trimming on that axis.
		float radiusRow = Layout.rowHeight * numRowsToCopy * 0.5f;
		float radiusCol = Layout.spaceBetweenColumns * numColsToCopy * 0.5f;
		foreach (Transform lane in gL.clustersTrans) {
			for (int i=lane.childCount-1; i>=0; i--) {
				GameObject child = lane.GetChild(i).gameObject;
				DeleteItemOutsideRange(child, radiusRow, radiusCol);

				// Row and column copies are each made from the original, so no diagonal tiles
				// appear when both are requested.
				if (numRowCopies > 0) {
					DuplicateAlongXOrY("Bubble", child, lane, numRowsToCopy, 0, numRowCopies);
				}
				if (numColCopies > 0) {
					DuplicateAlongXOrY("Bubble", child, lane, 0, numColsToCopy, numColCopies);
				}
			} 
		}
		for (int i=gL.netsTrans.childCount-1; i>=0; i--) {
			GameObject child = gL.netsTrans.GetChild(i).gameObject;
			DeleteItemOutsideRange(child, radiusRow, radiusCol);
			if (numRowCopies > 0) {
				DuplicateAlongXOrY("NetOneWay", child, gL.netsTrans, numRowsToCopy, 0, numRowCopies); 
			}
			if (numColCopies > 0) {
				DuplicateAlongXOrY("NetOneWay", child, gL.netsTrans, 0, numColsToCopy, numColCopies);
			}
		} 
	}

	private void DeleteItemOutsideRange(GameObject item, float halfHeight, float halfWidth) 
	{
		Vector2 pos = item.transform.position;
		if (halfHeight > 0) {
			// The kept interval is half-open, [-half, half), so an item exactly on the upper edge
			// is removed.
			if (pos.y < -halfHeight || pos.y >= halfHeight) {
				GameObject.Destroy(item);
				item.SetActive(false);
			} 
		} 
		if (halfWidth > 0) {
			if (pos.x < -halfWidth || pos.x >= halfWidth) {
				GameObject.Destroy(item);
				item.SetActive(false);
			} 
		}
	}

	private void DuplicateAlongXOrY(string itemName, GameObject item, Transform parent,
									int numRows, int numCols, int numCopies)
	{
		Vector2 offset;
		for (int i = 1; i<=numCopies; i++) {
			// Copy i is shifted by i times the block size in grid coordinates, so copies stack one
			// block after another.
			offset = Layout.GridCoordsToVector2(numCols*i, numRows*i);
			if (item.activeSelf) {
				gL.DrawItem(itemName, (Vector2)item.transform.position + offset, parent, item.transform.localEulerAngles.z, item.name); 
			}
		}
	}
} 
