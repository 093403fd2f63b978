/*
 * Moves an escaping fish: below y = 0 a sideways force pushes it out, gravity scale varies with
 * height, and each frame the child mesh turns to face its velocity with a wobble added.
 */
using UnityEngine;

public class EscapedFish : MonoBehaviour {

	GameObject fishMesh;

	public Rigidbody2D rb;
	Vector2 force;
	float escapeForce = 0.5f;

	float rotLerp;
	Quaternion finalRot;
	Vector3 rotationOscOffset = new Vector3 (0, 0, 25);
	public float rotOscPeriod = 0.03f;

	void Awake () {
		if (transform.childCount > 0) {
			fishMesh = transform.GetChild (0).gameObject;
		}
		rb = GetComponent<Rigidbody2D> ();
	}

	void Update () {
		SetSwimAwayGravity ();
		MovingOrientation ();
		SwimmingOscillation ();
		ApplyFinalRot ();
	}

	void FixedUpdate () {
		if (this.transform.position.y < 0) {
			ApplySwimAwayForce ();
		}
	}

	void ApplySwimAwayForce () {
		// Exits on the nearer side; x = 0 counts as right.
		if (transform.position.x >= 0) {
			force = Vector2.right * escapeForce;
		} else if (transform.position.x < 0) {
			force = Vector2.left * escapeForce;
		}
		rb.AddForce (force);
	}

	void SetSwimAwayGravity () {
		float gravity;
		if (this.transform.position.y > -1) {
			// Scale rises linearly from 0 at y = -1 and is clamped at 1 from y = 1.5; for y = 0.5
			// it is 1.5 × 0.4 = 0.6.
			gravity = (this.transform.position.y + 1) * 4f / 10f;
			gravity = Mathf.Clamp (gravity, 0, 1);
		} else {
			if (rb.velocity.y < 0) {
				// Below y = -1, a falling fish gets negative gravity that lifts it. A rising fish
				// gets a weaker lift: at y = -2 the value is -0.6, clamped to -0.25.
				gravity = -.7f;
			} else {
				gravity = (this.transform.position.y - 1) * 2f / 10f;
				gravity = Mathf.Clamp (gravity, -0.25f, 0);
			}
		}
		rb.gravityScale = gravity;
	}

	void MovingOrientation () {
		Vector2 localVel = transform.InverseTransformDirection (rb.velocity);
		// The angle is measured from local up; a velocity of (1, 0) gives -90°, which points the
		// mesh right.
		float angle = -Mathf.Atan2 (localVel.x, localVel.y) * Mathf.Rad2Deg;
		finalRot = Quaternion.Euler (0f, 0f, angle);
	}

	void SwimmingOscillation () {
		if (rotationOscOffset != Vector3.zero) {
			// The sine completes a cycle every 2 × rotOscPeriod seconds. Slerp clamps the negative
			// half to 0, so the wobble only swings toward +25°.
			rotLerp = Mathf.Sin (Mathf.PI * Time.time * (1 / rotOscPeriod));
			finalRot = Quaternion.Slerp (finalRot, finalRot * Quaternion.Euler (rotationOscOffset), rotLerp);
		}
	}

	void ApplyFinalRot () {
		fishMesh.transform.localRotation = finalRot;
	}
}
