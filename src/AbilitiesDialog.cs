/*
 * Connects the ability upgrade dialog's UI to the ability manager and keeps it current. Awake
 * finds each ability's labels, value texts, upgrade button and "upgrading" text, and stores them
 * on that ability's own object. RefreshDialogState reads them back from there, so Awake has to run
 * first. The refresh runs whenever the dialog is enabled and again after an upgrade starts. It
 * draws the experience totals, each ability's current value, and the next-level preview. It shows
 * upgrade buttons only when no upgrade is running and there are enough points to level.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilitiesDialog : MonoBehaviour {
  AbilitiesManager abilityMG;

  Text playerExperiencePointsNumber;
  Text experiencePointsNeededNumber;
  Transform abilitiesPanel;

  TutorialDialog tutDialog;

  public Color greenToGo;
  public Color redNoGo;

  int xPAfter;

  void Awake() {
    abilityMG = FindObjectOfType<AbilitiesManager>();
    abilitiesPanel = transform.Find("AbilitiesPanel");
    playerExperiencePointsNumber = GameObject.Find("PlayerExperiencePointsText").GetComponent<Text>();
    experiencePointsNeededNumber = GameObject.Find("ExperiencePointsNeededText").GetComponent<Text>();

    // Panel child i+1 holds ability i, because child 0 is skipped, so the panel needs at least
    // Count+1 children in ability order. For example, ability 2 reads child 3.
    for (int i = 0; i < abilityMG.abilities.Count; i++) {
      Transform abilityT = abilitiesPanel.GetChild(i + 1);
      Transform columnsT = abilityT.Find("Columns");
      print(columnsT);

      Transform PropertyColumn = columnsT.Find("PropertyColumn");
      Transform ValueColumn = columnsT.Find("ValueColumn");

      // The UI references live on the ability objects, so RefreshDialogState and the manager reach
      // them through abilityMG.abilities.
      abilityMG.abilities[i].LevelText = abilityT.Find("AbilityLabel").GetComponent<Text>();

      abilityMG.abilities[i].PropertyLabelText = PropertyColumn.Find("currentLabel").GetComponent<Text>();
      abilityMG.abilities[i].PropertyLabelText.text = abilityMG.abilities[i].powerName;

      abilityMG.abilities[i].NewPropertyLabelText = PropertyColumn.Find("newLabel").GetComponent<Text>();
      abilityMG.abilities[i].NewPropertyLabelText.text = "new " + abilityMG.abilities[i].powerName;

      abilityMG.abilities[i].ValueText = ValueColumn.Find("AbilityValueText").GetComponent<Text>();
      abilityMG.abilities[i].ValueAfterText = ValueColumn.Find("AbilityValueAfterText").GetComponent<Text>();

      abilityMG.abilities[i].UpgradeButton = columnsT.Find("UpgradeButton").GetComponent<Button>();
      abilityMG.abilities[i].UpgradingText = columnsT.Find("UpgradingText").GetComponent<Text>();
    }

    tutDialog = GetComponent<TutorialDialog>();
  }


  void OnEnable() {
    RefreshDialogState();

    // The tutorial message goes to other components on this GameObject, and only in the first
    // three character levels while idle with enough points.
    if (abilityMG.CharacterLevel() <= 3 && !abilityMG.AbilityUpgrading() && abilityMG.EnoughPointsToLevel()) {
      SendMessage("ShowAbilitiesTutorial");
    }
  }

  void RefreshDialogState() {
    playerExperiencePointsNumber.text = abilityMG.playerExperiencePoints.ToString();
    // Experience still missing for the next character level, clamped at zero. For example, a
    // threshold of 500 with 620 points gives -120, which is shown as 0.
    int xPNeeded = XPLevels.xpToLevels[abilityMG.NextCharacterLevel()] - abilityMG.playerExperiencePoints;
    xPNeeded = Mathf.Max(xPNeeded, 0);
    experiencePointsNeededNumber.text = xPNeeded.ToString();
    experiencePointsNeededNumber.color = abilityMG.EnoughPointsToLevel() ? greenToGo : redNoGo;

    foreach (Upgradeable ab in abilityMG.abilities) {
      ab.LevelText.text = ab.upgradeableName + " " + ab.level.ToString();
    }

    // Fixed indices: the list must have at least three abilities, in the order launch force,
    // prediction length, fish energy.
    abilityMG.abilities[0].ValueText.text = XPLevels.MaxLaunchForceDisplayValue(abilityMG.abilities[0].level).ToString();
    abilityMG.abilities[1].ValueText.text = XPLevels.PredictionLengthValue(abilityMG.abilities[1].level).ToString();
    abilityMG.abilities[2].ValueText.text = XPLevels.MaxFishEnergy(abilityMG.abilities[2].level).ToString();

    if (abilityMG.EnoughPointsToLevel()) {
      foreach (Upgradeable ab in abilityMG.abilities) {
        ab.NewPropertyLabelText.gameObject.SetActive(true);
      }

      // Each preview shows the value one level above the current one.
      int launchForceLevelAfter = abilityMG.abilities[0].level + 1;
      int predictionLengthLevelAfter = abilityMG.abilities[1].level + 1;
      int fishEnergyLevelAfter = abilityMG.abilities[2].level + 1;

      abilityMG.abilities[0].ValueAfterText.text = XPLevels.MaxLaunchForceDisplayValue(launchForceLevelAfter).ToString();
      abilityMG.abilities[1].ValueAfterText.text = XPLevels.PredictionLengthValue(predictionLengthLevelAfter).ToString();
      abilityMG.abilities[2].ValueAfterText.text = XPLevels.MaxFishEnergy(fishEnergyLevelAfter).ToString();
    }

    // A second pass hides previews again, either for all rows when points are short, or for every
    // row except the upgrading one while an upgrade runs. Buttons on all rows follow one shared
    // condition.
    for (int i = 0; i < abilityMG.abilities.Count; i++) {
      if ((abilityMG.AbilityUpgrading() && !abilityMG.abilities[i].upgrading) ||
        !abilityMG.EnoughPointsToLevel()) {

        abilityMG.abilities[i].NewPropertyLabelText.gameObject.SetActive(false);
        abilityMG.abilities[i].ValueAfterText.text = string.Empty;
      }
      abilityMG.abilities[i].UpgradeButton.gameObject.SetActive(!abilityMG.AbilityUpgrading() && abilityMG.EnoughPointsToLevel());
      abilityMG.abilities[i].UpgradingText.gameObject.SetActive(abilityMG.abilities[i].upgrading);
    }
  }

  /// <summary>
  /// The points check is repeated here, and the refresh afterwards hides the buttons and shows the
  /// upgrading text.
  /// </summary>
  public void LevelUpButtonTapped(int abilityIndex) {
    if (!abilityMG.EnoughPointsToLevel()) return;

    abilityMG.StartAbilityUpgrade(abilityIndex);
    tutDialog.AbilityUpgradeStarted();
    RefreshDialogState();
  }
}
