/*
 * Reports this GameObject to the LevelManager, if one exists, whenever it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapSceneStatus : MonoBehaviour {
  void OnEnable() {
    var lvlMG = FindObjectOfType<LevelManager>();
    if (lvlMG) {
      lvlMG.MapSceneEnabled(gameObject);
    }
  }
}
