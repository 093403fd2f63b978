/*
 * Holds inspector-assigned references to level-scene objects and managers so other code reaches
 * them through one component. LevelManager uses its lr field to reach the camera, fish, clusters,
 * mermaids, level generator and win effects. The class has no logic of its own.
 */
using UnityEngine;

public class LevelReferencesManager : MonoBehaviour {

    public GameObject levelSceneGO;
    public LevelCamera levelCamera;
    public GameObject levelManagersGO;

    public AimLine aimline;
    public GameObject levelCanvasGO;
    public GameObject InWorldTextGO;

    public ColorManager colorMG;
    public MatchableManager matchableMG;
    public FishManager fishMG;
    public PoppableManager poppableMG;
    public GenerateLevel generateLevel;
    public WinFishBlast winFishBlast;
    public AffirmationManager affirmationMG;
    public ClustersMangager clustersMG;
    public MermaidsManager mermaidsMG;
    public FishEnergyBar fishEnergyBar;
    public WinDancingFishManager winDancingFishMG;

    public GameObject affirmationGO;
    public GameObject winFireworksGO;

    //Swipe trigger
    public GameObject mainDragStartTrigger;

    public ContinuousTransform continuousTransform;
    public Light mainLight;
    public Glowable skyGlowable;
    public Glowable waterTopGlowable;
    public Glowable groundGlowable;

    public Transform offLimitsLineT;
}
