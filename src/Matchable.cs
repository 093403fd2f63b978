/*
 * Decides when a colored bubble pops as part of a same-color group and spreads that pop through
 * the bubbles it touches. Neighbors come from a circle overlap of radius
 * Layout.matchNeighborRadius, filtered to other Bubble-tagged objects that carry a Colorable.
 * CheckForMatch pops white neighbors outright, then pops the bubble and its matching neighbors
 * when they form a chain of three or include a super bubble. PopAndTell schedules each pop through
 * Poppable, reports it to MatchableManager and recurses outward, stopping at bubbles already
 * scheduled. Oiled bubbles are cleaned instead of popped.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Colorable))]
public class Matchable : MonoBehaviour {
    GameObject managersGO;
    public MatchableManager matchMG;

    Vector3 popPosition;

    public Colorable colorable;
    Poppable poppable;

    public ColorMatchFish myMom;

    SuperBubble superBubble;

    float bubblePopDelay = 0.2f;

    public bool oiled;
    public bool justCleaned;



    public bool justMade;
    void Awake(){
        managersGO = GameObject.Find("LevelManagers");
        matchMG = managersGO.GetComponent<MatchableManager>();
        colorable = GetComponent<Colorable>();
        poppable = GetComponent<Poppable>();
        superBubble = GetComponent<SuperBubble>();
        }



    /// <summary>
    /// Adds a Goal component only when the bubble has none, so repeated calls still leave a single
    /// Goal.
    /// </summary>
    public void SetAsGoal(ColorType color)
    {
        Goal goal = GetComponent<Goal>();
        if (goal == null)
        {
            gameObject.AddComponent<Goal>();
        }

    }

    /// <summary>
    /// A bubble made by a fish starts dimmed; a super bubble waits two seconds for FishMotherDead
    /// to restore it, while a normal one checks for a match at once and keeps checking on
    /// collisions for one second through justMade.
    /// </summary>
    public void InstantiatedByFish(ColorMatchFish mother)
    {
        myMom = mother;

        colorable.DimOn();

        if (superBubble)
        {
            Invoke("FishMotherDead", 2f);
        }
        else
        {
            justMade = true;
            CheckForMatch();
            Invoke("NotJustMade", 1f);
        }
    }

    //Check for a match any time new bubble hits
    void OnCollisionEnter2D(Collision2D col)
    {
        if (justMade)
        {
            CheckForMatch();

        }
        // Once this bubble is scheduled to pop, each new contact passes the pop on to its matching
        // neighbors.
        if (poppable.willPopInTime)
        {
            TellNeighbors(transform.position, MatchingNeighbors());
        }
    }
    void NotJustMade()
    {
        justMade = false;
    }

    public void CheckForMatch()
    {
        //Immediate pop first. No tell or wait.
        List<Matchable> whiteNBs = WhiteNeighbors();
        if(whiteNBs.Count > 0){
            foreach(Matchable whiteNB in whiteNBs){
                PopAndTell(transform.position, whiteNBs);
            }
        }

        List<Matchable> matchNBs = MatchingNeighbors();
        if (matchNBs.Count < 1) {
            //No match neighbors
            return;
        }

        // A super bubble among the matches is enough to trigger the pop, even with just one
        // matching neighbor.
        if (ContainsSuperBubble(matchNBs))
        {
            PopAndTell(transform.position, matchNBs);
            return;
        }
        // A single matching neighbor counts only if it touches two matching bubbles itself (this
        // one plus another), making a chain of three; a lone pair A–B returns here.
        if (matchNBs.Count < 2 && matchNBs[0].MatchingNeighbors().Count < 2)
        {
            //Neighbor only has 1 match, chain is not big enough
            return;
        }

        //Match successful!
        PopAndTell(transform.position, matchNBs);        
    }

    SuperBubble ContainsSuperBubble(List<Matchable> matchables)
    {
        foreach (Matchable m in matchables)
        {
            SuperBubble s = m.GetComponent<SuperBubble>();
            if (s)
            {
                return s;
            }
        }
        return null;
    }


    public void PopAndTell(Vector3 origin, List<Matchable> matchNBs)
    {
        if (poppable.willPopInTime || justCleaned) {
            return;
        }
        if (oiled)
        {
            TryUnlockOiledBubble();
        }
        else
        {
            // The delay grows with distance from where the match began, so pops ripple outward: a
            // bubble 1 unit away pops after 0.2 * 1 + 0.3 = 0.5 s.
            poppable.PopInTime(bubblePopDelay * Vector2.Distance(transform.position, origin) + 0.3f);
            matchMG.MatchablePopped(colorable, this);
        }
        // Neighbors are told even when this bubble was only cleaned, so a match still spreads
        // through it.
        TellNeighbors(origin, matchNBs);
    }

    void TellNeighbors(Vector3 origin, List<Matchable> matchNBs)
    {
        List<Matchable> matchables = MatchingNeighbors();
        foreach (Matchable m in matchables) {
            m.PopAndTell(origin, matchNBs);
        }
    }

    public void TryUnlockOiledBubble()
    {
        if (oiled)
        {
            oiled = false;
            // justCleaned makes PopAndTell ignore this bubble for two seconds, so the match that
            // cleaned it cannot also pop it.
            justCleaned = true;

            Invoke("CleanedAwhileAgo", 2f);

            colorable.CleanOiledBubble();
            poppable.SpawnPopFX(true);
        }
    }

    void CleanedAwhileAgo()
    {
        justCleaned = false;
    }

    public List<Matchable> MatchingNeighbors()
    {
        List<Matchable> matchables = new List<Matchable>();
        List<Colorable> cs = ColorableNeighbors();
        foreach (Colorable c in cs)
        {
            if (c && c.color == colorable.color)
            {
                Matchable m = c.GetComponent<Matchable>();
                if (m)
                {
                    matchables.Add(m);
                }
            }
        }
        return matchables;
    }
    /// <summary>
    /// Neighbors whose color differs from this bubble's color.
    /// </summary>
    public List<Matchable> NonMatchingNeighbors()
    {
        List<Matchable> matchables = new List<Matchable>();
        List<Colorable> cs = ColorableNeighbors();
        foreach (Colorable c in cs)
        {
            if (c && c.color != colorable.color)
            {
                Matchable m = c.GetComponent<Matchable>();
                if (m)
                {
                    matchables.Add(m);
                }
            }
        }
        return matchables;
    }
    public List<Matchable> WhiteNeighbors()
    {
        List<Matchable> matchables = new List<Matchable>();
        List<Colorable> cs = ColorableNeighbors();
        foreach (Colorable c in cs)
        {
            if (c && c.color == Colors.White)
            {
                Matchable m = c.GetComponent<Matchable>();
                if (m)
                {
                    matchables.Add(m);
                }
            }
        }
        return matchables;
    }
    List<Colorable> ColorableNeighbors()
    {
        List<Colorable> colorables = new List<Colorable>();
        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, Layout.matchNeighborRadius);
        foreach (Collider2D col in cols)
        {
            if (col.gameObject != gameObject 
                && col.tag == "Bubble")
            {
                Colorable c = col.GetComponent<Colorable>();
                if (c)
                {
                    colorables.Add(c);
                }
            }
        }
        return colorables;
    }



    public void FishMotherDead()
    {
        gameObject.layer = 10;
        colorable.NormalBrightness();
    }

    /// <summary>
    /// Reached through SendMessage from Poppable.PopNow; tells the spawning fish, if any, that this
    /// bubble is gone.
    /// </summary>
    public void Popped()
    {
        if (myMom)
        {
            myMom.BabyDead(this);
        }
    }
}
