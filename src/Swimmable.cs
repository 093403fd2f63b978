/*
 * Moves and orients a fish by its Fish state. FixedUpdate turns the mesh child and applies forces:
 * reserve and loaded fish are pulled toward their spots, and quitting fish are pushed sideways off
 * screen with height-based gravity. Update gives full gravity only to a live fish above y = 0.02,
 * so it falls in the air and floats below. FishLaunched seeds a random spin that is used while the
 * fish moves.
 */
using UnityEngine;

public class Swimmable : MonoBehaviour {

	public LevelReferencesManager lr;

	Fish fish;
	Rigidbody2D rb;
	GameObject fishMesh;
	float yTwirl, currentYTwirl;
	Vector2 force;
	float escapeForce = 0.75f;

	void Awake ()  {
		lr = GameObject.FindGameObjectWithTag("LevelManagers").GetComponent<LevelReferencesManager>();
		fish = GetComponent<Fish>();
		rb = GetComponent<Rigidbody2D>();
		if(transform.childCount > 0)
			fishMesh = transform.GetChild(0).gameObject;
	}

	void Start() {
		CheckWaterGravity();
	}

	void Update() {
		if(fish.state == Fish.Status.Live)
			CheckWaterGravity();
	}

	void FixedUpdate() {
		SetOrientation();
		SetMovement();
	}

	public void FishLaunched() {
		yTwirl = Random.Range(-3f, 3f);
		currentYTwirl = 180f;
		CheckWaterGravity();
	}

	public bool Settled() {
		// Settled means a speed under about 3.16, since the squared speed is below 10.
		return rb.velocity.sqrMagnitude < 10f;
	}

	void SetOrientation() {
		if(!fishMesh)
			return;
		
		// Above speed 1 the mesh follows velocity. Slower fish face a target chosen by state,
		// while slow live or quitting fish keep their last rotation.
		if(rb.velocity.sqrMagnitude > 1f)
			MovingOrientation();
		else if(fish.state == Fish.Status.Loaded)
			LoadedOrientation();
		else if(fish.state == Fish.Status.Reserve) {
			if(LastLaunchedFishIsLive())
				LookAtLiveFish();
			else LookAtBubbles();		
		}
	}

	bool LastLaunchedFishIsLive() {
		return lr.fishMG.lastLaunchedFish && lr.fishMG.lastLaunchedFish.state == Fish.Status.Live;
	}

	void SetMovement() {
		if(fish.state == Fish.Status.Reserve) 
			MoveToReservePosition();
		else if(fish.state == Fish.Status.Loaded)
			MoveToLoadedPosition();
		else if(fish.state == Fish.Status.Quit) {
			SetSwimAwayGravity();
			ApplySwimAwayForce();
		}
	}

	void LookAtLiveFish() {
		LookTowardVector(lr.fishMG.lastLaunchedFish.transform.position - transform.position, 40f, 0f);
	}

	void LookAtBubbles() {
		LookTowardVector((Vector2)lr.levelCamera.bubbleBounds.center - (Vector2)transform.position, 40f, 0f);
	}

	void LoadedOrientation() {
		if(lr.aimline.aiming) {
			Vector2 forceVector = lr.fishMG.LaunchForce();
			forceVector = transform.InverseTransformDirection(forceVector);
			LookTowardVector(forceVector, 40f, 0f);
		}
		else LookAtBubbles();
	}

	void MovingOrientation() {
		// Spin grows with vertical speed: a yTwirl of 2 and a vy of -5 add 10 degrees of twist per
		// physics step.
		currentYTwirl += yTwirl*Mathf.Abs(rb.velocity.y);
		LookTowardVector(transform.InverseTransformDirection(rb.velocity), 0f, currentYTwirl);	
	}

	void LookTowardVector(Vector2 targetVector, float xRock, float yTwist) {
		// Blending 16% toward the target each step eases the turn instead of snapping it.
		targetVector = Vector2.Lerp(fishMesh.transform.up, targetVector, 0.16f);
		float angle = Mathf.Atan2(targetVector.x, targetVector.y) * Mathf.Rad2Deg;
		fishMesh.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -angle));
		fishMesh.transform.Rotate(new Vector3(-xRock, yTwist, 0f));
	}

	public void PerformSwapCircle(bool right) {
		Vector2 swapForce;
		if(right) swapForce = Vector2.right;
		else swapForce = Vector2.left;
		rb.AddForce(swapForce*escapeForce, ForceMode2D.Impulse);
	}

	void MoveToReservePosition() {
		MoveTo(lr.fishMG.ReservePosition());
	}

	void MoveToLoadedPosition() {
		MoveTo(lr.fishMG.activeCatcher.transform.position);
	}

	void MoveTo(Vector3 pos) {
		// Spring-like pull whose force grows by 8 per unit of distance, with no damping applied
		// here.
		rb.AddForce((pos - transform.position)*8f);
	}

	void CheckWaterGravity() {
		// The ±0.02 band and everything below it both give zero gravity.
		if(fish.state == Fish.Status.Reserve || fish.state == Fish.Status.Loaded)
			rb.gravityScale = 0f;

		else if(transform.position.y > 0.02)
			rb.gravityScale = 1f;
		else if(transform.position.y < -0.02)
			rb.gravityScale = 0f;
		else rb.gravityScale = 0f;
	}

	void SetSwimAwayGravity() {
		float gravity;
		if(transform.position.y > -1f) {
			// Gravity ramps from 0 at y = -1 to 1 at y = 1.5, so at y = 0 it is 0.4.
			gravity = (transform.position.y + 1f)*0.4f;
			gravity = Mathf.Clamp(gravity, 0f, 1f); //clamp for screen resize
		} else gravity = 0f;
		
		rb.gravityScale = gravity;
	}

	void ApplySwimAwayForce() {
		// Pushes toward the nearer side edge, and x = 0 goes right.
		if(transform.position.x >= 0f)
			force = Vector2.right*escapeForce;
		else if(transform.position.x < 0f)
			force = Vector2.left*escapeForce;

		rb.AddForce(force);
	}
}
