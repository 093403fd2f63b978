/*
 * Fires a randomly colored bubble out of a tube after every period fish loads, unless the tube is
 * plugged or a bubble sits at its mouth. Each NewFishLoaded call advances a counter starting at
 * startingNum; reaching period resets it and attempts a launch, and a skipped launch still uses up
 * the count. PlugTube stops launches for good and adds a plug mesh, an effect and a dimmed glow.
 */
using UnityEngine;

//Launches a bubble every few new fish unless plugged or blocked
public class PollutionTube : MonoBehaviour
{
    MatchableManager matchMG;
    ColorManager colorMG;

    Glowable glowable;

    public int period;
    public int startingNum;
    int numFishBetween;

    public Vector2 launchVector;

    bool plugged = false;

    void Awake()
    {
        matchMG = FindObjectOfType<MatchableManager>();
        colorMG = FindObjectOfType<ColorManager>();

        glowable = transform.GetChild(0).GetComponent<Glowable>();
    }

    void Start()
    {
        // numFishBetween starts at startingNum, so a higher value makes the first launch come
        // sooner. LvlGenTubes sets startingNum after Awake, so it is read here.
        numFishBetween = startingNum;
    }

    public void NewFishLoaded()
    {
        // For example, with period 3 and startingNum 1, the second load reaches 3, launches and
        // resets to 0; after that, launches come every third load.
        numFishBetween++;

        if(numFishBetween >= period)
        {
            numFishBetween = 0;
            LaunchABubble();
        }
    }

    public void PlugTube()
    {
        plugged = true;
        AddPlugMesh();
        ShowPluggedFX();
        glowable.DimOn(0.1f);
    }

    void AddPlugMesh()
    {
        GameObject plugMeshGO = Instantiate(Resources.Load("Level/TubePlugMesh")) as GameObject;
        Transform plugT = plugMeshGO.transform;

        plugT.SetParent(transform);
        plugT.localPosition = new Vector3(0.225f, 0.225f, 0f);
        plugT.localRotation = Quaternion.Euler(new Vector3(50,-90,0));
        plugT.localScale = new Vector3(1.15f,1.15f,1.15f);
    }

    void ShowPluggedFX()
    {
        GameObject plugFX = Instantiate(Resources.Load("Level/TubePluggedFX")) as GameObject;
        Transform plugFXT = plugFX.transform;

        plugFXT.SetParent(transform);
        plugFXT.localPosition = new Vector3(0.275f, 0.275f, -0.3f);
    }

    public bool Plugged()
    {
        return plugged;
    }

    void LaunchABubble()
    {
        if (plugged)
        {
            return;
        }

        if (BlockingBubble())
        {
            print("hit bubble");
            return;
        }


        // Null mother and sibling leave the bubble free where it was created, so the impulse below
        // can move it.
        Matchable newMatch = matchMG.InstantiateNewMatchable(transform.position,
            colorMG.RandomColor(colorMG.ColorsInPlay()), null, null);

        Floatable floatable = newMatch.GetComponent<Floatable>();
        if (!floatable)
        {
            floatable = newMatch.gameObject.AddComponent<Floatable>();
        }
        // Ensures a body exists to receive the impulse; an existing Rigidbody2D keeps its own mass
        // and drag.
        floatable.rb = floatable.GetComponent<Rigidbody2D>();
        if (!floatable.rb)
        {
            floatable.rb = newMatch.gameObject.AddComponent<Rigidbody2D>();
            floatable.rb.mass = 1;
            floatable.rb.drag = 0.35f;
        }

        // The launch vector is scaled per axis by the tube's local scale, so a tube with negative
        // x scale fires to the other side.
        Vector2 pushVector = new Vector2(launchVector.x * transform.localScale.x, launchVector.y * transform.localScale.y);
        floatable.rb.AddForce(pushVector, ForceMode2D.Impulse);
    }

    bool BlockingBubble()
    {
        int mask = LayerMask.GetMask(new string[] { "MyDefault" });
        mask = mask | LayerMask.GetMask(new string[] { "TempBub" });
        // Checks a circle of two bubble radii at the tube on the MyDefault and TempBub layers;
        // only a Bubble-tagged hit blocks.
        Collider2D col = Physics2D.OverlapCircle(transform.position, Layout.bubbleRad * 2, mask);
        if (col && col.gameObject.tag == "Bubble")
        {
            return true;
        }
        return false;
    }
}
