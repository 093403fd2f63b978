/*
 * Tracks four upgradeable super bubbles: Puffer, DoubleFish, Hammerhead and Rainbow. Each one's
 * list index, 0 to 3, also selects its row in the XPLevels tables, its unlock entries and its
 * prefab. Awake builds the list and finds r. Start then loads saved levels, asks the upgradeables
 * manager to set up an upgrade timer, and updates the HUD button. Upgrades, time skips and
 * completion checks are forwarded to that shared manager. CreateSuperBubble spawns an owned type
 * into a level, with a slowed, zoomed introduction the first time.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class SuperBubblesManager : MonoBehaviour
{
    private GameObject upgradeTimerGO;
    private SkippableTimer upgradeTimer;

    [NonSerialized]
    public GlobalReferenceManager r;
    public LevelReferencesManager lr;
    public List<Upgradeable> superBubs = new List<Upgradeable>();
    public GameObject unlockPufferLevel1GO;

    private void Awake()
    {
        r = FindObjectOfType<GlobalReferenceManager>();
        superBubs.Add(new Upgradeable("Puffer", 0));
        // Only the Puffer gets an icon and description here. SpecialLevelCompleted reads these
        // fields for whichever index its dialog shows.
        superBubs[0].spriteToLoad = Resources.Load<Sprite>("UI/iconSuperBubPuffer");
        superBubs[0].description = "This loyal companion pops bubbles all around when matched.";
        superBubs.Add(new Upgradeable("DoubleFish", 0));
        superBubs.Add(new Upgradeable("Hammerhead", 0));
        superBubs.Add(new Upgradeable("Rainbow", 0));
        upgradeTimer = null;
    }

    private void Start()
    {
        LoadSuperBubblesData();
        r.upgradeablesMG.TryCreateUpgradeTimer(superBubs, upgradeTimer);
        SetHUDButtonState();
    }

    public void LevelsSceneEnabled(GameObject actualLevelsSceneGO)
    {
        // lr is refreshed when the levels scene is enabled, and ShowInfo and DoneShowingInfo use
        // its camera.
        lr = FindObjectOfType<LevelReferencesManager>();
    }

    public void SetHUDButtonState()
    {
        // The button shows once the Puffer has any level or any bubble has an unlocked level
        // waiting to be upgraded.
        r.superBubHudButtonGO.SetActive(superBubs[0].level > 0 || WantToShowUpgradeDialog());
    }

    public void UnlockSuperBubbleUpgrade(int superIndex, int levelIndex)
    {
        r.upgradeablesMG.UnlockUpgrade(superBubs[superIndex], levelIndex);
    }

    public void SpecialLevelCompleted(OffPathLevel offPathLevel)
    {
        int unlocksIndex = offPathLevel.superBubUnlockIndex;
        int superBubLevel = SuperBubbleUnlocks.unlocks[unlocksIndex].superBubbleLevel;

        // Unlock entries whose super bubble level is above 2 show no dialog.
        if(superBubLevel > 2)
        {
            return;
        }

        int index = SuperBubbleUnlocks.unlocks[unlocksIndex].superBubbleIndex;
        r.superBubblesUnlockedDLG.ShowDialog(superBubs[index].upgradeableName, superBubs[index].description, superBubs[index].spriteToLoad);
    }

    public void StartSuperBubbleUpgrade(int sBIndex)
    {
        r.upgradeablesMG.StartUpgrade(superBubs[sBIndex], upgradeTimer, RequiredUpgradeTime(sBIndex));
    }

    public bool CheckForUpgradeComplete()
    {
        return r.upgradeablesMG.CheckForUpgradeComplete(superBubs);
    }

    public void SkipTime(Upgradeable sBub, TimeSpan timeSpan)
    {
        r.upgradeablesMG.SkipTime(sBub, timeSpan);
    }

    public float RequiredUpgradeTime(int sBIndex)
    {
        // Reads the time for the next level: a bubble at level 2 looks up entry 3 of its row.
        return XPLevels.superBubLevelUpgradeTime[sBIndex][superBubs[sBIndex].level + 1];
    }

    public bool WantToShowUpgradeDialog()
    {
        for(int i=0; i<superBubs.Count; i++)
        {
            // An upgrade is pending when the unlocked level exceeds the current level and no
            // upgrade is running.
            if(superBubs[i].unlockedLevel > superBubs[i].level && !superBubs[i].upgrading)
            {
                return true;
            }
        }
        return false;
    }

    public void CreateSuperBubble(int type, Transform parent, Vector3 pos, ColorType color)
    {
        // Level 0 means this type is not owned, so nothing is spawned.
        if(superBubs[type].level == 0)
        {
            return;
        }

        if(!superBubs[type].infoShown)
        {
            ShowInfo(type, pos);
        }

        string prefabName = string.Empty;

        if(type == 0)
        {
            prefabName = "SuperBubble4";
        }
        if(type == 1)
        {
            prefabName = "SuperBubble5";
        }
        if(type == 2)
        {
            prefabName = "SuperBubble6";
        }
        if(type == 3)
        {
            prefabName = "SuperBubble7";
        }

        GameObject alteredBubble = Instantiate(Resources.Load("Level/" + prefabName)) as GameObject;
        alteredBubble.transform.SetParent(parent, false);
        alteredBubble.transform.position = pos;
        alteredBubble.GetComponent<Colorable>().SetNewPufferColor(color);
        alteredBubble.GetComponent<Matchable>().InstantiatedByFish(null);
        alteredBubble.layer = 9;

        if(type == 0)
        {
            PufferFish puffer = alteredBubble.GetComponent<PufferFish>();
            // The pop radius is a tenth of the power table value for the current level, so a value
            // of 15 gives 1.5.
            puffer.popRadius = XPLevels.superBubLevelUpgradePower[type][superBubs[type].level] * 0.1f;
        }
        else if(type == 1)
        {
            print("Need to configure type 1 super bub.");
        }
    }

    private void ShowInfo(int type, Vector3 pos)
    {
        if(type == 0)
        {
            r.dialogMG.ShowTutorialPanel("Puffer pops bubbles all around.", new Vector2(0, 225));
        }

        // Slows time to 0.75 for the introduction. Invoke uses scaled time, so the 3 second delay
        // lasts about 4 real seconds.
        Time.timeScale = 0.75f;
        lr.levelCamera.ZoomInOn(new Vector3(pos.x, pos.y, -6f));
        // Setting the flag makes later spawns of this type skip the introduction.
        superBubs[type].infoShown = true;
        r.upgradeablesMG.SaveUpgradeableInfoStatus(superBubs[type]);
        Invoke("DoneShowingInfo", 3f);
    }

    private void DoneShowingInfo()
    {
        Time.timeScale = 1.0f;
        lr.levelCamera.ZoomOut();
        r.dialogMG.HideTutorialPanel();
    }

    private void LoadSuperBubblesData()
    {
        r.upgradeablesMG.LoadLevelAndUpgradeData(superBubs);
    }
}
