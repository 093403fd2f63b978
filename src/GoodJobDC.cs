/*
 * Added to the dialogue canvas by MapDialogueManager. Awake replaces the speech list with the
 * praise lines and loads the speaker sprite, and Start applies the sprite and shows the first
 * line.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoodJobDC : MonoBehaviour {

	private MapDialogueManager dialogueMG;

	public Sprite mainCharacter;
	 
	void Awake () {
		dialogueMG = GameObject.Find("MapManagers").GetComponent<MapDialogueManager>();

		mainCharacter = Resources.Load<Sprite>("Sprites/mermaidAT-talking");

		PopulateSpeech();
	}

	void PopulateSpeech () {
		dialogueMG.mainCharSpeech.Clear();
		dialogueMG.mainCharSpeech.Add("Hey, nice work! You're really good at this.");
		dialogueMG.mainCharSpeech.Add("I just wanted to let you know how grateful we are for the help!");
	}

	void Start () {
		dialogueMG.mainCharacter.sprite = mainCharacter;

		dialogueMG.ShowNextSpeech();
	}
}
