/*
 * Adds the shared ContinuousTransform offsets to this object's starting local pose. It updates 15
 * times a second through InvokeRepeating rather than every frame, and the active flag can pause
 * it.
 */
using UnityEngine;

public class ContinuousTransformer : MonoBehaviour
{
	public bool active = true;
	
	private LevelReferencesManager lr;
	private MapReferencesManager mr;
	private ContinuousTransform cont;
	private Vector3 defaultPos;
	private Quaternion defaultRot;
	private Transform myTrans;
	
	void Start ()
	{
		GameObject levelManagerGO = GameObject.FindGameObjectWithTag("LevelManagers");
		if (levelManagerGO)
			lr = levelManagerGO.GetComponent<LevelReferencesManager>();
		GameObject mapManagerGO = GameObject.FindGameObjectWithTag("MapManagers");
		if (mapManagerGO)
			mr = mapManagerGO.GetComponent<MapReferencesManager>();
		// The map scene's transform source is preferred when both managers are found. If neither
		// is found, cont stays null.
		if (mr)
			cont = mr.continuousTransform;
		else if(lr)
			cont = lr.continuousTransform;
		myTrans = transform;
		// The defaults are captured once, so any later change to the local pose by other code is
		// overwritten on the next update.
		defaultPos = transform.localPosition;
		defaultRot = transform.localRotation;
		InvokeRepeating("UpdateTransforms", 0, 1.0f/15.0f);
	}
	
	void UpdateTransforms ()
	{
		// Deactivating leaves the object at its last applied pose; it does not restore the
		// default.
		if (!active)
			return;
		myTrans.localPosition = defaultPos + cont.currentPosition;
		myTrans.localRotation = defaultRot * cont.currentRotation;
	}
	
	public void TransformationsActivate ()
	{
		active = true;
	}
	
	public void TransformationsDeactivate ()
	{
		active = false;
	}
}
