/*
 * Moves the level camera through its Rigidbody. Each fixed step, it either springs toward a zoom
 * target or adds forces that recenter x, hold a depth fitted to the level width, and keep the fish
 * and the bubble cluster inside screen bands. A repeating invoke refreshes bubbleBounds from
 * Bubble-tagged objects every 0.1 s for BubblesPullY. camDepth is set by NewLevelLoaded and is
 * read both by the depth force and by drag panning. While panMode is set, dragging moves the
 * camera vertically only.
 */
using UnityEngine;

public class LevelCamera : MonoBehaviour {
	private Rigidbody rb;
	public Rigidbody2D fishRB;
	private Camera cam;
	private GlobalReferenceManager r;
	[System.NonSerialized]
	public bool zoomedIn;
	[System.NonSerialized]
	public bool panMode = true;

	private float camMinX;
	private float camMaxX;

	private Vector3 dragStart;
	private Vector3 camPanStartPos;
	private Vector3 camDepth;
    private Vector3 zoomInDestination;
	private float bottomMZBound;
	private float topMZBound;
	private float zoomForce = 50f;
	private float leftWallX;
	private float rightWallX;
	/// <summary>
	/// Both thresholds are taken from Screen.height when the component is created and sit at
	/// mid-screen.
	/// </summary>
	private float topThresh = Screen.height * 0.5f;
	private float botThresh = Screen.height * 0.5f;
	public Bounds bubbleBounds;

	
	private void Awake() {
		GameObject globalMGGO = GameObject.FindGameObjectWithTag("GlobalManagers");
		if (globalMGGO) {
			r = globalMGGO.GetComponent<GlobalReferenceManager>();
		}

		rb = GetComponent<Rigidbody>();
		cam = GetComponent<Camera>();
		// The fish pulls the camera only when its predicted position leaves the band between 16%
		// and 78% of screen height.
		bottomMZBound = Screen.height * 0.16f;
		topMZBound = Screen.height * 0.78f;
	}

	private void OnEnable() {
		InvokeRepeating("UpdateBubbleBounds", 0f, 0.1f);
	}

	void Update() {
		// Pan mode comes back on 0.1 s after the mouse is released.
		if(Input.GetMouseButtonUp(0)) {
			Invoke("TurnOnPanMode", 0.1f);
		}
		if (panMode) {
			Pan();
		}
	}

	private void FixedUpdate() {
        // Without a GlobalReferenceManager the forces run regardless of level state.
        if (r && !r.levelMG.levelStarted) {
            return;
        }
        if(zoomedIn) {
            ApplyForceTo(zoomInDestination);
        } else {
            ApplyYForce();
        }
    }

	

    void UpdateBubbleBounds() {
        // The box starts on the first bubble, so only bubbles count; with none it stays a
        // zero-size box at the origin.
        Bounds bbox = new Bounds();
        GameObject[] bubbles = GameObject.FindGameObjectsWithTag("Bubble");
        if (bubbles.Length > 0) bbox.center = bubbles[0].transform.position;
        foreach (GameObject bub in bubbles) {
            bbox.Encapsulate(bub.transform.position);
        }

        bubbleBounds = bbox;
    }

	public void NewLevelLoaded() {
		SetWallPositions();
		float levelWidth = rightWallX - leftWallX;
        float screenRatio = (float)Screen.height / (float)Screen.width;
        // The field of view is floored at 1 so the depth division below cannot blow up.
        float camFov = Mathf.Max(cam.fieldOfView, 1);
        // Example: level width 7 on a 1080x1920 screen (ratio 1.778) with fov 60 gives
        // 7*55*1.778/60 ≈ 11.4. A width of 5 gives ≈ 8.15, which the next line raises to 9.5.
        float zDepth = (levelWidth * 55 * screenRatio) / camFov;
        zDepth = Mathf.Max(zDepth, 9.5f);
		camDepth = new Vector3(0, 0, zDepth);
        transform.position = new Vector3(0, 0, -zDepth);
	}

