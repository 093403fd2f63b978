/*
 * Runs map conversations. ShowDialogue activates the sibling "DialogueCanvas" and adds a content
 * component that fills mainCharSpeech and shows the first line. Each ShowNextSpeech call shows the
 * next line until the list runs out, then tells the calling NPC the dialog is done.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MapDialogueManager : MonoBehaviour {

	private GameObject dialogueCanvas;
	public List <string> mainCharSpeech = new List<string>();
	public Image mainCharacter;
	public Text mainText;
	private int speechIndex;
	private OffPathNPC currentOffPathNPC;

	void Awake () {
		Transform parent = transform.parent;
		// Iterating the parent's transform visits inactive children too, so the canvas is found
		// even while hidden.
		foreach (Transform child in parent) {
			if (child.name == "DialogueCanvas") {
				dialogueCanvas = child.gameObject;
			}
		}

		mainCharacter = dialogueCanvas.transform.Find("MainCharacter").GetComponent<Image>();
		mainText = dialogueCanvas.transform.Find("TextPanel").transform.Find("MainText").GetComponent<Text>();
	}



	public void ShowDialogue (string dialogue, OffPathNPC offPathNPC) {
		currentOffPathNPC = offPathNPC;
		dialogueCanvas.SetActive(true);
		if (dialogue == "WelcomeDC") {
			dialogueCanvas.AddComponent<WelcomeDC>();
		} else if (dialogue == "GoodJobDC") {
			dialogueCanvas.AddComponent<GoodJobDC>();
		} else {
			Debug.LogWarning("Specify Dialog Content here.");
		}

		speechIndex = 0;
	}

	public void ShowNextSpeech () {
		if (speechIndex > mainCharSpeech.Count - 1) {		//-1 because count will always be one higher than the last index
			DialogComplete();
			return;
		}

		mainText.text = mainCharSpeech[speechIndex];
		speechIndex ++;
	}

	void DialogComplete () {
		currentOffPathNPC.DialogCompleted();
		dialogueCanvas.SetActive(false);
	}
}
