/*
 * Opens and closes the two upgrade dialogs through objects held by GlobalReferenceManager, keeping
 * the super-bubbles and abilities dialogs from opening over each other, and also places and fills
 * the tutorial panel.
 */
using UnityEngine;

public class DialogManager : MonoBehaviour {
	private GlobalReferenceManager r;
	
	void Awake(){
		r = FindObjectOfType<GlobalReferenceManager>();
	}
	
	public void CheckShowSuperBubblesDialog () {
		// Shows only when the manager asks for it and the abilities dialog is not already open.
		if (r.superBubblesMG.WantToShowUpgradeDialog() == true && !r.abilitiesDialogGO.activeSelf) {
			r.superBubblesDialogGO.SetActive(true);
		}
	}

	public void CheckShowAbilitiesDialog () {
		if (r.abilitiesMG.WantToShowUpgradeDialog() == true && !r.superBubblesDialogGO.activeSelf) {
			r.abilitiesDialogGO.SetActive(true);
		}
	}

    public void ToggleAbilitiesDialog()
    {
        if(r.abilitiesDialogGO.activeSelf) {
            // An open dialog is told it is closing before the toggle deactivates it, as the close
            // buttons do.
            r.abilitiesDLG.SendMessage("ClosingDialog");
        }
		r.abilitiesDialogGO.SetActive(!r.abilitiesDialogGO.activeSelf);	
	}

	public void ToggleSuperBubblesDialog () {
        if(r.superBubblesDialogGO.activeSelf) {
            r.superBubblesDLG.SendMessage("ClosingDialog");
        }

        r.superBubblesDialogGO.SetActive(!r.superBubblesDialogGO.activeSelf);	
	}
	
	public void ShowTutorialPanel (string tutString, Vector2 pos) {
		r.tutorialPanelGO.SetActive(true);
		r.tutorialPanelGO.GetComponent<RectTransform>().anchoredPosition = pos;
		r.tutorialText.text = tutString;
	}

	public void HideTutorialPanel () {
		r.tutorialPanelGO.SetActive(false);
	}
}
