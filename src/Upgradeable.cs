/*
 * Plain data for one upgradeable item: its progress state, its upgrade completion time and
 * references to UI widgets that dialogs assign at runtime, as SuperBubblesDialog does for icon,
 * texts and button. The constructors set only the name, an optional power name and the level;
 * every other field keeps its default.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Upgradeable
{
	public bool upgrading;
	public bool infoShown;

	public int level;
	/// <summary>
	/// While level is below this, one more upgrade is available; SuperBubblesDialog uses it to show
	/// the upgrade button and the next power.
	/// </summary>
	public int unlockedLevel;

	public string upgradeableName;
	public string powerName;
	public string description;

	public DateTime upgradeCompleteDateTime;

    public Image IconImage;
    public Sprite spriteToLoad;

    public Button UpgradeButton;
    public Text NameText;
    public Text LevelText;
    public Text progressMeterTimeText;
    public Text UpgradingText;
    public Text PowerText;
    public Text ValueText;
    public Text LevelAfterText;
    public Text ValueAfterText;
    public Text PropertyLabelText;
    public Text NewPropertyLabelText;
    public Transform ProgressMeterArea;
    public Transform ProgressMeter;
    public Transform ProgressBar;

    public Upgradeable() {}

    public Upgradeable(string newName, int newLevel)
	{
		upgradeableName = newName;
		level = newLevel;
	}

	public Upgradeable(string newName, string newPowerName, int newLevel)
	{
		upgradeableName = newName;
		powerName = newPowerName;
		level = newLevel;
	}
}
