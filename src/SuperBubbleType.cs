/*
 * Plain data for one super bubble: its name, level, unlock and upgrade state with completion time,
 * and the UI elements that display it. The two-argument constructor sets only the name and level.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SuperBubbleType {
	
    public String name;
    public String powerName;

	public bool upgrading;

    public int level;
    public int unlockedLevel;

    public DateTime upgradeCompleteDateTime;

    public Text NameText;
	public Text LevelText;
	public Text progressMeterTimeText;
	public Text UpgradingText;
    public Text PowerText;
    public Image IconImage;

    public Transform ProgressMeterArea;
    public Transform ProgressMeter;
    public Transform ProgressBar;

    public Button UpgradeButton;

	public SuperBubbleType(){}

	public SuperBubbleType(String newName, int newLevel) {
		name = newName;
		level = newLevel;
	}
}
