/*
 * Starts the super-bubble effect through SendMessage when a Fish-tagged fish of the same colour,
 * or a white one, hits it. Other components on the object, such as PufferFish, handle
 * SuperBubbleTypeStart.
 */
using UnityEngine;

public class SuperBubble : MonoBehaviour {

	public Colorable colorable;
	public bool readyToPop;

	void Awake() {
		colorable = GetComponent<Colorable>();
	}

	void OnCollisionEnter2D(Collision2D collision) {
		if(collision.gameObject.tag != "Fish")
			return;

		ColorableFish colorableFish = collision.gameObject.GetComponent<ColorableFish>();
		if(!colorableFish)
			return;

		if(colorableFish.color == colorable.color || colorableFish.color == Colors.White)
			SendMessage("SuperBubbleTypeStart");
	}
}
