/*
 * Added to the dialogue canvas by MapDialogueManager. Awake replaces the speech list with the
 * three welcome lines and loads the speaker sprite, and Start applies the sprite and shows the
 * first line through ShowNextSpeech.
 */
using UnityEngine;
using UnityEngine.UI;

public class WelcomeDC : MonoBehaviour {

	private MapDialogueManager dialogueMG;

	public Sprite mainCharacter;
	 
	void Awake () {
		dialogueMG = GameObject.Find("MapManagers").GetComponent<MapDialogueManager>();

		mainCharacter = Resources.Load<Sprite>("Sprites/mermaidAT-talking");

		PopulateSpeech();
	}

	void PopulateSpeech () {
		dialogueMG.mainCharSpeech.Clear();
		dialogueMG.mainCharSpeech.Add("Hello, My name's Caddy! \n Good to meet you!");
		dialogueMG.mainCharSpeech.Add("Our fish friends have been caught in these bubble traps.");
		dialogueMG.mainCharSpeech.Add("We need your help to free them!");
	}

	void Start () {
		dialogueMG.mainCharacter.sprite = mainCharacter;

		dialogueMG.ShowNextSpeech();
	}
}
