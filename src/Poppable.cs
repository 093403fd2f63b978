/*
 * Removes a bubble with effects, sound, points and follow-on spawns, either after a countdown
 * started by PopInTime or on the next collision after PopOnCollision. Both paths register with the
 * level's poppable manager first. PopNow, guarded by the popped flag, spawns the effect, plays a
 * sound panned by x position, notifies the manager, awards points, releases an escaped fish for
 * goal bubbles, then sends Popped and hides the bubble before destroying it a second later. A
 * super bubble not yet ready to pop starts its type behavior instead and cancels the countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class Poppable : MonoBehaviour {
    public GlobalReferenceManager r;
    public LevelReferencesManager lr;

    public GameObject popFX;
    public GameObject oiledPopFX;
    public GameObject pufferPopFX;

    public bool willPopInTime;
    float timeToPop;

    public bool popped;

    public bool willPopOnCollision;

    SuperBubble superBubble;
    Colorable colorable;
    Floatable floatable;

    void Awake() {
        GameObject gmGO = GameObject.FindGameObjectWithTag("GlobalManagers");
        if (gmGO) {
            r = gmGO.GetComponent<GlobalReferenceManager>();
        }
        lr = GameObject.FindGameObjectWithTag("LevelManagers").GetComponent<LevelReferencesManager>();
        superBubble = GetComponent<SuperBubble>();

        colorable = GetComponent<Colorable>();
        floatable = GetComponent<Floatable>();

        // Effects not assigned in the Inspector are loaded from Resources, so prefabs can leave
        // these fields empty.
        if (!popFX)
        {
            popFX = Resources.Load("Level/BubblePopFX") as GameObject;
        }
        if (!oiledPopFX)
        {
            oiledPopFX = Resources.Load("Level/OiledPopFX") as GameObject;
        }
        if (!pufferPopFX)
        {
            pufferPopFX = Resources.Load("Level/PufferPopFX") as GameObject;
        }
    }




	void Update(){
        //Timed pop countdown
        if (willPopInTime && !popped) {
            if (timeToPop <= 0) {
                PopNow();
            }
            else {
                timeToPop -= Time.deltaTime;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (willPopOnCollision)
        {
            PopNow();
        }
    }

    /// <summary>
    /// Pops immediately.
    /// </summary>
    void PopNow() {

        //Super bubbles don't pop until a tell is heard
        if (superBubble && !superBubble.readyToPop) {
            // Clearing willPopInTime stops Update from calling PopNow and lets PopInTime schedule
            // this bubble again later.
            SendMessage("SuperBubbleTypeStart");
            willPopInTime = false;
            return;
        }

        if (popped)
        {
            return;
        }
        popped = true;

        SpawnPopFX(false);

        PlayPopSFX();

        lr.poppableMG.PoppablePopped(this);

        //Shows points in World space
        AddShowPoints();



        // Tube plugs release no escaped fish, even when they carry a Goal.
        if (GetComponent<Goal>() && colorable
            && !GetComponent<TubePlug>()) {
            lr.fishMG.InstantiateEscapedFish(transform.position
            + lr.fishMG.escapedFishZOffset, colorable.color);
        }
        
        if (gameObject) {
            SendMessage("Popped", SendMessageOptions.DontRequireReceiver);
            HideAndDestroyMe();
        }
	}

    void AddShowPoints()
    {
        
        if (!r) {
            return;
        }

        float points;
        // A sinking bubble earns drop points instead of pop points, and both are scaled by XPMult
        // of the current level.
        if (floatable && floatable.sinking)
        {
            points = XPLevels.pointsForBubbleDrop * XPLevels.XPMult(r.levelMG.currentLevel);
        }
        else
        {
            points = XPLevels.pointsForBubblePop * XPLevels.XPMult(r.levelMG.currentLevel);
        }

        r.levelMG.PointsEarned(points);


        if (r.levelMG.showRealtimePoints)
        {
            //Show Points
            GameObject pointsTextGO =
                Instantiate(Resources.Load("UI/PointsEarnedText") as GameObject);
            pointsTextGO.transform.SetParent(lr.InWorldTextGO.transform);

            if (!lr.InWorldTextGO.activeSelf)
            {
                Debug.LogWarning("InWorldTextGO is inactive");
            }
            pointsTextGO.transform.localScale = Vector3.one;

            pointsTextGO.transform.position = transform.position;

            Text pointsEarnedText = pointsTextGO.GetComponent<Text>();
            pointsEarnedText.text = Mathf.RoundToInt(points).ToString();
            if (colorable && colorable.color != null)
            {
                pointsEarnedText.color = colorable.color.mainColor;
            }
        }
    }

    void HideAndDestroyMe()
    {
        // Hide graphics
        MeshRenderer meshR = GetComponent<MeshRenderer>();
        if (!meshR)
        {
            // Falls back to the first child's renderer for bubbles whose mesh sits on a child.
            meshR = transform.GetChild(0).GetComponent<MeshRenderer>();
        }

        // Only the renderer and collider go now, so the object stays invisible and non-colliding
        // while the pop effect and the one-second DestroyMe Invoke run.
        Destroy(meshR);



        //Destroy goal component
        Goal g = GetComponent<Goal>();
        if (g)
        {
            Destroy(g);
        }
        Destroy(GetComponent<CircleCollider2D>());


        Invoke("DestroyMe", 1f);
    }

    void DestroyMe()
    {
        Destroy(gameObject);
    }

	//Starts the timer until the pop
	public void PopInTime(float time){
        // A second call cannot shorten or extend a countdown already running.
        if (willPopInTime)
        {
            return;
        }
        // Untagging drops the bubble from Bubble-tag searches, such as Matchable's neighbor lookup
        // and MatchableManager's replacement search, while it waits to pop.
        gameObject.tag = "Untagged";

        lr.poppableMG.WillPop(this);

        if (colorable)
        {
            colorable.GlowOn();
        }
        willPopInTime = true;
        timeToPop = time;
	}

    public void PopOnCollision()
    {
        lr.poppableMG.WillPop(this);
        willPopOnCollision = true;
    }

    /// <summary>
    /// Makes the pop effect happen. Destroying the cell is not dealt with here.
    /// </summary>
    public void SpawnPopFX(bool oiled)
    {
        Vector3 origin = new Vector3(transform.position.x, 
            transform.position.y, transform.position.z - 0.25f);

        if (oiled)
        {
            Instantiate(oiledPopFX, origin, Quaternion.identity);
            return;
        }
        else
        {
            PufferFish pf = GetComponent<PufferFish>();
            if (pf)
            {
                Instantiate(pufferPopFX, origin, Quaternion.identity);
            }
            else
            {
                Instantiate(popFX, origin, Quaternion.identity);
            }
        }

    }
    void PlayPopSFX()
    {
        //This just pans the popping sounds so there is some spatialization
        
        float pan = transform.position.x / 4;
        pan = Mathf.Clamp(pan, -1, 1);
        lr.poppableMG.PlayPopSFX(pan);
    }
}
