/*
 * Tracks the player's experience points and three upgradeable abilities, and treats the sum of the
 * ability levels as the character level. XP is saved through SaveLoad under a single key. Ability
 * levels, upgrade timers and completion checks are handed to the upgradeables manager, which is
 * reached through the GlobalReferenceManager found in Awake. Start loads XP and ability data
 * first, then checks for finished upgrades and tries to create the timer, and only then sets the
 * HUD button, so the button sees the loaded state.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbilitiesManager : MonoBehaviour
{
	public int recruitLevel;
	public List<Upgradeable> abilities = new List<Upgradeable>();
	private GameObject upgradeTimerGO;
	private SkippableTimer upgradeTimer;
	
	private string xpKey = "XPoints";
	public int playerExperiencePoints;

	private GlobalReferenceManager r;
	
	void Awake ()
	{
		r = FindObjectOfType<GlobalReferenceManager>();

		abilities.Add(new Upgradeable("Faster Fish", "speed", 1));
		abilities.Add(new Upgradeable("Longer Aim", "length", 1));
		abilities.Add(new Upgradeable("More Energy", "energy", 1));
		upgradeTimer = null;
	}
	
	void Start ()
	{
		LoadXP();
		LoadAbilitiesData();
		CheckForUpgradeComplete();
		r.upgradeablesMG.TryCreateUpgradeTimer(abilities, upgradeTimer);
		SetHUDButtonState();
	}
	
	public void SetHUDButtonState ()
	{
		// Before loading, the three abilities start at level 1, which gives a character level of
		// 3, so the button shows only once that sum passes 3 or a level-up is available.
		r.abilitiesHudButtonGO.SetActive(
			(CharacterLevel() > 3) ||
			WantToShowUpgradeDialog());
	}
	
	public void EarnXP (int xPToAdd)
	{
		playerExperiencePoints += xPToAdd;
		// Every gain is written to storage at once, so XP survives a quit between calls.
		SaveXP();
	}
	
	public bool EnoughPointsToLevel ()
	{
		// Holding exactly the table value is enough. The table must have an entry at the next
		// level's index.
		return playerExperiencePoints >= XPLevels.xpToLevels[NextCharacterLevel()];
	}
	
	public bool WantToShowUpgradeDialog ()
	{
		if (EnoughPointsToLevel() && !AbilityUpgrading())
			return true;
		return false;
	}
	
	public int CharacterLevel ()
	{
		int leval = 0;
		foreach(Upgradeable a in abilities)
		{
			leval += a.level;
		}
		return leval;
	}
	
	public int NextCharacterLevel ()
	{
		return CharacterLevel() + 1;
	}
	
	public void StartAbilityUpgrade (int abilityIndex)
	{
		r.upgradeablesMG.StartUpgrade(abilities[abilityIndex], upgradeTimer, RequiredUpgradeTime());
	}
	
	public bool CheckForUpgradeComplete ()
	{
		return r.upgradeablesMG.CheckForUpgradeComplete(abilities);
	}
	
	public void SkipTime(Upgradeable ability, System.TimeSpan timeSpan)
	{
		r.upgradeablesMG.SkipTime(ability, timeSpan);
	}
	
	public float RequiredUpgradeTime ()
	{
		// This is indexed by the next character level, the same as the XP check. For example,
		// levels 1, 1 and 2 sum to 4, which reads entry 5 of levelUpgradeTimes.
		return XPLevels.levelUpgradeTimes[NextCharacterLevel()];
	}
	
	public bool AbilityUpgrading ()
	{
		for (int x = 0; x < abilities.Count; x++)
		{
			if (abilities[x].upgrading)
				return true;
		}
		return false;
	}
	
	private void LoadAbilitiesData ()
	{
		r.upgradeablesMG.LoadLevelAndUpgradeData(abilities);
	}
	
	private void LoadXP ()
	{
		if (SaveLoad.saveLoad.KeyExists(xpKey))
			playerExperiencePoints = SaveLoad.saveLoad.LoadInt(xpKey);
	}
	
	private void SaveXP ()
	{
		SaveLoad.saveLoad.SaveInt(xpKey, playerExperiencePoints);
	}
}
