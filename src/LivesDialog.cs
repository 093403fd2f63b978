/*
 * Every frame, rewrites the lives count and the countdown to the next life from LivesManager's
 * current values.
 */
using UnityEngine;
using UnityEngine.UI;

public class LivesDialog : MonoBehaviour {

	LivesManager livesMG;
	Text livesLeftText;
	Text inTimeText;


	void Awake () {
		livesMG = GameObject.Find("Managers").GetComponent<LivesManager>();
		livesLeftText = transform.Find("Panel").Find("LivesLeftText").GetComponent<Text>();
		inTimeText = transform.Find("Panel").Find("InTimeText").GetComponent<Text>();
	}

	void Update () {

		livesLeftText.text = livesMG.livesLeft.ToString() + " Lives Left" ;

		inTimeText.text = "More energy in " + livesMG.TimeToNextLife();
	}

}
