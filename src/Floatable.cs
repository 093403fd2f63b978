using UnityEngine;

/// <summary>
/// Keeps a cluster body floating at the water line without turning, lets a loose bubble drift
/// until it sticks, and sinks a dropped bubble. A bubble stuck in the grid has no rb, so nothing
/// happens to it.
/// </summary>
public class Floatable : MonoBehaviour {

	public Rigidbody2D rb;
	public bool sinking;

	float waterLevel = 0f;
	float buoyancy = 20f;
	float damping = 6f;
	float sinkGravity = 0.5f;

	CircleCollider2D circ;
	Stickable stickable;

	void Awake () {
		if (!rb)
			rb = GetComponent<Rigidbody2D>();
		circ = GetComponent<CircleCollider2D>();
		stickable = GetComponent<Stickable>();
	}

	void FixedUpdate () {
		if (!rb || sinking)
			return;

		rb.gravityScale = 0f;
		// A loose bubble has a Stickable and only drifts; a cluster body is pulled so its circle
		// centre sits on the water line.
		if (stickable)
			return;

		float centreY = transform.position.y + (circ ? circ.offset.y : 0f);
		Vector2 force = new Vector2(-rb.velocity.x * damping, (waterLevel - centreY) * buoyancy - rb.velocity.y * damping);
		rb.AddForce(force * rb.mass);
	}

	public void Sink () {
		sinking = true;
		// The sinking bubble leaves the grid's contacts and falls on its own body.
		Collider2D col = GetComponent<Collider2D>();
		if (col)
			col.enabled = false;
		if (!rb)
			rb = gameObject.AddComponent<Rigidbody2D>();
		rb.gravityScale = sinkGravity;
	}
}
