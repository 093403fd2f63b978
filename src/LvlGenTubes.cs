/*
 * Draws one tube per tube position, numbering them from 1 and passing on the period and launch
 * vector. A downward launch vector flips the tube vertically and is stored with y made positive,
 * and tubes right of center are mirrored horizontally. Launch (1, -2) at x 3 becomes (1, 2) with
 * scale (-1, -1, 1).
 */
using UnityEngine;

public class LvlGenTubes : MonoBehaviour
{
	private GenerateLevel gL;
	private Vector3 flipX = new Vector3(-1,1,1);
	private Vector3 flipY = new Vector3(1,-1,1);


	private void Awake() 
	{
		gL = GetComponent<GenerateLevel>();
	}

	public void AddTubes()
	{
		if (gL.tubePositions == null) {
			return;
		}
		for (int i=0; i<gL.tubePositions.Length; i++) {
			Vector3 scale = Vector3.one;
			GameObject tubeGO = gL.DrawItem ("Tube", Layout.GridPositionToVector2 (gL.tubePositions [i]), gL.tubesTrans);
			PollutionTube tube = tubeGO.GetComponent<PollutionTube>();
			tube.period = gL.tubesPeriod;
			tube.startingNum = i+1;
			if (gL.tubeLaunchVectors.Length > i) {
				Vector2 launchVec = gL.tubeLaunchVectors[i];
				if (launchVec.y < 0) {
					scale = flipY;
					launchVec = Vector2.Scale(launchVec, flipY);
				}
				tube.launchVector = launchVec;
			}
			if (tubeGO.transform.position.x > 0) {
				scale = Vector3.Scale(scale, flipX);
			}
			tubeGO.transform.localScale = scale;
		}
	}
}
