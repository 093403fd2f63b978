/*
 * Closes its parent object, first letting that object's components react through ClosingDialog.
 */
using UnityEngine;

public class CloseDialogButton : MonoBehaviour {
	
	private GameObject dialog;

	void Awake () {
		dialog = transform.parent.gameObject;
	}

	public void CloseTheDialog () {
		dialog.SendMessage("ClosingDialog", SendMessageOptions.DontRequireReceiver);
		dialog.SetActive(false);
	}
	
}
