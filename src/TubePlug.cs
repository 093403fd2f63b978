/*
 * Sets itself white, and when popped plugs the first unplugged PollutionTube found, at most one
 * per pop.
 */
using UnityEngine;

public class TubePlug : MonoBehaviour {

	Colorable colorable;

	void Awake () {
		colorable = GetComponent<Colorable>();
		colorable.color = Colors.White;
	}

	public void Popped() {
		PollutionTube[] tubes = GameObject.FindObjectsOfType<PollutionTube>();
		foreach(PollutionTube tube in tubes) {
			if(!tube.Plugged()) {
				tube.PlugTube();
				return;
			}
		}
	}	
}
