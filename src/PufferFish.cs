/*
 * Grows a bubble into a blast over a quarter second once SuperBubbleTypeStart is called, then pops
 * the bubble itself. Each frame it scales the collider radius and mesh toward popRadius and pops
 * every overlapping poppable not already scheduled. Matchables pop together with their matching
 * neighbours, and the others pop after a random delay of up to 0.1 s. The Stickable is destroyed
 * when the growth starts.
 */
using UnityEngine;

public class PufferFish : MonoBehaviour {

	float lerpTime = 0.25f;
	float currentLerpTime;

	[System.NonSerialized]public float popRadius;
	[System.NonSerialized]public float scaleFactor = 1f;
	float defaultRadius;
	bool scalingUp;

	Poppable poppable;
	Stickable stickable;
	CircleCollider2D circle2D;
	SuperBubble superBubble;
	Transform meshTrans;


	void Awake() {
		poppable = GetComponent<Poppable>();
		stickable = GetComponent<Stickable>();
		circle2D = GetComponent<CircleCollider2D>();
		defaultRadius = circle2D.radius;
		superBubble = GetComponent<SuperBubble>();
		meshTrans = transform.Find("Mesh");
	}

	public void SuperBubbleTypeStart() {
		if(scalingUp)
			return;

		scalingUp = true;
		currentLerpTime = 0f;
		Destroy(stickable);
	}

	void Update () {
		if(scalingUp) {
			currentLerpTime += Time.deltaTime;
			float percent = currentLerpTime/lerpTime;
			// Sine easing: at half the time, percent is sin(pi/4) ≈ 0.71, so growth is fast at
			// first and slows toward the end.
			percent = Mathf.Sin(percent*Mathf.PI*0.5f);
			scaleFactor = Mathf.Lerp(1f, popRadius/defaultRadius, percent);
			if(circle2D)
				circle2D.radius = defaultRadius*scaleFactor;
			if(meshTrans)
				meshTrans.localScale = Vector3.one*scaleFactor;
			PopOverlappingBubbles();

			if(currentLerpTime >= lerpTime) {
				scalingUp = false;
				superBubble.readyToPop = true;
				poppable.PopInTime(0f);
			}
		}
	}

	void PopOverlappingBubbles() {
		if(!circle2D)
			return;

		Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, circle2D.radius);
		foreach(Collider2D hit in hits) {
			Poppable hitPoppable = hit.GetComponent<Poppable>();
			if(hitPoppable && !hitPoppable.willPopInTime) {
				Matchable matchable = hit.gameObject.GetComponent<Matchable>();
				if(matchable)
					matchable.PopAndTell(transform.position, matchable.MatchingNeighbors());
				else hitPoppable.PopInTime(Random.Range(0f, 0.1f));
			}
		}
	}
}
