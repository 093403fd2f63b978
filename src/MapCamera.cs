/*
 * Pans the map camera along x by mouse drag, flings it on release and pushes it back when it
 * leaves cameraBounds. The position is saved to SaveLoad on release and restored in Start, after
 * which the height is forced back to 11.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapCamera : MonoBehaviour 
{
	private Camera cam;
	private Rigidbody rb;
	private Vector3 dragStart;
	private Vector3 camPanStartPos;
	public Bounds cameraBounds;
	private Vector3 camDepth = new Vector3(0, 0, 11);
	private string mapPosKey = "MapCamPos";


	private Queue<Vector3> lastPositions = new Queue<Vector3>();
	private float normalDrag = 1.0f;


	private void Awake() 
	{
		cam = GetComponent<Camera>();
		rb = GetComponent<Rigidbody>();
	}

	private void Start()
	{
		TryLoadCamPos();
		if (transform.position.y != camDepth.z) {
			transform.position = new Vector3(transform.position.x, camDepth.z, transform.position.z);
		}
	}

	void Update () 
	{
		if (Input.GetMouseButtonDown(0)) {
			// Adding camDepth sets z to 11, the distance at which ScreenToWorldPoint projects.
			dragStart = Input.mousePosition + camDepth;
			camPanStartPos = transform.position; 
			// Pressing restores the normal drag of 1, which leaving the bounds raises to 6.
			rb.drag = normalDrag;
		} else if (Input.GetKey (KeyCode.Mouse0)) {
			Vector3 dragDelta = cam.ScreenToWorldPoint(dragStart) - 
								cam.ScreenToWorldPoint(Input.mousePosition + camDepth);
			// The vertical drag becomes the horizontal pan, scaled by 3.25 and clamped to the
			// bounds, while the height stays at 11.
			dragDelta = new Vector3(dragDelta.y, 0, 0);
			Vector3 pos = camPanStartPos + dragDelta * 3.25f;
			float posX = Mathf.Clamp(pos.x, cameraBounds.min.x, cameraBounds.max.x);
			rb.position = new Vector3(posX, camDepth.z, cameraBounds.center.z);
		} else if (Input.GetMouseButtonUp(0)) {
			// Fling velocity comes from the displacement over up to five frames, capped to length
			// 3 when its squared length exceeds 9.
			Vector3 forceDir = transform.position - lastPositions.Dequeue();
			if (forceDir.sqrMagnitude > 9) {   // the max release velocity...
				forceDir = forceDir.normalized * 3;
			}
			// A capped displacement of 3 at 60 frames per second gives a speed of 3 × 500 / 60 =
			// 25.
			rb.velocity = forceDir * 500 * Time.deltaTime;
			SaveCamPos();
		}
		lastPositions.Enqueue(transform.position);
		while (lastPositions.Count > 5) {
			lastPositions.Dequeue();
		}
	}

	void FixedUpdate () 
	{
		// outside borders...
		if (!cameraBounds.Contains(transform.position)) {
			// Only the x direction toward the center is used, with a force of 100, and the higher
			// drag damps the return.
			Vector3 forceDir = cameraBounds.center - transform.position;
			rb.AddForce(Vector3.right*forceDir.normalized.x*100); 
			rb.drag = 6;
		}
	}

	private void SaveCamPos()
	{
		if (!SaveLoad.saveLoad) {
			return;
		}
		SaveLoad.saveLoad.SaveVector3(mapPosKey, transform.position);
	}

	private void TryLoadCamPos()
	{
		if (!SaveLoad.saveLoad) {
			Debug.LogWarning("no saveLoad w/o global scene");
			return;
		}
		if (SaveLoad.saveLoad.KeyExists(mapPosKey)) {
			transform.position = SaveLoad.saveLoad.LoadVector3(mapPosKey);
		}
	}
}
