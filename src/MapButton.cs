/*
 * Keeps a screen-space button over a point on the map by projecting that world point, raised
 * slightly, to screen pixels each frame. Every 0.1 s it scales by screen height: 1 at the bottom,
 * 0.75 mid-screen and 0.5 at the top.
 */
using UnityEngine;

public class MapButton : MonoBehaviour 
{
	private Camera cam;
	public Transform myOnPathTrans;
	public MapPathPoint myMapPath;
	private Vector3 offset;


	private void Start() 
	{
		offset = new Vector3(0,0.06f,0);
		cam = Camera.main;
		InvokeRepeating("UpdateSize", 0f, 0.1f);
	}

	private void OnMouseUpAsButton() 
	{

	}

	private void Update() 
	{
		if (cam == null) {
			cam = Camera.main;
		}
		if (myOnPathTrans == null) {
			myOnPathTrans = myMapPath.transform;
		}
		transform.position = cam.WorldToScreenPoint(myOnPathTrans.position + offset);
	}

	private void UpdateSize() 
	{
		float scale = transform.position.y / Screen.height * 0.5f;
		scale = 1 - scale;
		if (scale < 0 || scale > 1) {
			return;
		}
		transform.localScale = Vector3.one * scale;
	}
}
