/*
 * Builds a playable level under this object, either from the values typed into the inspector or
 * from a stored level record copied into those same fields. Flags polled in Update trigger
 * generating, deleting, testing or loading. Generation creates named child containers and places
 * fish catchers. It then seeds Random and hands clusters, mirroring, copy-paste, colouring, types
 * and tubes to sibling components in a fixed order. Last, it adds walls, re-centres everything and
 * attaches the lose condition. The main drag-start trigger is switched off while building and back
 * on in FinishLevel.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenerateLevel : MonoBehaviour
{
    private LevelReferencesManager lr;

    [Header("Actions")]
    public int levelNumToLoad;
    /// <summary>
    /// These bools act as one-shot buttons: Update clears each one before running its action, so
    /// setting one in the inspector runs the action once.
    /// </summary>
    public bool loadALevel;
    public bool generateALevel;
    public bool deleteGeneratedLevel;
    public bool testLevel;

    [Space(10f)]
    public int randomSeed;

    [TooltipAttribute("How many bubbles per cluster")]
    public int bubblesPerClusterCount = 40;
    [RangeAttribute(2f, 6f)]
    public float targetDensity = 3.5f;
    
    [Tooltip("Any Nets in the level?")]
    public GridPosition[] netPositions;
    public GridPosition[] clusterPositions;

    [Header("Mirroring")]
    public bool mirrorX = true;
    public bool mirrorY = true;

    [Header("Trim, Copy, Paste")]
    public int copyPasteRows;
    public int copyPasteRowCopies;
    public int copyPasteColumns;
    public int copyPasteColCopies;
    public float reduceMatchingColors;

    [Header("Color Odds (6): R, O, Y, G, B, P")]
    [TooltipAttribute("6 Colors: Red, Orange, Yellow, Green, Blue, Purple. Value of 0 to 1")]
    public float[] colorChances = new float[6];

    [Header("Type Odds: Basic, Goal, Oil, ?")]
    public float typeChanceBasic;
    public float typeChanceGoal = 1f;
    public float typeChanceOilGoal;
    public float typeChanceNonMatchGoal;
    
    [Header("Fish Catchers")]
    public GridPosition[] catcherPositions;

    [Header("Pollution Tubes")]
    public GridPosition[] tubePositions;
    public Vector2[] tubeLaunchVectors;
    public int tubesPeriod;

    [Header("WinLose")]
    public int fishCount;
    public int timerSeconds;

    [NonSerializedAttribute]
    public Transform newLevelTrans;
    [NonSerializedAttribute]
    public Transform clustersTrans;
    [NonSerializedAttribute]
    public Transform clusterOneTrans;
    [NonSerializedAttribute]
    public Transform netsTrans;
    [NonSerializedAttribute]
    public Transform emptiesTrans;
    [NonSerializedAttribute]
    public Transform catchersTrans;
    [NonSerializedAttribute]
    public Transform tubesTrans;
    [NonSerializedAttribute]
    public Transform wallsTrans;

    [NonSerializedAttribute]
    public string levelName;
    private ClustersMangager clustersMG;
    private FishManager fishMG;
    [NonSerializedAttribute]
    public CircleCollider2D clusterCirc;
    [NonSerializedAttribute]
    public Rigidbody2D clusterRigidbody;
    private LvlGenClusterNet clusterNet;
    private LvlGenCopyMirror copyMirror;
    private LvlGenColorType colorType;
    private LvlGenWalls walls;
    private LvlGenTubes tubes;

    private void Awake()
    {
        lr = FindObjectOfType<LevelReferencesManager>();
        clustersMG = GetComponent<ClustersMangager>();
        fishMG = FindObjectOfType<FishManager>();
        clusterNet = GetComponent<LvlGenClusterNet>();
        copyMirror = GetComponent<LvlGenCopyMirror>();
        colorType = GetComponent<LvlGenColorType>();
        walls = GetComponent<LvlGenWalls>();
        tubes = GetComponent<LvlGenTubes>();

        // Fills Levels.levels, which LoadLevelData indexes into.
        Levels.InitializeLevels();
    }

    private void Update()
    {
        if (generateALevel)
        {
            // Clearing the flag first keeps the action from running again on the next frame.
            generateALevel = false;
            GenerateNewLevel();
            // Camera and cluster manager are told only after the whole level, centring included,
            // has been built.
            Camera.main.GetComponent<LevelCamera>().NewLevelLoaded();
            clustersMG.NewLevelLoaded();
        }

        if (deleteGeneratedLevel)
        {
            deleteGeneratedLevel = false;
            Destroy(newLevelTrans.gameObject);
        }

        if (testLevel)
        {
            testLevel = false;
            fishMG.NewLevelStarted();
        }

        if (loadALevel)
        {
            loadALevel = false;
            LoadLevelData(levelNumToLoad);
        }
    }

    public GameObject GenerateFromLevelData (int levelIndex)
    {
        // Overwrites the inspector fields with the stored record, so the generated level uses the
        // record's values.
        LoadLevelData(levelIndex);
        GenerateNewLevel();
        return newLevelTrans.gameObject;
    }

    private void LoadLevelData(int i)
    {
        levelName = Levels.levels[i].levelName;
        // Arrays are assigned by reference, so these fields and the stored record share the same
        // array objects.
        netPositions = Levels.levels[i].netPositions;
        clusterPositions = Levels.levels[i].clusterPositions;
        bubblesPerClusterCount = Levels.levels[i].bubblesPerClusterCount;
        targetDensity = Levels.levels[i].targetDensity;
        mirrorX = Levels.levels[i].mirrorX;
        mirrorY = Levels.levels[i].mirrorY;
        copyPasteRows = Levels.levels[i].copyPasteRows;
        copyPasteRowCopies = Levels.levels[i].copyPasteRowCopies;
        copyPasteColumns = Levels.levels[i].copyPasteColumns;
        copyPasteColCopies = Levels.levels[i].copyPasteColCopies;
        colorChances = Levels.levels[i].colorChances;
        reduceMatchingColors = Levels.levels[i].reduceMatchingColors;
        typeChanceBasic = Levels.levels[i].typeChanceBasic;
        typeChanceGoal = Levels.levels[i].typeChanceGoal;
        typeChanceOilGoal = Levels.levels[i].typeChanceOilGoal;
        typeChanceNonMatchGoal = Levels.levels[i].typeChanceNonMatchGoal;
        catcherPositions = Levels.levels[i].catcherPositions;
        tubePositions = Levels.levels[i].tubePositions;
        tubeLaunchVectors = Levels.levels[i].tubeLaunchVectors;
        tubesPeriod = Levels.levels[i].tubesPeriod;
        // The fish count comes from Levels.shotCounts at the same index, not from the level
        // record.
        fishCount = Levels.shotCounts[i];
        timerSeconds = Levels.levels[i].timerSeconds;
        randomSeed = Levels.levels[i].randomSeed;
    }

    public void GenerateNewLevel()
    {
        ValidateInput();
        // Stays off until FinishLevel re-enables it once the walls are in place.
        lr.mainDragStartTrigger.SetActive(false);

        // Containers must exist first, since catchers and later items are parented to them.
        CreateParentTransforms();
        AddFishCatchers();

        // Seeded after the catchers, which draw no random values, and before every step that does.
        Random.InitState(randomSeed);
        clusterNet.CreateClusters();
        clusterNet.ConsolidateClusters();
        // Mirroring runs one axis at a time, X then Y, and copy-paste runs rows then columns, each
        // working on the previous step's result.
        copyMirror.MirrorAll(mirrorX, false);
        copyMirror.MirrorAll(false, mirrorY);
        copyMirror.CopyPaste(copyPasteRows, copyPasteRowCopies, 0, 0);
        copyMirror.CopyPaste(0,0, copyPasteColumns, copyPasteColCopies);
        colorType.ColorAllBubbles();
        colorType.SetBubbleTypes();
        tubes.AddTubes();

        // Hides the Empties container; its children are still shifted by CenterAllPositions.
        emptiesTrans.gameObject.SetActive(false);

        clusterNet.MakeClustersFloatable();
        FinishLevel();
        // Centring follows FinishLevel so the new walls count toward the bounds and are moved with
        // everything else.
        CenterAllPositions();
        SetLoseable();

        // Every generated level gets a TutorialLevel with its panel at (0, 200).
        TutorialLevel tutorialLevel = newLevelTrans.gameObject.AddComponent<TutorialLevel>();
        tutorialLevel.tutorialPanelPos = new Vector2(0, 200f);
    }

    public void FinishLevel()
    {
        walls.AddWalls();
        // Width is derived from wall x positions, so walls must be added first.
        SetMainDragStartWidth();

        lr.mainDragStartTrigger.SetActive(true);
    }

    private void ValidateInput()
    {
        // Warns when exactly one of the pair is zero, e.g. 3 rows with 0 copies; generation goes
        // ahead regardless.
        if ((copyPasteRows == 0 && copyPasteRowCopies != 0)
            || (copyPasteRows != 0 && copyPasteRowCopies == 0))
        {
            Debug.LogWarning("check copyPasteRows");
        }

        if ((copyPasteColumns == 0 && copyPasteColCopies != 0)
            || (copyPasteColumns != 0 && copyPasteColCopies == 0))
        {
            Debug.LogWarning("check copyPasteColumns");
        }
    }

    private void CreateParentTransforms()
    {
        // Each call makes a fresh root named after levelName under this object; earlier roots stay
        // in the scene.
        newLevelTrans = new GameObject(levelName).transform;
        newLevelTrans.SetParent(transform);

        netsTrans = new GameObject("Nets").transform;
        netsTrans.SetParent(newLevelTrans);

        clustersTrans = new GameObject("Clusters").transform;
        clustersTrans.SetParent(newLevelTrans);

        catchersTrans = new GameObject("FishCatchers").transform;
        catchersTrans.SetParent(newLevelTrans);

        emptiesTrans = new GameObject("Empties").transform;
        emptiesTrans.SetParent(newLevelTrans);

        tubesTrans = new GameObject("Tubes").transform;
        tubesTrans.SetParent(newLevelTrans);

        wallsTrans = new GameObject("Walls").transform;
        wallsTrans.SetParent(newLevelTrans);
    }

    private void AddFishCatchers()
    {
        foreach (var pos in catcherPositions)
        {
            DrawItem("FishCatcher", Layout.GridPositionToVector2(pos), catchersTrans);
        }
    }
    
    public void CenterAllPositions()
    {
        // A new Bounds is a zero-size box at the origin, so the origin is always inside it:
        // bubbles spanning x 2 to 10 give min.x 0, max.x 10 and a shift of 5.
        Bounds bounds = new Bounds();
        foreach (Transform cluster in clustersTrans)
        {
            foreach (Transform trans in cluster)
            {
                // Only active children of each cluster count toward the bounds, but all of them
                // are shifted below.
                if (trans.gameObject.activeSelf) { bounds.Encapsulate(trans.position); }
            }
        }
        foreach (Transform trans in wallsTrans)
        {
            bounds.Encapsulate(trans.position);
        }

        Vector3 posToReduceAll = new Vector3(
            (bounds.min.x + bounds.max.x) * 0.5f,
            (bounds.min.y + bounds.max.y) * 0.5f
        );
        // With any nets present the vertical shift is dropped and only x is centred.
        if (netsTrans.childCount > 0) { posToReduceAll = new Vector2(posToReduceAll.x, 0); } //Leave a Group Net Level at 0;

        foreach (Transform cluster in clustersTrans)
        {
            foreach (Transform trans in cluster)
            {
                trans.position -= posToReduceAll;
            }
        }
        foreach (Transform trans in netsTrans)
        {
            trans.position -= posToReduceAll;
        }
        foreach (Transform trans in emptiesTrans)
        {
            trans.position -= posToReduceAll;
        }
        foreach (Transform trans in tubesTrans)
        {
            trans.position -= posToReduceAll;
        }
        foreach (Transform trans in wallsTrans)
        {
            trans.position -= posToReduceAll;
        }
        foreach (Transform trans in catchersTrans)
        {
            trans.position -= posToReduceAll;
        }

        // Half the bounds height, e.g. y from -4 to 6 gives radius 5; the shift moves the box but
        // does not change its size.
        clusterCirc.radius = bounds.extents.y;
    }

    public void SetMainDragStartWidth()
    {
        // Searches every active object tagged Wall in the scene, not just this level's Walls
        // container.
        List<GameObject> wallGOs = new List<GameObject>(GameObject.FindGameObjectsWithTag("Wall"));
        float scale = 0f;
        foreach (GameObject wall in wallGOs)
        {
            scale += Mathf.Abs(wall.transform.position.x);
        }
        // Sums each wall's distance from x = 0 and keeps 80%: walls at -5 and 5 give 10, then 8,
        // used as the trigger's x scale.
        scale *= 0.8f; //Don't go overboard. 
        lr.mainDragStartTrigger.transform.localScale = new Vector3(scale, 20, 1);
    }

    private void SetLoseable()
    {
        // With neither value positive no lose condition is added and only a warning is logged.
        if (fishCount > 0)
        {
            LoseableFishCounter loseableFishCounter = newLevelTrans.gameObject.AddComponent<LoseableFishCounter>();
            loseableFishCounter.Initialize(fishCount, 0);
        }
        else if (timerSeconds > 0)
        {
            LoseableTimer loseableTimer = newLevelTrans.gameObject.AddComponent<LoseableTimer>();
            loseableTimer.levelOutOfTimeIn = timerSeconds;
        }
        else
        {
            Debug.LogWarning("Need to Set Level Loseable Value.");
        }
    }

    //Instantiate and Name the GameObject
    public GameObject DrawItem(string item, Vector2 pos, Transform parent, float rotation, string name)
    {
        // Loads the prefab from Resources under Level/, e.g. item FishCatcher loads
        // Level/FishCatcher.
        GameObject itemGO = Instantiate(Resources.Load("Level/" + item)) as GameObject;
        itemGO.transform.SetParent(parent);
        // Position is set in world space after parenting; rotation is in degrees about z.
        itemGO.transform.position = pos;
        itemGO.transform.Rotate(new Vector3(0, 0, rotation));
        itemGO.name = name;

        // Only Bubble prefabs get layer 10 and the Bubble tag.
        if (item == "Bubble")
        {
            itemGO.layer = 10;
            itemGO.tag = "Bubble";
        }
        return itemGO;
    }

    public GameObject DrawItem(string item, Vector2 pos, Transform parent)
    {
        // Uses zero rotation and the prefab name as the object name, which is what the name checks
        // in LevelGen compare against.
        return DrawItem(item, pos, parent, 0, item);
    }
}
