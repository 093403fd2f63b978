/*
 * Pops its bubble at once when an object tagged Fish enters its trigger.
 */
using UnityEngine;

public class Star : MonoBehaviour {

	Poppable poppable;

	void Awake () {
		poppable = GetComponent<Poppable>();
	}

	void OnTriggerEnter2D(Collider2D col) {
		if(col.gameObject.tag == "Fish")
			poppable.PopInTime(0f);
	}
}
