/*
 * Static geometry helpers for an offset bubble grid. They convert between integer grid cells and
 * world positions, test distances against fixed tolerances for overlap, neighbors and same
 * position, and check whether the pointer is over UI. All state is static and shared by every
 * caller. GridPositionToVector2 and Vector2ToGridPosition use the same row height, column spacing
 * and half-bubble shift on odd rows, so they invert each other for points near grid centers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class Layout : MonoBehaviour {

	public static float spaceBetweenColumns = 0.5f;
	public static float stickNeighborRadius = 0.265f;
	public static float matchNeighborRadius = 0.285f;
	public static float rowHeight = 0.43f;
    public static float bubbleRad = 0.25f;
    /// <summary>
    /// Compared through CloseEnough, so any y within 0.06 of this level counts as on the water.
    /// </summary>
    private static float waterLevel = 0.0f;
    private static Vector3 popOffset = new Vector3(0.05f, 0.05f, 0f);

    public static bool OnWater(Vector3 pos) {
        if (CloseEnough(pos.y, waterLevel)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Subtracts the nearest multiple of b rather than the floor multiple, so the result lies
    /// around -b/2..b/2. For example, fmod(8, 5) = 8 - 5*Round(1.6) = 8 - 10 = -2, where 8 % 5
    /// would give 3.
    /// </summary>
    public static float fmod(float a, float b) {
        return a - b * Mathf.Round(a / b);
    }

    /// <summary>
    /// Builds a pointer event at the current mouse position and raycasts it through every raycaster
    /// of the current EventSystem. Any hit at all counts, and there must be a current EventSystem.
    /// </summary>
    public static bool IsPointerOverUIObject() {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    public static Transform sideWallLeft;
    public static Transform sideWallRight;

    /// <summary>
    /// Vector2.Distance drops z, so only x/y separation matters; anything closer than one column
    /// width (0.5) overlaps.
    /// </summary>
    public static bool AreIntersecting(Vector3 pos1, Vector3 pos2) {
        float dist = Vector2.Distance(pos1, pos2);
        if (dist < spaceBetweenColumns) {
            return true;
        }
        return false;
    }

    public static Vector2 AngleDistanceToVector2(float angleInDegrees, float distance) {
        // Angle 0 points up (+y) and 90 points right (+x), because sin feeds x and cos feeds y.
        float angleInRad = angleInDegrees * Mathf.Deg2Rad;
        float sinVal = Mathf.Sin(angleInRad);
        float cosVal = Mathf.Cos(angleInRad);
        return new Vector2(sinVal, cosVal) * distance;
    }

    /// <summary>
    /// The lower bound 0.1 excludes a bubble matching itself. With spacing 0.5, row height 0.43 and
    /// shift 0.25, a side neighbor is 0.5 away and a diagonal one sqrt(0.25² + 0.43²) ≈ 0.497 away,
    /// so both fall under the 0.55 radius.
    /// </summary>
    public static bool AreNeighbors(Vector3 pos1, Vector3 pos2) {
		float dist = Vector2.Distance (pos1, pos2);
        float neighborRadius = spaceBetweenColumns * 1.1f;  //Really depends on icon size + spacing
        if (dist > 0.1f && dist < neighborRadius) {
			return true;
		}
		return false;
	}

    /// <summary>
    /// Same test with a 0.65 radius, which also admits bubbles slightly beyond the immediate ring.
    /// </summary>
    public static bool AreDistantNeighbors(Vector3 pos1, Vector3 pos2) {
        float dist = Vector2.Distance(pos1, pos2);
        float neighborRadius = spaceBetweenColumns * 1.3f;  //Really depends on icon size + spacing
        if (dist > 0.1f && dist < neighborRadius) {
            return true;
        }
        return false;
    }

    private static bool CloseEnough(float val1, float val2) {
        if(Mathf.Abs(val1 - val2) < 0.06f) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A squared distance under 0.00005 means a true distance under about 0.007.
    /// </summary>
    public static bool SamePos(Vector3 pos1, Vector3 pos2) {
        if(Vector3.SqrMagnitude(pos1 - pos2) < 0.00005f) {
            return true;
        }
        return false;
    }

    public static bool SamePos(Vector2 pos1, Vector2 pos2) {
        if (Vector2.SqrMagnitude(pos1 - pos2) < 0.00005f) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The squared threshold 0.1 allows a true distance up to about 0.316.
    /// </summary>
    public static bool SameGeneralPos(Vector2 pos1, Vector2 pos2) {
        if (Vector2.SqrMagnitude(pos1 - pos2) < 0.1f) {
            return true;
        }
        return false;
    }

    //used for popping offset
    public static float DistanceFromWithOffset(Vector3 origin, Vector3 pos) {
        //Popping animation is offet, compensate distance
        return Vector3.Distance(origin + popOffset, pos);
    }

    public static float DistanceFrom(Vector3 origin, Vector3 pos) {
        return Vector3.Distance(origin, pos);
    }

    public static float DistanceFrom(Vector2 origin, Vector2 pos) {
        return Vector2.Distance(origin, pos);
    }

    /// <summary>
    /// Returns the point two collider radii from the collider's center in the direction of
    /// vectorPos, where a same-size bubble would touch it. The radius is the collider's local
    /// value, without transform scale. If vectorPos equals the center, normalized is zero and the
    /// center itself comes back.
    /// </summary>
    public static Vector2 NearBubblePosAtVector(CircleCollider2D circleCol, Vector2 vectorPos) {
		return (vectorPos - (Vector2)circleCol.transform.position).normalized * circleCol.radius * 2 + (Vector2)circleCol.transform.position;
	}



    /// <summary>
    /// Odd rows shift right by one bubble radius. For example, (2, 1) gives x = 2*0.5 + 1*0.25 =
    /// 1.25 and y = 0.43. In C#, a negative odd row gives yIn % 2 = -1, so those rows shift left
    /// instead.
    /// </summary>
    public static Vector2 GridCoordsToVector2(int xIn, int yIn) {
        float yVal = 0f;     
        float xVal = 0f;
        yVal = yIn * rowHeight;
        if(yIn == 0) {
            xVal = xIn * spaceBetweenColumns;
        } else {
            xVal = xIn * spaceBetweenColumns + yIn % 2 * bubbleRad;
        }
        return new Vector2(xVal, yVal);
    }

    /// <summary>
    /// Same arithmetic as GridCoordsToVector2, taking a GridPosition.
    /// </summary>
    public static Vector2 GridPositionToVector2(GridPosition gridPos) {
        float yVal = 0f;
        float xVal = 0f;
        yVal = gridPos.y * rowHeight;
        if (gridPos.y == 0) {
            xVal = gridPos.x * spaceBetweenColumns;
        } else {
            xVal = gridPos.x * spaceBetweenColumns + gridPos.y % 2 * bubbleRad;
        }
        return new Vector2(xVal, yVal);
    }

    /// <summary>
    /// The row is rounded first because the column shift depends on its parity. For example, (1.25,
    /// 0.43) gives row 1 and x = Round((1.25 - 0.25) / 0.5) = 2, so it maps back to (2, 1).
    /// </summary>
    public static GridPosition Vector2ToGridPosition(Vector2 vPos) {
        int yIndex = 0;
        int xIndex = 0;

        yIndex = Mathf.RoundToInt(vPos.y / rowHeight);
        if (yIndex == 0) {
            xIndex = Mathf.RoundToInt(vPos.x / spaceBetweenColumns);
        } else {
            // The odd-row shift that GridPositionToVector2 adds is taken off before dividing by the
            // column width.
            xIndex = Mathf.RoundToInt((vPos.x - yIndex % 2 * bubbleRad) / spaceBetweenColumns);
        }
        return new GridPosition(xIndex, yIndex);
    }

}
