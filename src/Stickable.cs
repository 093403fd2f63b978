/*
 * Attaches a flying bubble to the bubble grid and answers grid queries. On the first collision
 * with a stickable that has no rigidbody, it stops, snaps to a hex slot around that bubble and
 * drops its own rigidbody. PropogateCluster floods over Bubble-tagged neighbours, and Drop lets a
 * grid bubble sink and pop.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stickable : MonoBehaviour {

	public LevelReferencesManager lr;

	Floatable floatable;
	Poppable poppable;
	Matchable matchable;
	bool stuckToGrid;


	void Awake ()  {
		floatable = GetComponent<Floatable>();
		poppable = GetComponent<Poppable>();
		matchable = GetComponent<Matchable>();
		lr = GameObject.FindGameObjectWithTag("LevelManagers").GetComponent<LevelReferencesManager>();
	}

	void OnCollisionEnter2D(Collision2D col) {
		if(stuckToGrid)
			return;

		Stickable stickable = col.collider.gameObject.GetComponent<Stickable>();
		Rigidbody2D rb = GetComponent<Rigidbody2D>();
		Rigidbody2D otherRb = col.collider.gameObject.GetComponent<Rigidbody2D>();

		if(rb && stickable && !otherRb) {  //fish rb's have already been destroyed, so fish hits otherRb not null
			rb.velocity =  Vector2.zero;
			SnapToGrid(stickable);
			Destroy(rb);
		}
	}
	
	public void SnapToGrid(Stickable stickable) {
		Vector3 otherPos = stickable.transform.position;
		Vector3 relativeVector = transform.position - otherPos;
		if(relativeVector == Vector3.zero)
			return;

		float bubbleRad = Layout.bubbleRad;
		float rowHeight = Layout.rowHeight;
		// The angle from the other bubble picks the slot. At 45° the bubble lands at (+bubbleRad,
		// +rowHeight), and near 0° it lands two radii to the right.
		float angle = Mathf.Rad2Deg*Mathf.Atan2(relativeVector.y, relativeVector.x);
		float tweakX = 0f, tweakY = 0f;

		if(angle <= -30f && angle > -90f) {
			tweakX = bubbleRad;
			tweakY = -rowHeight;
		}
		if(angle >= -30f && angle < 30f)
			tweakX = bubbleRad*2;
		if(angle >= 30 && angle < 90) {
			tweakX = bubbleRad;
			tweakY = rowHeight;
		}
		if(angle <= -90f && angle > -150f) {
			tweakX = -bubbleRad;
			tweakY = -rowHeight;
		}
		if(angle >= 90 && angle < 150) {
			tweakX = -bubbleRad;
			tweakY = rowHeight;
		}
		if(angle <= -150f || angle > 150)
			tweakX = -bubbleRad*2;

		// An angle of exactly 150° falls in no range, so the bubble stays where it is and is not
		// stuck.
		if(tweakX == 0 && tweakY == 0)
			return;

		transform.position = new Vector3(otherPos.x + tweakX, otherPos.y + tweakY, 0f);
		stuckToGrid = true;

		gameObject.tag = "Bubble";
		Invoke("TrySetDefaultLayer", 0.1f); // gotta wait for the Mathcable.Matches() call in FishBall.Awake
		lr.clustersMG.BubbleAdded();		// clusterManager needs the bubble to have been added before checking the grid
	}

	/// <summary>
	/// The layer changes only if matchable.myMom is still unset after the 0.1 s delay.
	/// </summary>
	void TrySetDefaultLayer() {
		if(!matchable.myMom)
			gameObject.layer = 10;
	}

	public void Drop() {
		Rigidbody2D rb = GetComponent<Rigidbody2D>();

		if(rb)  //if rigidbody still exists, return
			return;

		if(!floatable)
			floatable = gameObject.AddComponent<Floatable>();

		floatable.Sink();
		poppable.PopInTime(Random.Range(0.6f, 1f));
	}

	/// <summary>
	/// Depth-first flood fill in which the list doubles as the visited set, so each bubble is added
	/// once and cycles stop. Objects not tagged Bubble end the walk at that point.
	/// </summary>
	public void PropogateCluster(List<Stickable> list) {
		if(list.Contains(this))
			return;

		if(gameObject.tag != "Bubble")
			return;

		list.Add(this);

		foreach(Stickable stickable in StickableNeighbors())
			stickable.PropogateCluster(list);
	}

	public List<Stickable> StickableNeighbors() {
		List<Stickable> stickables = new List<Stickable>();
		Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, Layout.matchNeighborRadius);

		foreach(Collider2D hit in hits) {
			Stickable sib = hit.gameObject.GetComponent<Stickable>();
			if(sib && hit.gameObject != gameObject)
				stickables.Add(sib);
		}
		return stickables;
	}
}
