/*
 * Decides what happens when a launched fish touches bubbles. Contacts with Bubble-tagged objects
 * pass through CollidedWithBubble's guards. Each contact then pops a white bubble, attaches a baby
 * Matchable next to the bubble through MatchableManager, or does nothing. Attaching a matching
 * baby costs energy and puts the fish on fire, after which non-matching bubbles are ignored;
 * attaching a mismatched one empties the energy. collidedWith, myBabies and matchingBabyCount
 * build up over one shot and are reset by RestRefresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorMatchFish : MonoBehaviour
{

    public MatchableManager matchMG;
    GameObject levelManagersGO;

    public ColorableFish colorableFish;
    AimLine aimLine;

    public Fish fish;

    public bool rainbowType;


    /// <summary>
    /// Counts matched babies and popped white bubbles; any count above zero makes OnFire true while
    /// the fish is live.
    /// </summary>
    int matchingBabyCount = 0;

    public List<GameObject> collidedWith = new List<GameObject>();
    private List<Matchable> myBabies = new List<Matchable>();

    //Refs Held when talking about just one bubble.
    Colorable bubColorable;
    /// <summary>
    /// SetBubbleRefs fills these for the bubble being handled. Matching reads bubColorable, so it
    /// must run after SetBubbleRefs for that same bubble.
    /// </summary>
    Matchable bubMatchable;

    void Awake()
    {
        levelManagersGO = GameObject.Find("LevelManagers");
        aimLine = GameObject.Find("AimLine").GetComponent<AimLine>();
        matchMG = levelManagersGO.GetComponent<MatchableManager>();
        colorableFish = GetComponent<ColorableFish>();

        fish = GetComponent<Fish>();
    }

    void Start()
    {
        // Rainbow fish start white and take a colour on their first coloured hit; other fish draw
        // from ColorManager.NextFishColor.
        if (rainbowType) { colorableFish.color = Colors.White; }
        else { colorableFish.SetNewFishColor(colorableFish.colorMG.NextFishColor()); }
    }

    public bool OnFire()
    {
        return (matchingBabyCount > 0 && fish.state == Fish.Status.Live);
    }

    public void FishLaunched()
    {
    }


    void OnTriggerEnter2D(Collider2D col)
    {
        HitACollider(col, true);
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        HitACollider(col.collider, false);

    }

    public void HitACollider(Collider2D col, bool onlyTrigger)
    {
        // Uses Unity's null check on the component itself, so a destroyed fish ignores late
        // physics callbacks.
        if (!this) { return; }
        if (col.gameObject.layer == 9) { return; }
        if (fish.state != Fish.Status.Live) { return; }

        if (col.gameObject.tag == "Bubble")
        {
            CollidedWithBubble(col.gameObject, onlyTrigger);
        }
    }

    void CollidedWithBubble(GameObject colGO, bool onlyTrigger)
    {

        //CHECKS
        if (collidedWith.Contains(colGO)) { return; }
        // SetBubbleRefs has to come before the next checks, which read bubMatchable and
        // bubColorable.
        if (!SetBubbleRefs(colGO)) { return; }
        if (AlreadyPoppped(colGO)) { return; }
        if (myBabies.Contains(bubMatchable)) { return; }
        // Once a match has been made, only bubbles of the fish's colour or white still count.
        if (OnFire() && !Matching()) { return; }

        //START BUBBLING

        SuperBubble superBubble = ColSuperBubbble(colGO);

        if (superBubble)
        {


            // Super bubbles attach regardless of colour and whether the contact was a trigger.
            CollideAndBubble(colGO);
            return;
        }


        {//DO THE EASY ONE FIRST! TRIGGERED BINARY/ETERNAL AS WHITE
            if (bubColorable.color == Colors.White)
            {
                // White bubbles are popped along with their matching neighbours and count as a
                // match, but no baby is spawned.
                bubMatchable.PopAndTell(transform.position, bubMatchable.MatchingNeighbors());
                matchingBabyCount++;
                return;
            }
        }

        // A white rainbow fish adopts this bubble's colour, so the trigger branch below then sees
        // a match.
        if (OpenRainbowfish()) { colorableFish.SetNewFishColor(bubColorable.color); }

        //NOW COLOR MATCH?
        if (!onlyTrigger)
        {
            CollideAndBubble(colGO);
        }
        else //IF ITS ONLY THE TRIGGER COL THEN JUST COLOR MATCH
        {
            // Trigger contacts attach only when the colours agree. Solid collisions attach even on
            // a mismatch, and CollideAndBubble then drains the energy.
            if (bubColorable.color == colorableFish.color) { CollideAndBubble(colGO); }
        }



    }

    public void CollideAndBubble(GameObject colGO)
    {

        CircleCollider2D col = colGO.GetComponent<CircleCollider2D>();
        Vector2 pos = Layout.NearBubblePosAtVector(col, transform.position);

        // Skips when one of this fish's babies already sits at about the same spot, so two
        // contacts near one slot spawn only one baby.
        if (BabyAlreadyHere(pos)) { return; }

        collidedWith.Add(colGO);
        Stickable bubStickable = colGO.GetComponent<Stickable>();

        myBabies.Add(matchMG.InstantiateNewMatchable(pos, colorableFish.color, this, bubStickable));

        if (Matching())
        {
            colorableFish.GlowOn();
            // Each match costs 2 energy, so a fish at 10 is left with 6 after two matches; a
            // mismatch sets energy straight to 0.
            fish.energy -= 2;
            matchMG.lr.fishEnergyBar.UpdateBar(fish.energy, fish.startEnergy, true);
            matchingBabyCount += 1;
        }
        else
        {
            fish.energy = 0;
            matchMG.lr.fishEnergyBar.UpdateBar(fish.energy, fish.startEnergy, true);
        }
    }

    bool BabyAlreadyHere(Vector2 pos)
    {
        foreach(Matchable babyM in myBabies)
        {
            if (Layout.SameGeneralPos(babyM.transform.position, pos)) { return true; }
        }
        return false;
    }


    bool SetBubbleRefs(GameObject colGO)
    {
        bubColorable = colGO.GetComponent<Colorable>();
        bubMatchable = colGO.GetComponent<Matchable>();
        return (bubColorable && bubMatchable);
    }
    bool OpenRainbowfish() { return (rainbowType && colorableFish.color == Colors.White); }

    bool Matching() { return (bubColorable.color == colorableFish.color || bubColorable.color == Colors.White); }

    bool AlreadyPoppped(GameObject bubble)
    {
        Poppable bPopp = bubble.GetComponent<Poppable>();
        return (bPopp && bPopp.willPopInTime);
    }

    SuperBubble ColSuperBubbble(GameObject bubble)
    {
        return bubble.GetComponent<SuperBubble>();
    }

    public void RestRefresh()
    {
        aimLine.NewColorableFishLoaded(colorableFish.color);
        TellBabiesImGone();

        myBabies.Clear();
        collidedWith.Clear();
        matchingBabyCount = 0;
        
    }

    public void TellBabiesImGone()
    {
        foreach (Matchable baby in myBabies)
        {
            // Babies that Unity has already destroyed are skipped.
            if (baby) { baby.FishMotherDead(); }
        }

        myBabies.Clear();
    }

    public void BabyDead(Matchable baby)
    {
        if (myBabies.Contains(baby)) { myBabies.Remove(baby); }
    }
}
