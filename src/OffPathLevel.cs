/*
 * A side-level map button. Its order among the special buttons decides when it unlocks. It makes a
 * "?" label that loads its level, and hides itself and its label once completed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OffPathLevel : MonoBehaviour {
  public GameObject specialLevelGO;
  [System.NonSerialized] public MapPathPoint mapPath;
  Button myButton;

  [System.NonSerialized] public int superBubUnlockIndex;


  /// <summary>
  /// The index is set in Awake, so MapPathManager.Start's SetOffPathLevelState already sees it.
  /// </summary>
  void Awake () {
    SetSuperBubUnlockIndex();
  }

  public void SetReferences() {
    if (!mapPath) {
      mapPath = GetComponent<MapPathPoint>();
    }
    if (!mapPath.labelGO) { // don't rely upon referencing the manager. Cannot do due to dependency
      mapPath.labelGO = Instantiate(Resources.Load("Map/MapPathText") as GameObject);
      mapPath.SetLabelTransform();
      mapPath.labelGO.GetComponent<Text>().text = "?";
    }
    if (!myButton) {
      myButton = mapPath.labelGO.GetComponent<Button>();
      // The listener is added only when myButton is first fetched, so repeated SetReferences calls
      // don't stack handlers.
      myButton.onClick.AddListener(() => LoadLevel());
    }
  }

  /// <summary>
  /// Counts only children named MapButtonLevelSpecial, in order and starting at 1; for example, the
  /// third such child gets 3. An object outside that set keeps 0.
  /// </summary>
  void SetSuperBubUnlockIndex() {
    Transform parentT = GameObject.Find("OffPathObjects").transform;

    int count = 0;
    foreach (Transform child in parentT) {
      if (child.name == "MapButtonLevelSpecial") {
        count++;
        if (child == transform) {
          superBubUnlockIndex = count;
        }
      }
    }
  }

  void OnMouseDown() {
    if (!EventSystem.current.IsPointerOverGameObject()){
      LoadLevel();
    }
  }

  public void TryUpdateStateRep () {
    SetReferences();

    // Button
    gameObject.SetActive(!mapPath.completed);
    // The label is visible only when the level is unlocked but not yet completed.
    mapPath.labelGO.SetActive(!mapPath.completed && mapPath.unlocked);
  }

  public void LoadLevel() {
    mapPath.mr.mapPathMG.r.levelMG.PrepareToLoadSpecialLevel(this, specialLevelGO, mapPath);
  }
}
