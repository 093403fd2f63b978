/*
 * Holds one map location's unlocked and completed flags and turns them into visuals. It broadcasts
 * colour, glow, dim and transformation messages to child components and manages an unlocked
 * particle effect. RefreshState then lets any OnPathLevel, OffPathLevel or OffPathNPC component on
 * the same object update itself. The flags are not serialized, so they come only from runtime
 * calls and save data.
 */
using UnityEngine;
using UnityEngine.UI;



[RequireComponent(typeof(CapsuleCollider))]
public class MapPathPoint : MonoBehaviour {

  [System.NonSerialized] public MapReferencesManager mr;
  [System.NonSerialized] public GameObject labelGO;
  [System.NonSerialized] public CapsuleCollider capCollider;
  GameObject unlockedParticles;

  // use a bool instead of giving public access to transform property. Hide dependencies.
  [System.NonSerialized] public bool completed;

  [System.NonSerialized] public bool unlocked;

  [Tooltip("If I'm Off Path MapPathManager needs to know this in order to unlock me.")]
  public OffPathLevel siblingOffPathLevel;
  [Tooltip("MapPathManager needs to know this in order to unlock my sibling.")]
  public OffPathNPC siblingOffPathNPC;
  OnPathLevel onPathLevel;
  [System.NonSerialized] public OffPathLevel offPathLevel;
  [System.NonSerialized] public OffPathNPC offPathNPC;


  void Awake () {
    SetReferences();
  }

  /// <summary>
  /// Each reference is looked up only when missing, so repeated calls keep earlier or inspector-set
  /// values.
  /// </summary>
  void SetReferences() {
    if (!mr) {
      mr = GameObject.FindGameObjectWithTag("MapManagers").GetComponent<MapReferencesManager>();
    }


    if (!capCollider) {
      capCollider = GetComponent<CapsuleCollider>();
    }
    if (!onPathLevel) {
      onPathLevel = GetComponent<OnPathLevel>();
    }
    if (!offPathLevel) {
      offPathLevel = GetComponent<OffPathLevel>();
    }
    if (!offPathNPC) {
      offPathNPC = GetComponent<OffPathNPC>();
    }
  }

  void Start() {
    RefreshState();
  }

  public void TryUpdateStateRep () {
    SetReferences();

    // Image
    if (completed) {
      BroadcastMessage("SetDefaultColors", 0f, SendMessageOptions.DontRequireReceiver);
      if (unlockedParticles) Destroy(unlockedParticles);
      BroadcastMessage("TransformationsDeactivate", SendMessageOptions.DontRequireReceiver);
    } else if (unlocked) {
      if (!unlockedParticles) {
        unlockedParticles = Instantiate(Resources.Load("Map/UnlockedParticles")) as GameObject;
        unlockedParticles.transform.SetParent(transform);
        unlockedParticles.transform.localPosition = Vector3.zero;
      }
      BroadcastMessage("GlowOn", 0f, SendMessageOptions.DontRequireReceiver);
      BroadcastMessage("TransformationsActivate", SendMessageOptions.DontRequireReceiver);
    } else if (!unlocked) {
      BroadcastMessage("DimOn", 0f, SendMessageOptions.DontRequireReceiver);
      BroadcastMessage("TransformationsDeactivate", SendMessageOptions.DontRequireReceiver);
    }
  }

  /// <summary>
  /// Moves the label under the map canvas at unit scale and links it back to this point; it does
  /// nothing when there is no label.
  /// </summary>
  public void SetLabelTransform() {
    if (!labelGO) {
      return;
    }
    labelGO.transform.SetParent(mr.MapCanvasT);
    labelGO.transform.localScale = Vector3.one;
    MapButton mapButton = labelGO.GetComponent<MapButton>();
    mapButton.myMapPath = this;
  }

  public void RefreshState() {
    TryUpdateStateRep();

    if (offPathNPC) offPathNPC.TryUpdateStateRep();
    if (offPathLevel) offPathLevel.TryUpdateStateRep();
    if (onPathLevel) onPathLevel.TryUpdateStateRep();

  }

  public void Complete() {
    // Completing also sets unlocked, so a completed point is never treated as locked.
    unlocked = true;
    completed = true;
    RefreshState();
  }

  public void Unlock() {
    unlocked = true;
    RefreshState();
  }
}
