/*
 * Regroups the scene's bubbles after each pop and drops whatever is no longer held up.
 * BubblesPopped rebuilds the list of Bubble-tagged objects and splits it into connected clusters
 * through Stickable.PropogateCluster. It then drops a lone bubble or an all-grey field, moves the
 * off-limits line, and re-centres the active cluster's circle collider on the bubbles' mean
 * height. Last, it drops every cluster with no bubble near that collider's centre. The collider is
 * fetched lazily from the active fish cluster, so CenterCircleCollider has to run before the
 * waterline test reads it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ClustersMangager : MonoBehaviour
{

    private List<GameObject> allBubbles;
    private LevelReferencesManager lr;
    private CircleCollider2D circ;

    /// <summary>
    /// World y of the off-limits line; it is -6 only until UpdateOffLimits first runs.
    /// </summary>
    public float yOffLimits = -6;

    private List<Stickable> propogatedBubbles = new List<Stickable>();
    private List<List<Stickable>> allClusters = new List<List<Stickable>>();

    void Awake()
    {
        GameObject lrGO = GameObject.FindGameObjectWithTag("LevelManagers");
        if (lrGO) { lr = lrGO.GetComponent<LevelReferencesManager>(); }
    }

    public void NewLevelLoaded()
    {
        // Invoke delays the update by 0.1 s, so the bounds are read on a later frame rather than
        // during this call; BubbleAdded does the same.
        Invoke("UpdateOffLimits", 0.1f);
    }

    public void BubblesPopped()
    {
        UpdateAllBubbles();

        UpdateAllClusters();

        CheckForOnlySoloGrey();

        UpdateOffLimits();
        CenterCircleCollider();
        // Runs after CenterCircleCollider so the waterline test sees the new offset; with one or
        // no cluster the test is skipped.
        if (allClusters.Count > 1) { CheckForDroppableCluster(); }
    }

    public void BubbleAdded()
    {
        Invoke("UpdateOffLimits", 0.1f);
    }


    private void UpdateOffLimits()
    {
        // Takes the lower of the two limits. For example, a bubble bottom of -3 gives -3.75 and a
        // catcher bottom of -4 gives -4.25, so the line sits at -4.25.
        yOffLimits = Mathf.Min(lr.levelCamera.bubbleBounds.min.y - .75f, CatcherBounds().min.y - .25f);

        lr.offLimitsLineT.position = new Vector3(0, yOffLimits, 0);
        lr.offLimitsLineT.gameObject.SetActive(true);
    }

    Bounds CatcherBounds()
    {
        // A default Bounds is a zero-size box at the origin, so the origin is always inside the
        // result, and with no catchers min.y is 0.
        Bounds catcherBounds = new Bounds();
        GameObject[] catchers = GameObject.FindGameObjectsWithTag("FishCatcher");
        foreach (GameObject catcher in catchers)
        {
            CircleCollider2D catcherCirc = catcher.GetComponent<CircleCollider2D>();
            catcherBounds.Encapsulate(catcherCirc.bounds);

        }
        return catcherBounds;
    }



    void UpdateAllBubbles()
    {
        allBubbles = new List<GameObject>(GameObject.FindGameObjectsWithTag("Bubble"));
    }

    void UpdateAllClusters()
    {
        propogatedBubbles.Clear();
        allClusters.Clear();

        // Each pass seeds a new cluster from the first bubble not yet assigned; the loop ends once
        // every bubble's Stickable appears in propogatedBubbles.
        while (UnpropogatedBubble() != null)
        {
            allClusters.Add(new List<Stickable>());
            // The fresh list is handed to PropogateCluster and then read back as this cluster's
            // members.
            UnpropogatedBubble().GetComponent<Stickable>().PropogateCluster(allClusters[allClusters.Count - 1]);

            foreach (Stickable bubble in allClusters[allClusters.Count - 1])
            {
                propogatedBubbles.Add(bubble);
            }

        }
    }

    GameObject UnpropogatedBubble()
    {
        foreach (GameObject bubble in allBubbles)
        {
            if (!propogatedBubbles.Contains(bubble.GetComponent<Stickable>())) { return bubble; }
        }

        return null;
    }

    void CenterCircleCollider()
    {
        float totalYPos = 0f;
        // With no bubbles the collider is left untouched, which also avoids dividing by zero
        // below.
        if (allBubbles.Count == 0) { return; }
        foreach (GameObject bubble in allBubbles)
        {
            totalYPos += bubble.transform.position.y;
        }

        float avgYPos = (totalYPos / allBubbles.Count);

        if (circ == null)
        {
            UpdateCircCol();
        }

        // The offset is relative to the collider's transform, so a mean y of 2 with the transform
        // at 0.5 gives an offset of 1.5.
        circ.offset = new Vector2(0, avgYPos - circ.transform.position.y);

        circ.radius = lr.levelCamera.bubbleBounds.extents.y;
    }

    void CheckForOnlySoloGrey()
    {
        if (allBubbles.Count == 1)
        {
            Stickable onlyStick = allBubbles[0].GetComponent<Stickable>();
            if (onlyStick) { onlyStick.Drop(); }
        }
        else if (AllBubblesAreGrey())
        {
            // This drops every Stickable in the scene, not only the Bubble-tagged ones. With an
            // empty bubble list AllBubblesAreGrey returns true, so this branch runs.
            List<Stickable> allStickables = new List<Stickable>(FindObjectsOfType<Stickable>());

            DropAllBubbles(allStickables);
        }
    }

    bool AllBubblesAreGrey()
    {
        foreach (GameObject bub in allBubbles)
        {
            Colorable bubbleColorable = bub.GetComponent<Colorable>();

            // A bubble without a Colorable counts as not grey, which ends the check.
            if (!bubbleColorable)
            {
                return false;
            }

            if (bubbleColorable.color != Colors.Grey)
            {
                return false;
            }
        }

        return true;
    }

    void UpdateCircCol()
    {
        circ = lr.fishMG.ActiveCluster().GetComponent<CircleCollider2D>();
    }

    void CheckForDroppableCluster()
    {
        foreach (List<Stickable> cluster in allClusters)
        {
            if (!BubblesTouchingWaterline(cluster)) { DropAllBubbles(cluster); }
        }
    }

    bool BubblesTouchingWaterline(List<Stickable> cluster)
    {
        foreach (Stickable bubble in cluster)
        {
            // The centre in world y is the offset plus the transform's y, the same split
            // CenterCircleCollider wrote.
            float circCenterY = circ.offset.y + circ.transform.position.y;

            // Only the vertical gap is tested: one bubble within one bubble radius above or below
            // the centre keeps its whole cluster from dropping.
            if (Mathf.Abs(circCenterY - bubble.transform.position.y) < Layout.bubbleRad)
            {
                return true;
            }
        }

        return false;
    }

    void DropAllBubbles(List<Stickable> stickables)
    {
        foreach (Stickable stick in stickables)
        {
            stick.Drop();
        }

        CenterCircleCollider();
    }

}
