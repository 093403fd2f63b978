/*
 * Shows the countdown for an upgrade in progress and completes it. Each frame it formats the
 * seconds left until upgradeCompleteDateTime. At zero or below it reports completion to the
 * UpgradeablesManager and destroys its own object. Tapping opens the shared speed-ups dialog for
 * this timer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SkippableTimer : MonoBehaviour {
	public UpgradeablesManager upgradeMG;
	public Upgradeable upgradeable;

	[NonSerialized] Text timeRemainingText;

	GameObject speedUpsDialogGO;
	TimerSpeedUpsDialog speedUpsDialog;

	void Awake () {
		timeRemainingText = transform.Find("ProgressMeter").Find("TimeRemainingText").GetComponent<Text>();
		speedUpsDialogGO = GameObject.Find("GlobalCanvas").transform.Find("TimerSpeedUpsDialog").gameObject;
		speedUpsDialog = speedUpsDialogGO.GetComponent<TimerSpeedUpsDialog>();
	}

	public void ShowSpeedUpsDialog () {
		speedUpsDialogGO.SetActive(true);
		speedUpsDialog.SetSelectedTimer(this);
	}

	void Update () {
		timeRemainingText.text = FormattedTime(UpgradeTimeRemaining());

		if (UpgradeTimeRemaining() <= 0) {
			TimerComplete();
		}
	}

	public void SkipTime (float secs) {
		upgradeMG.SkipTime(upgradeable, TimeSpan.FromSeconds(secs));
	}

	void TimerComplete () {
		print("TimerComplete");

		upgradeMG.UpgradeComplete(upgradeable);

		Destroy (gameObject);
	}

	public float UpgradeTimeRemaining(){
		// Negative once the completion time has passed, which is what triggers TimerComplete in
		// Update.
		return (float)(upgradeable.upgradeCompleteDateTime - DateTime.Now).TotalSeconds;
	}

	public string FormattedTime(float timeToFormat){
		
		TimeSpan t = TimeSpan.FromSeconds(timeToFormat);
		
		// For example, 90 s gives "1m 30s" and 3725 s gives "1h 2m 05s".
		if (t.Hours <= 0) {
			return string.Format("{0:D1}m {1:D2}s", t.Minutes, t.Seconds);
		} else {
			return string.Format("{0:D1}h {1:D1}m {2:D2}s", t.Hours, t.Minutes, t.Seconds);
		}
		
		
	}
}
