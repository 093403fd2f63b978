using UnityEngine;
using UnityEngine.UI;

public class QuitLevelButton : MonoBehaviour {

	LevelManager levelMG;

	void Awake () {
		
		levelMG = FindObjectOfType<LevelManager>();
				
		// Without a LevelManager at Awake, no listener is added and the button does nothing.
		if (levelMG) {
			gameObject.GetComponent<Button>().onClick.AddListener(() => QuitToMap());
		}
	}

	void QuitToMap () {
		//note: this is on the GlobalCanvas, so need to find these objects specifically
		GameObject helpPanel = transform.parent.Find("TutorialPanel").gameObject;
		GameObject tutHand = transform.parent.Find("TutorialHand").gameObject;

		helpPanel.SetActive(false);
		tutHand.SetActive(false);

		if (levelMG) {
			levelMG.ExitDialogToMap();
		}
	}


}
