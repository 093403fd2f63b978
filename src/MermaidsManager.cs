/*
 * Shows two mermaids, each with a color overlay drawn from the colors in play, in an idle pose
 * while a level runs and a win pose once it is complete. NewLevelLoaded picks both colors and
 * builds the idle state; LevelComplete switches to the win state with the prefabs chosen then, so
 * NewLevelLoaded must run first. Each state turns on uncolored base sprites, restarts their
 * animation and parents a freshly instantiated colored prefab under each mermaid's transform. That
 * prefab replaces the previous one of the same state, and the other state's is hidden.
 */
using UnityEngine;

public class MermaidsManager : MonoBehaviour {

    LevelReferencesManager lr;

    public Transform MermaidLeftT;
    public Transform MermaidRightT;

    public GameObject MermaidLeftWinNoColorGO;
    public GameObject MermaidRightWinNoColorGO;

    public GameObject MermaidLeftIdleNoColorGO;
    public GameObject MermaidRightIdleNoColorGO;


    [Space(5)]
    public GameObject mermaidIdleOrangePfb;
    public GameObject mermaidIdlePinkPfb;
    public GameObject mermaidIdlePurplePfb;
    public GameObject mermaidIdleTealPfb;

    [Space(5)]
    public GameObject mermaidWinOrangePfb;
    public GameObject mermaidWinPinkPfb;
    public GameObject mermaidWinPurplePfb;
    public GameObject mermaidWinTealPfb;

    GameObject leftIdleColorGO;
    GameObject leftWinColorGO;
    GameObject leftIdlePfb;
    GameObject leftWinPfb;

    GameObject rightIdleColorGO;
    GameObject rightWinColorGO;
    GameObject rightIdlePfb;
    GameObject rightWinPfb;

    ColorType leftColor;
    ColorType rightColor;

    void Awake()
    {
        lr = GetComponent<LevelReferencesManager>();
    }

    public void NewLevelLoaded()
    {
        SetRandomColors();
        SetIdleState();
    }

    public void LevelComplete()
    {
        SetWinState();
    }

    /// <summary>
    /// The draw is limited to whatever ColorManager.ColorsInPlay returns.
    /// </summary>
    ColorType NewRandColor()
    {
        return lr.colorMG.RandomColor(lr.colorMG.ColorsInPlay());
    }


    void SetRandomColors()
    {
        leftColor = NewRandColor();
        rightColor = NewRandColor();
        // There is only one redraw, so both sides can still get the same color, for example when a
        // single color is in play.
        if (rightColor == leftColor)
        {
            rightColor = NewRandColor();
        }

        // Colors map to four prefab sets: Orange and Yellow share the orange set, Red uses pink,
        // Green uses teal, and every other color falls to purple.
        if (leftColor == Colors.Orange || leftColor == Colors.Yellow)
        {
            leftIdlePfb = mermaidIdleOrangePfb;
            leftWinPfb = mermaidWinOrangePfb;
        }
        else if (leftColor == Colors.Red)
        {
            leftIdlePfb = mermaidIdlePinkPfb;
            leftWinPfb = mermaidWinPinkPfb;
        }
        else if (leftColor == Colors.Green)
        {
            leftIdlePfb = mermaidIdleTealPfb;
            leftWinPfb = mermaidWinTealPfb;
        }
        else
        {
            leftIdlePfb = mermaidIdlePurplePfb;
            leftWinPfb = mermaidWinPurplePfb;
        }


        if (rightColor == Colors.Orange || rightColor == Colors.Yellow)
        {
            rightIdlePfb = mermaidIdleOrangePfb;
            rightWinPfb = mermaidWinOrangePfb;
        }
        else if (rightColor == Colors.Red)
        {
            rightIdlePfb = mermaidIdlePinkPfb;
            rightWinPfb = mermaidWinPinkPfb;
        }
        else if (rightColor == Colors.Green)
        {
            rightIdlePfb = mermaidIdleTealPfb;
            rightWinPfb = mermaidWinTealPfb;
        }
        else
        {
            rightIdlePfb = mermaidIdlePurplePfb;
            rightWinPfb = mermaidWinPurplePfb;
        }
    }

    void SetIdleState()
    {
        MermaidLeftIdleNoColorGO.SetActive(true);
        MermaidRightIdleNoColorGO.SetActive(true);

        MermaidLeftIdleNoColorGO.GetComponent<AnimateSprite>().ResetAnimation();
        MermaidRightIdleNoColorGO.GetComponent<AnimateSprite>().ResetAnimation();


        MermaidLeftWinNoColorGO.SetActive(false);
        MermaidRightWinNoColorGO.SetActive(false);

        // Destroying the old colored idle object first keeps overlays from stacking under the same
        // transform on each new level.
        if (leftIdleColorGO)
        {
            Destroy(leftIdleColorGO);
        }
        if (rightIdleColorGO)
        {
            Destroy(rightIdleColorGO);
        }

        leftIdleColorGO = GameObject.Instantiate(leftIdlePfb);
        rightIdleColorGO = GameObject.Instantiate(rightIdlePfb);

        // Passing false keeps the prefab's local offsets relative to the mermaid transform.
        leftIdleColorGO.transform.SetParent(MermaidLeftT, false);
        rightIdleColorGO.transform.SetParent(MermaidRightT, false);


        // Win overlays from the previous level are only hidden here; SetWinState destroys and
        // rebuilds them.
        if (leftWinColorGO)
        {
            leftWinColorGO.SetActive(false);
        }
        if (rightWinColorGO)
        {
            rightWinColorGO.SetActive(false);
        }

    }

    void SetWinState()
    {
        MermaidLeftIdleNoColorGO.SetActive(false);
        MermaidRightIdleNoColorGO.SetActive(false);

        MermaidLeftWinNoColorGO.SetActive(true);
        MermaidRightWinNoColorGO.SetActive(true);

        MermaidLeftWinNoColorGO.GetComponent<AnimateSprite>().ResetAnimation();
        MermaidRightWinNoColorGO.GetComponent<AnimateSprite>().ResetAnimation();


        if (leftWinColorGO)
        {
            Destroy(leftWinColorGO);
        }
        if (rightWinColorGO)
        {
            Destroy(rightWinColorGO);
        }

        // Uses the win prefabs picked in SetRandomColors, so each side's win color matches its
        // idle color for the same level.
        leftWinColorGO = GameObject.Instantiate(leftWinPfb);
        rightWinColorGO = GameObject.Instantiate(rightWinPfb);

        leftWinColorGO.transform.SetParent(MermaidLeftT, false);
        rightWinColorGO.transform.SetParent(MermaidRightT, false);


        if (leftIdleColorGO)
        {
            leftIdleColorGO.SetActive(false);
        }
        if (rightIdleColorGO)
        {
            rightIdleColorGO.SetActive(false);
        }
    }
}
