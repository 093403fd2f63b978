/*
 * Creates bubbles from the Level/Bubble resource and rewards large single-color pops with a super
 * bubble. Each pop reported through MatchablePopped joins the current group if it is the first or
 * shares the group's color. Update waits until 0.25 s pass with no new addition. If the group then
 * holds at least five bubbles and the first super bubble's level is above zero, the group-colored
 * bubble nearest the first popped one is replaced by a super bubble. The group list is cleared
 * after every timeout.
 */
using System.Collections.Generic;
using UnityEngine;


public class MatchableManager : MonoBehaviour
{

    [System.NonSerialized]
    public LevelReferencesManager lr;
    GlobalReferenceManager r;

    public bool RandomizeBubbleColors;

    List<Matchable> poppedMatchables = new List<Matchable>();

    ColorType groupColor;
    float sameGroupTimer;
    float sameGroupTimeout = 0.25f;

    public AudioClip newBubbleSFX;

    void Awake()
    {
        r = FindObjectOfType<GlobalReferenceManager>();
        lr = FindObjectOfType<LevelReferencesManager>();
    }

    public Matchable InstantiateNewMatchable(Vector3 pos, ColorType newColor,
        ColorMatchFish cMFMom, Stickable sibStick)
    {
        Object bubbleBase = Resources.Load("Level/Bubble");
        GameObject bubbleGO = Instantiate(bubbleBase, pos, Quaternion.identity)
            as GameObject;

        AudioSource.PlayClipAtPoint(newBubbleSFX, bubbleGO.transform.position);

        //Move to fish if from fish
        if (cMFMom) {
            bubbleGO.gameObject.layer = 9;
        }

        bubbleGO.transform.SetParent(lr.fishMG.ActiveCluster(), true);

        Matchable m = bubbleGO.GetComponent<Matchable>();
        Colorable c = m.GetComponent<Colorable>();
        c.SetNewBubbleColor(newColor);

        Stickable newBubStick = bubbleGO.GetComponent<Stickable>();
        // With a sibling Stickable, the new bubble snaps onto the grid relative to it; launched
        // bubbles pass null and stay where they were instantiated.
        if (sibStick)
        {
            newBubStick.SnapToGrid(sibStick);
        }

        // Runs after the color and grid snap are set, because InstantiatedByFish checks for
        // matches immediately.
        if (cMFMom != null) {
            m.InstantiatedByFish(cMFMom);
        }
        bubbleGO.name = "Bubble";
        return m;
    }

    public void MatchablePopped(Colorable colorable, Matchable newMatch) {
        // Super bubbles never count toward a group.
        if (colorable.GetComponent<SuperBubble>()) {
            return;
        }
        if (poppedMatchables.Count == 0) {
            groupColor = colorable.color;
            AddNewPoppedBubble(newMatch);
        }
        else if (colorable.color == groupColor) {
            AddNewPoppedBubble(newMatch);
        }
    }

    void AddNewPoppedBubble(Matchable newMatch) {
        poppedMatchables.Add(newMatch);
        sameGroupTimer = 0; //Most recently popped bubble becomes "most recent event"
    }

    void Update() {
        if (poppedMatchables.Count > 0) {
            sameGroupTimer += Time.deltaTime;

            if (sameGroupTimer > sameGroupTimeout) {
                // For example, a five-bubble pop whose last report arrives at t = 1.0 s is handled
                // in the first frame after t = 1.25 s.
                if (poppedMatchables.Count >= 5
                    && r.superBubblesMG.superBubs[0].level > 0) { //Check for upgrade = anything except 0
                    CreateSuperBubble(0);
                }

                poppedMatchables.Clear();
            }
        }
    }

    void CreateSuperBubble(int index) {
        
        GameObject closestBub = ClosestBubbleToReplace(poppedMatchables[0].transform.position);
        if (closestBub == null) {
            return;
        }

        //Delete bubble at closes position
        Destroy(closestBub);

        //Check for Super Bubble manager
        if (r) {
            r.superBubblesMG.CreateSuperBubble(index, lr.fishMG.ActiveCluster(), closestBub.transform.position, groupColor);
        }
        else {
            Debug.Log("Need Super Bubbles Manager to make superbubbles.");
        }

        

    }

    /// <summary>
    /// Scans every Bubble-tagged object of the group color and keeps the nearest. Bubbles waiting
    /// to pop were untagged by Poppable.PopInTime, so only unpopped ones qualify; returns null when
    /// none lies within 10000.
    /// </summary>
    GameObject ClosestBubbleToReplace(Vector3 pos) {
        //Find closest position in GROUP COLOR to position
        List<GameObject> allBubs = new List<GameObject>(GameObject.FindGameObjectsWithTag("Bubble"));
        List<GameObject> matches = new List<GameObject>();

        foreach(GameObject bub in allBubs) {
            Colorable bubColor = bub.GetComponent<Colorable>();
            if(bubColor && bubColor.color == groupColor) {
                matches.Add(bub);
            }
        }

        GameObject closestMatch =  null;
        float shortestDist = 10000;

        foreach(GameObject match in matches) {
            float matchDist = Layout.DistanceFrom(pos, match.transform.position);
            if(matchDist < shortestDist) {
                closestMatch = match;
                shortestDist = matchDist;
            }
        }

        return closestMatch;
    }
}
