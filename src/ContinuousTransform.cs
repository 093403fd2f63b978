/*
 * Computes, every frame, a shared rotation and position offset that other objects read. The
 * rotation is a steady spin accumulated by deltaTime, and the position and rotation offsets
 * sine-oscillate between minus and plus the configured offset.
 */
using UnityEngine;

public class ContinuousTransform : MonoBehaviour
{
	public Vector3 continuousRotation;
	public Vector3 rotationOscOffset;
	public Vector3 posOscOffset;
	public float rotOscPeriod = 1;
	public float posOscPeriod = 1;
	
	[System.NonSerialized]
	public Quaternion currentRotation = Quaternion.identity;
	[System.NonSerialized]
	public Vector3 currentPosition;
	
	private float posLerp;
	private float rotLerp;
	
	void Update ()
	{
		UpdateTransformations();
	}
	
	void UpdateTransformations ()
	{
		if (continuousRotation != Vector3.zero)
		{
			currentRotation *= Quaternion.Euler(continuousRotation*Time.deltaTime);
		}
		
		if (posOscOffset != Vector3.zero)
		{
			// sin(PI·t/period) completes one full swing in 2·period seconds, so a period of 1
			// takes 2 s to go from -offset to +offset and back. The next line remaps -1..1 to
			// 0..1.
			posLerp = Mathf.Sin( Mathf.PI * Time.time * (1/posOscPeriod));
			posLerp = (posLerp + 1) * 0.5f;
			currentPosition = Vector3.Lerp(-posOscOffset, posOscOffset, posLerp);
		}
		
		if (rotationOscOffset != Vector3.zero)
		{
			rotLerp = Mathf.Sin( Mathf.PI * Time.time * (1/rotOscPeriod));
			rotLerp = (rotLerp + 1) * 0.5f;
			// When both spin and rotation oscillation are set, this assignment overwrites the spin
			// accumulated above.
			currentRotation = Quaternion.Slerp(Quaternion.Euler(-rotationOscOffset), Quaternion.Euler(rotationOscOffset), rotLerp);
		}
	}
}
