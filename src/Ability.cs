/*
 * Stores one ability's name, level, upgrade flag and completion time, plus the UI elements that
 * show it; the constructor sets only the name and level.
 */
using System;
using UnityEngine;

public class Ability {
  public UnityEngine.UI.Text LevelText;
  public UnityEngine.UI.Text ValueText;
  public UnityEngine.UI.Text LevelAfterText;
  public UnityEngine.UI.Text ValueAfterText;
  public UnityEngine.UI.Text UpgradingText;
  public UnityEngine.UI.Button UpgradeButton;


  public string name;
  public bool upgrading;
  public int level;
  public DateTime upgradeCompleteDateTime;

  public Ability(string newName, int newLevel) {
    name = newName;
    level = newLevel;
  }

}
