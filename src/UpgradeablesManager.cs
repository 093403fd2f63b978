/*
 * Tracks timed upgrades on Upgradeable objects and persists their state: unlocking raises the
 * highest level allowed, StartUpgrade stamps a completion time on the local clock and spawns an
 * on-screen timer, and a caller polls CheckForUpgradeComplete to apply finished upgrades. Save and
 * load use keys built from each upgradeable's name plus a fixed suffix, so two upgradeables with
 * the same name share saved values. Notifications go through the GlobalReferenceManager found in
 * Awake, so that object must exist in the scene before any unlock or completion runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using LeanplumSDK;
using System.Collections.Generic;
using System;

public class UpgradeablesManager : MonoBehaviour {
	GlobalReferenceManager r;

	void Awake () {
		r = FindObjectOfType<GlobalReferenceManager>();
	}

	#region Unlocking
	/// <summary>
	/// Mathf.Max means unlockedLevel only ever rises, so unlocking a lower level than one already
	/// unlocked changes nothing, though the notification check below still runs.
	/// </summary>
	public void UnlockUpgrade (Upgradeable upgradeable, int levelIndex) {
		upgradeable.unlockedLevel = Mathf.Max(levelIndex,upgradeable.unlockedLevel);

		// Notifies only when the player can act on it right now: no upgrade is running and the
		// current level is below the unlocked one.
		if (!upgradeable.upgrading && upgradeable.level<upgradeable.unlockedLevel) {
			r.notificationMG.ShowNewNotification(upgradeable.upgradeableName+" Upgrade unlocked.");
		}
	}
	#endregion

	#region Upgrading
	public void StartUpgrade (
		Upgradeable upgradeable, 
		SkippableTimer timer, 
		float requiredUpgradeTime
		) 
	{
		upgradeable.upgrading = true;
		// The completion time is absolute, so it survives quitting the game once saved, and the
		// upgrade is finished by a later CheckForUpgradeComplete, not by this call.
		upgradeable.upgradeCompleteDateTime = DateTime.Now + TimeSpan.FromSeconds(requiredUpgradeTime);
		CreateUpgradeTimer(upgradeable,timer);
		SaveUpgradeStatus(upgradeable);
	}

	/// <summary>
	/// Needs a prefab at Resources path UI/SkippableTimer with a child named UpgradingText, and a
	/// scene object named TimersBin to hold it.
	/// </summary>
	public void CreateUpgradeTimer (Upgradeable upgradeable, SkippableTimer timer) {
		GameObject newTimerGO = Instantiate(Resources.Load("UI/SkippableTimer")) as GameObject;
		
		newTimerGO.transform.SetParent(GameObject.Find("TimersBin").transform);
		
		// SetParent keeps the world transform by default, so the scale is reset to one relative to
		// the new parent.
		newTimerGO.transform.localScale = Vector3.one;
		
		timer = newTimerGO.GetComponent<SkippableTimer>();
		timer.upgradeMG = this;
		timer.upgradeable = upgradeable;
		
		Text timerText = newTimerGO.transform.Find("UpgradingText").GetComponent<Text>();
		
		// Shows the level being upgraded to: at level 2 the label reads "lv. 3".
		timerText.text = upgradeable.upgradeableName + " lv. " + (upgradeable.level + 1).ToString();
	}
	
	/// <summary>
	/// Completes at most one upgradeable per call, the first in list order whose time has passed,
	/// so callers see true once per finished upgrade.
	/// </summary>
	public bool CheckForUpgradeComplete (List<Upgradeable> upgradeables) {
		for (int c=0;c<upgradeables.Count;c++) {
			if (upgradeables[c].upgrading && upgradeables[c].upgradeCompleteDateTime <= DateTime.Now) {
				UpgradeComplete(upgradeables[c]);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// The level is saved before the status so that a saved upgrading value of false always comes
	/// with the raised level.
	/// </summary>
	public void UpgradeComplete (Upgradeable upgradeable) {
		upgradeable.level += 1;
		upgradeable.upgrading = false;
		r.notificationMG.ShowNewNotification(upgradeable.upgradeableName+" Upgrade Complete!");
		SaveUpgradeableLevel(upgradeable);
		SaveUpgradeStatus(upgradeable);
        Leanplum.Track("UpgradeComplete"+upgradeable.upgradeableName,upgradeable.level);
		Analytics.CustomEvent("UpgradeComplete"+upgradeable.upgradeableName,new Dictionary<string,object>{{"level",upgradeable.level}});
	}

	/// <summary>
	/// Moves the completion time earlier without completing; a timer skipped past now finishes on
	/// the next CheckForUpgradeComplete.
	/// </summary>
	public void SkipTime (Upgradeable upgradeable, TimeSpan timeSpan) {
		upgradeable.upgradeCompleteDateTime = upgradeable.upgradeCompleteDateTime-timeSpan;
		SaveUpgradeStatus(upgradeable);
	}
	#endregion

	#region Show Upgrade Checks
	public void TryCreateUpgradeTimer (List<Upgradeable> upgradeables, SkippableTimer timer) {
		// The Unity object test treats a destroyed timer as false, so a new timer is made only
		// when none exists.
		if (timer) {
			return;
		}
		else {
			for (int u=0;u<upgradeables.Count;u++) {
				if (upgradeables[u].upgrading) {
					// Creates one timer for every upgradeable currently upgrading.
					CreateUpgradeTimer(upgradeables[u],timer);
				}
			}
		}
	}
	
	public bool WantToShowUpgradeDialog (List<Upgradeable> upgradeables) {
		for (int u=0;u<upgradeables.Count;u++) {
			if((upgradeables[u].unlockedLevel > upgradeables[u].level) && !upgradeables[u].upgrading) {
				return true;
			}
		}
		return false;
	}
	#endregion

	#region Save Load
	public void LoadLevelAndUpgradeData (List<Upgradeable> upgradeables) {
		foreach (Upgradeable upgradeable in upgradeables) {
			string saveNameCompleted = upgradeable.upgradeableName+"Completed";
			string saveNameUpgrading = upgradeable.upgradeableName+"Upgrading";
			string saveNameCompleteTime = upgradeable.upgradeableName+"UpgradeCompleteDateTime";
			string saveNameInfoStatus = upgradeable.upgradeableName+"InfoStatus";
			
			// Each field is loaded only if its key exists, so a missing key leaves the value
			// already set on the upgradeable.
			if (SaveLoad.saveLoad.KeyExists(saveNameCompleted)) {
				upgradeable.level = SaveLoad.saveLoad.LoadInt(saveNameCompleted);
			}
			
			if (SaveLoad.saveLoad.KeyExists(saveNameUpgrading)) {
				upgradeable.upgrading = SaveLoad.saveLoad.LoadBool(saveNameUpgrading);
			}
			
			if (SaveLoad.saveLoad.KeyExists(saveNameCompleteTime)) {
				upgradeable.upgradeCompleteDateTime = SaveLoad.saveLoad.LoadDateTime(saveNameCompleteTime);
			}

			if (SaveLoad.saveLoad.KeyExists(saveNameInfoStatus)) {
				upgradeable.infoShown = SaveLoad.saveLoad.LoadBool(saveNameInfoStatus);
			}
		}
	}
	
	public void SaveUpgradeableLevel (Upgradeable upgradeable) {
		SaveLoad.saveLoad.SaveInt(upgradeable.upgradeableName+"Completed",upgradeable.level);
	}
	
	public void SaveUpgradeStatus (Upgradeable upgradeable) {
		SaveLoad.saveLoad.SaveBool(upgradeable.upgradeableName+"Upgrading",upgradeable.upgrading);
		SaveLoad.saveLoad.SaveDateTime(upgradeable.upgradeableName+"UpgradeCompleteDateTime",upgradeable.upgradeCompleteDateTime);
	}

	public void SaveUpgradeableInfoStatus (Upgradeable upgradeable) {
		SaveLoad.saveLoad.SaveBool(upgradeable.upgradeableName+"InfoStatus",upgradeable.infoShown);
	}
	#endregion
}
