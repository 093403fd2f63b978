/*
 * Tracks map progress as two saved integers, the highest main-path level and the highest
 * side-level index, and turns them into locked, unlocked or completed states on map points. Awake
 * fills the point arrays from the children of two scene objects. Start loads the saved marks and
 * replays CompletePathTo to rebuild the map state. LevelCompleted and SpecialLevelCompleted raise
 * the marks and save them. Point components call GetIndex and UnlockSuperBubbleUpgrade back
 * through the map references.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;
using LeanplumSDK;

public class MapPathManager : MonoBehaviour {

  public int highestLevelCompleted;
  public int highestOffPathCompleted;

  GameObject onPathObjects;
  GameObject offPathObjects;

  /// <summary>
  /// These have 500 fixed slots, and slots past the child count stay null. RefreshButtons stops at
  /// the first null.
  /// </summary>
  public MapPathPoint[] onPathArray = new MapPathPoint[500];
  public MapPathPoint[] offPathArray = new MapPathPoint[500];


  public GlobalReferenceManager r;


  /// <summary>
  /// These are the save keys for the two marks; values saved under other keys are not found by
  /// LoadMapData.
  /// </summary>
  string onPathLvCompletedToKey = "OnPathLvCompletedTo";
  string offPathLvCompletedToKey = "OffPathLvCompletedTo";

  void Awake () {
    var globalManagersGO = GameObject.FindGameObjectWithTag("GlobalManagers");
    if (globalManagersGO) {
      r = globalManagersGO.GetComponent<GlobalReferenceManager>();
    }

    // Get OnPath Array. i = 1 corresponds to level 1
    onPathObjects = GameObject.Find ("OnPathObjects");
    if (onPathObjects) {
      SetOnPathArray();
    }

    // Get OffPath Array
    offPathObjects = GameObject.Find ("OffPathObjects");
    if (offPathObjects) {
      SetOffPathArray();
    }
  }

  void Start() {
    LoadMapData();
    // The pass on load uses newLevel false because it only rebuilds the saved state.
    CompletePathTo(highestLevelCompleted, false);
  }

  void OnEnable() {
    if (r) {
      r.gameSceneMG.MapSceneEnabled(transform.parent.gameObject);
    }
  }

  /// <summary>
  /// Completes points 1..level, unlocks each one's sibling NPC point, sets each sibling side
  /// level's state, then unlocks point level+1. For example, level 3 completes points 1–3 and
  /// unlocks point 4. Level 0 unlocks only point 1. Empty slots are logged and skipped.
  /// </summary>
  public void CompletePathTo(int level, bool newLevel) {
    highestLevelCompleted = level;
    for (int i = 1; i <= level; i++) {
      if (onPathArray[i] != null) {
        onPathArray[i].Complete();
      } else {
        Debug.Log("Cannot Complete");
        continue;
      }

      OffPathNPC siblingNPC = onPathArray[i].siblingOffPathNPC;
      if (siblingNPC && siblingNPC.mapPath) {
        siblingNPC.mapPath.Unlock();
      } else if (siblingNPC) {
        print(siblingNPC.name + "needs mapPathAssigned");
      }

      OffPathLevel offPathLevel = onPathArray[i].siblingOffPathLevel;
      if (offPathLevel) {
        SetOffPathLevelState(offPathLevel, newLevel);
      }
    }
    if (onPathArray[level + 1] != null) {
      onPathArray[level + 1].Unlock();
    }
  }

  public void SetOffPathLevelState(OffPathLevel oPL, bool newLevel) {
    // SetReferences runs first so that mapPath is assigned before it is used below.
    oPL.SetReferences();
    // Index 0 means the level is not counted among the special buttons, so it is simply unlocked.
    // Indices up to the mark complete, and the next one unlocks. For example, with mark 2, indices
    // 1 and 2 complete, 3 unlocks and 4 stays locked.
    if (oPL && oPL.superBubUnlockIndex == 0) {
      oPL.mapPath.Unlock();
    } else if (oPL && oPL.superBubUnlockIndex <= highestOffPathCompleted) {
      oPL.mapPath.Complete();
    } else if (oPL && oPL.superBubUnlockIndex == highestOffPathCompleted + 1) {

      oPL.mapPath.Unlock();
    }
  }

  void SetOnPathArray() {
    // Slot 0 is left empty so that the slot number equals the level number.
    int i = 1;
    foreach (Transform child in onPathObjects.transform) {
        onPathArray[i] = child.GetComponent<MapPathPoint>();
        i++;
    }
  }

  void SetOffPathArray() {
    int i = 0;
    foreach (Transform child in offPathObjects.transform) {
      offPathArray[i] = child.GetComponent<MapPathPoint>();
      i++;
    }
  }

  /// <summary>
  /// Only a level beyond the current mark counts as new. It completes the path, saves, grants a
  /// life and sends analytics events, then returns true; replays return false.
  /// </summary>
  public bool LevelCompleted(int index) {
    if (index > highestLevelCompleted) {
      CompletePathTo(index, true);
      SaveMapData();
      r.livesMG.EarnALife();
      Leanplum.Track("NewLevelComplete"+index);

      string eventName = "NewLevelComplete"+index;
      var csEventTags = new Dictionary<string, object>() {{"NA", 0}};
      UnityEngine.Analytics.Analytics.CustomEvent(eventName, csEventTags);
      return true;
      } else {
        return false;
    }
  }

  public void SpecialLevelCompleted(OffPathLevel offPathLevel) {
    // Keeps the higher of the mark and this level's index, so beating an earlier side level again
    // never lowers it.
    highestOffPathCompleted = Mathf.Max(highestOffPathCompleted, offPathLevel.superBubUnlockIndex);
    offPathLevel.mapPath.Complete();
    SaveMapData();
  }

  public void UnlockSuperBubbleUpgrade(int superIndex, int levelIndex) {
    r.superBubblesMG.UnlockSuperBubbleUpgrade(superIndex, levelIndex);
  }

  public int GetIndex(MapPathPoint onPath) {
    // Because slot 0 is unused, the index returned is the level number; -1 means the point is not
    // in the array.
    return Array.IndexOf(onPathArray, onPath);
  }

  void LoadMapData() {
    // With no SaveLoad instance the main mark is set to 20 and nothing else is loaded.
    if (!SaveLoad.saveLoad) {
      highestLevelCompleted = 20; // for testing
      return;
    }

    // Each mark is only overwritten when its key exists, so a fresh save keeps the field's current
    // value.
    if (SaveLoad.saveLoad.KeyExists(onPathLvCompletedToKey)) {
      highestLevelCompleted = SaveLoad.saveLoad.LoadInt(onPathLvCompletedToKey);
    }

    if (SaveLoad.saveLoad.KeyExists(offPathLvCompletedToKey)) {
      highestOffPathCompleted = SaveLoad.saveLoad.LoadInt(offPathLvCompletedToKey);
    }
    Debug.Log("LoadMapData highestOffPathCompleted " + highestOffPathCompleted);
    Debug.Log("LoadMapData highestLevelCompleted " + highestLevelCompleted);
  }

  public void SaveMapData() {
    Debug.Log("SaveMapData highestOffPathCompleted " + highestOffPathCompleted);
    Debug.Log("SaveMapData highestLevelCompleted " + highestLevelCompleted);
    SaveLoad.saveLoad.SaveInt(onPathLvCompletedToKey, highestLevelCompleted);
    SaveLoad.saveLoad.SaveInt(offPathLvCompletedToKey, highestOffPathCompleted);
  }

  public void RefreshButtons() {
    // Each loop stops at the first empty slot of its array.
    for (int i = 1; i <= onPathArray.Length; i++) {
      if (onPathArray[i] == null) break;
      onPathArray[i].RefreshState();
    }
    for (int i = 0; i <= offPathArray.Length; i++) {
      if (offPathArray[i] == null) break;
      offPathArray[i].RefreshState();
    }
  }
}
