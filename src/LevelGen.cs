/*
 * Provides static neighbour lookups on the bubble grid. Six offsets to adjacent slots are built
 * once, then checked either against a list of planned positions or with physics overlap tests
 * against objects already in the scene. The physics variants differ only in what they count: any
 * collider, objects named Bubble, or the distinct colours of those bubbles.
 */
using System.Collections.Generic;
using UnityEngine;
public class LevelGen : MonoBehaviour
{
    public static float bubRadius;

    public static List<Vector2> neighborPositions;

    static LevelGen()
    {
        bubRadius = Layout.bubbleRad;

        // Offsets in order right, lower right, lower left, left, upper left, upper right;
        // diagonals shift half a step by bubbleRad and one rowHeight down or up.
        neighborPositions = new List<Vector2>();
        neighborPositions.Add(new Vector2(Layout.spaceBetweenColumns, 0));
        neighborPositions.Add(new Vector2(Layout.bubbleRad, -Layout.rowHeight));
        neighborPositions.Add(new Vector2(-Layout.bubbleRad, -Layout.rowHeight));
        neighborPositions.Add(new Vector2(-Layout.spaceBetweenColumns, 0));
        neighborPositions.Add(new Vector2(-Layout.bubbleRad, Layout.rowHeight));
        neighborPositions.Add(new Vector2(Layout.bubbleRad, Layout.rowHeight));
    }
    
    //How many of the possible positions are already filled up
    public static int AnyNeighborsCount(List<Vector2> v2List, Vector2 position)
    {
        // Result ranges 0 to 6; each offset is tested against the whole list with Layout.SamePos.
        int anyNeighborsCount = 0;
        for (int i = 0; i < neighborPositions.Count; i++)
        {
            if (ListContains(v2List, position + neighborPositions[i]))
            {
                anyNeighborsCount++;
            }
        }
        return anyNeighborsCount;
    }

    //Any bubbles in the list within a certain range
    public static bool ListContains(List<Vector2> list, Vector2 vector)
    {
        foreach (Vector2 vect in list)
        {
            if (Layout.SamePos(vect, vector))
            {
                return true;
            }
        }
        return false;
    }


    public static int SlotHits(Vector2 checkPos)
    {
        int slotHits = 0;
        foreach (var pos in neighborPositions)
        {
            // Any collider in the circle counts, bubble or not, so the result is 0 to 6.
            var col = Physics2D.OverlapCircle(checkPos + pos, bubRadius * 0.96f); //Empty object is 0.96 the diameter of a bubble
            if (col) { slotHits++; }
        }
        return slotHits;
    }

    public static int NeighborBubsCount(Vector2 checkPos)
    {
        int slotHits = 0;
        foreach (var pos in neighborPositions)
        {
            var col = Physics2D.OverlapCircle(checkPos + pos, bubRadius * 0.96f); //Empty object is 0.96 the diameter of a bubble
            // Only colliders whose object is named Bubble are counted.
            if (col && col.gameObject.name == "Bubble") { slotHits++; }
        }
        return slotHits;
    }

    public static List<ColorType> NeighborColors(Transform trans)
    {
        List<ColorType> foundColors = new List<ColorType>();
        foreach (var pos in neighborPositions)
        {
            var col = Physics2D.OverlapCircle((Vector2)trans.position + pos, bubRadius * 0.96f); //Empty object is 0.96 the diameter of a bubble
            if (col && col.gameObject.name == "Bubble")
            {
                Colorable colorable = col.gameObject.GetComponent<Colorable>();
                // Bubbles without a Colorable are skipped, and each colour is listed once, in the
                // order first met.
                if (colorable && !foundColors.Contains(colorable.color))
                {
                    foundColors.Add(colorable.color);
                }
            }
        }
        return foundColors;
    }
}
