/*
 * When enabled, finds the scene, level and super-bubble managers and hands each this object,
 * skipping any that are absent.
 */
using UnityEngine;

public class LevelsSceneStatus : MonoBehaviour {
	private void OnEnable() {
		LevelManager lvlMgr = FindObjectOfType<LevelManager>();
        GameSceneManager gsMgr = FindObjectOfType<GameSceneManager>();
        SuperBubblesManager superBubbles = FindObjectOfType<SuperBubblesManager>();

        if (gsMgr) {
			gsMgr.LevelsSceneEnabled(gameObject);
		}
		if (lvlMgr) {
			lvlMgr.LevelsSceneEnabled(gameObject);
		}
		if(superBubbles) {
			superBubbles.LevelsSceneEnabled(gameObject);
		}
	}
}
