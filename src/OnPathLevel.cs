/*
 * A main-path level button. Its label shows the level number taken from the manager's array index,
 * and clicking it loads that level. The label and collider are on only when the point is unlocked
 * or completed. When a SpecialLevel sits on the same object, each refresh of a completed point
 * asks the manager to unlock its super bubble upgrade.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OnPathLevel : MonoBehaviour {

  MapPathPoint mapPath;
  int levelIndex;

  Button myButton;

  SpecialLevel special;

  void Awake () {
    SetReferences();
  }

  void SetReferences() {
    if (!mapPath) {
      mapPath = GetComponent<MapPathPoint>();
    }
    special = GetComponent<SpecialLevel>();
  }

  void Start () {
    CreateLabel();
  }

  void CreateLabel() {
    if (!mapPath.labelGO) { // don't rely upon referencing the manager. Cannot do due to dependency
      mapPath.labelGO = Instantiate(Resources.Load("Map/MapPathText") as GameObject);
      mapPath.SetLabelTransform();
    }
    if (!myButton) {
      myButton = mapPath.labelGO.GetComponent<Button>();
      myButton.onClick.AddListener(() => LoadLevel());
    }
    // Runs from Start, once the manager's Awake has filled the array, and the index equals the
    // level number.
    levelIndex = mapPath.mr.mapPathMG.GetIndex(mapPath);
    mapPath.labelGO.GetComponent<Text>().text = levelIndex.ToString();
  }

  void OnMouseDown() {
    if (!Layout.IsPointerOverUIObject()){
      LoadLevel();
    }
  }

  public void TryUpdateStateRep () {
    // This runs on every refresh of a completed point, so the unlock request can repeat.
    if (special && mapPath.completed) {
      mapPath.mr.mapPathMG.UnlockSuperBubbleUpgrade(special.superIndexToUnlock, special.superLevelToUnlock);
    }

    SetReferences();
    if (mapPath.labelGO) {
      mapPath.labelGO.SetActive(mapPath.unlocked || mapPath.completed);
    }
    if (mapPath.capCollider) {
      mapPath.capCollider.enabled = mapPath.unlocked || mapPath.completed;
    }
  }

  public void LoadLevel() {
    mapPath.mr.mapPathMG.r.levelMG.PrepareToLoadLevel(levelIndex, mapPath);
  }
}