    /// <summary>
    /// Predicts the fish's screen position 0.3 s ahead and returns a force proportional to how far
    /// it overshoots the band. For example, with height 1000, bound 160 and prediction 60, the
    /// force is (60 - 160) / 1000 * 500 = -50.
    /// </summary>
    float FishPullY() {
        if (fishRB == null) {
            return 0;
        }
        Vector3 fishPosPredict = cam.WorldToScreenPoint(fishRB.transform.position + (Vector3)fishRB.velocity * 0.3f);
        float yVelForce = 0;

        if (bubbleBounds.min.y > 0) {
            if (fishPosPredict.y < bubbleBounds.min.y) {
                if (fishRB.velocity.y < 0) {
                    yVelForce = 0;
                }
            }
        }

        if (fishPosPredict.y < bottomMZBound) {
            yVelForce = (fishPosPredict.y - bottomMZBound) / Screen.height * 500;
        } else if (fishPosPredict.y > topMZBound) {
            yVelForce = (fishPosPredict.y - topMZBound) / Screen.height * 500;
        }
        return yVelForce;
    }

    float BubblesPullY() {
        // Uses screen y of the bounds' corners. A cluster top below mid-screen pulls down, and a
        // cluster bottom above mid-screen pulls up; when both apply, the second check wins. For
        // example, with height 1000 and top at 400, the force is -100 / 1000 * 300 = -30.
        Vector3 topRightCorner = cam.WorldToScreenPoint(bubbleBounds.max);
        Vector3 botLeftCorner = cam.WorldToScreenPoint(bubbleBounds.min);
        float floatForce = 0;
        if (topRightCorner.y < topThresh) {
            floatForce = (topRightCorner.y - topThresh) / Screen.height * 300;
        }
        if (botLeftCorner.y > botThresh) {
            floatForce = (botLeftCorner.y - botThresh) / Screen.height * 300;
        }
        return floatForce;
    }

    /// <summary>
    /// The target z is -camDepth.z. For example, depth 9.5 and z = -9 give -(0.5)*50 = -25, pushing
    /// back toward -9.5.
    /// </summary>
    float ForceToZDepth() {
        return (transform.position.z + camDepth.z) * -zoomForce;
    }

    float ForceToXCenter() {
        return -transform.position.x * zoomForce;
    }

    /// <summary>
    /// Fish and cluster y forces are summed. Dead bands (2 for x, 10 for y and z) zero small
    /// forces, so the camera settles instead of jittering.
    /// </summary>
    void ApplyYForce() {
        float camXVelForce = ForceToXCenter();
        float camYVelForce = FishPullY() + BubblesPullY();
        float camZVelForce = ForceToZDepth();
        if(Mathf.Abs(camXVelForce) < 2) {
            camXVelForce = 0;
        }
        if(Mathf.Abs(camYVelForce) < 10) {
            camYVelForce = 0;
        }
        if(Mathf.Abs(camZVelForce) < 10) {
            camZVelForce = 0;
        }
        rb.AddForce(new Vector3(camXVelForce, camYVelForce,camZVelForce));
    }

	//Force towards fish
    void ApplyForceTo(Vector3 destination) {
        // A spring force proportional to the remaining offset; nothing in this method damps it.
        Vector3 distance = destination - transform.position;
        rb.AddForce(distance * zoomForce);
    }

	void SetWallPositions() {
		BoxCollider2D leftWall = GameObject.Find("SideWallLeft").GetComponent<BoxCollider2D>();
		BoxCollider2D rightWall = GameObject.Find("SideWallRight").GetComponent<BoxCollider2D>();

		// Takes the walls' inner edges: the left wall's max x and the right wall's min x. Both
		// objects must exist under these names.
		leftWallX = leftWall.bounds.max.x;
		rightWallX = rightWall.bounds.min.x;
	}

    public void NewFishLoaded(Rigidbody2D newFishRB) {
        fishRB = newFishRB;
    }
    
    void Pan() {
        if (Input.GetMouseButtonDown(0)) {
            // Adding camDepth makes ScreenToWorldPoint project onto a plane camDepth.z in front of
            // the camera.
            dragStart = Input.mousePosition + camDepth;
            camPanStartPos = transform.position;
        }
        // A zero start position means no drag has begun yet.
        if(camPanStartPos == Vector3.zero) {
            return;
        }
        if (Input.GetKey(KeyCode.Mouse0)) {
            Vector3 distance = cam.ScreenToWorldPoint(dragStart) - cam.ScreenToWorldPoint(Input.mousePosition + camDepth);
			// Only the vertical part of the drag is kept.
			distance = new Vector3(0, distance.y, 0);
            transform.position = camPanStartPos + distance;
        }
    }

	void TurnOnPanMode() {
		panMode = true;
	}

	public void ZoomInOn(Vector3 pos) {
		zoomedIn = true;
        zoomInDestination = pos;
	}

	public void ZoomOut() {
		zoomedIn = false;
	}
}
