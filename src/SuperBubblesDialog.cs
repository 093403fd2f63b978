/*
 * Binds each super bubble entry in SuperBubblesManager to its row of widgets under
 * SuperBubblesPanel, then redraws every row from the entry's level, unlocked level and upgrading
 * flag. Awake must fill those widget fields before OnEnable or UpdateDialogElements reads them.
 * Starting an upgrade goes to the manager first, then to the TutorialDialog on this object, then
 * redraws. On enable, the rows are redrawn and the super bubble tutorial is requested if the first
 * entry is unlocked but still at level 0 and not upgrading.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuperBubblesDialog : MonoBehaviour
{
	SuperBubblesManager superBMG;
	TutorialDialog tutDialog;

	Color lockedIconColor = new Color(0f, 0f, 0f, 0.5f);

    void Awake()
	{
		superBMG = FindObjectOfType<SuperBubblesManager>();
		tutDialog = GetComponent<TutorialDialog>();

		// Row i of the panel is taken by child position, so the panel's child order must match the
		// order of superBubs.
		for (int i = 0; i < superBMG.superBubs.Count; i++)
		{
			SetSuperBubRefs(i);
		}
	}

	public void StartUpgradingSuperBubble(int superBubbleIndex)
	{
		superBMG.StartSuperBubbleUpgrade(superBubbleIndex);
		tutDialog.AbilityUpgradeStarted();
		UpdateDialogElements();
	}

    void OnEnable()
	{
		UpdateDialogElements();

		// Only the first entry decides the tutorial: for example unlockedLevel 1, level 0 and not
		// upgrading shows it.
		if (superBMG.superBubs[0].unlockedLevel >= 1 && 
		    superBMG.superBubs[0].level < 1 && 
		    !superBMG.superBubs[0].upgrading)
		{
			// SendMessage calls ShowSuperBubblesTutorial on every component of this GameObject
			// that has it, which includes TutorialDialog.
			SendMessage("ShowSuperBubblesTutorial");
		}
	}

	void SetSuperBubRefs(int index)
	{
		// GameObject.Find only finds active objects, so the panel must be active when Awake runs.
		Transform superBubPanelTrans = GameObject.Find("SuperBubblesPanel").transform.GetChild(index);

		superBMG.superBubs[index].IconImage = superBubPanelTrans.Find("SuperBubbleImage").GetComponent<Image>();
		superBMG.superBubs[index].NameText = superBubPanelTrans.Find("NameText").GetComponent<Text>();
		superBMG.superBubs[index].LevelText = superBubPanelTrans.Find("SuperBubbleLevelText").GetComponent<Text>();
		superBMG.superBubs[index].PowerText = superBubPanelTrans.Find("PowerText").GetComponent<Text>();
		superBMG.superBubs[index].UpgradingText = superBubPanelTrans.Find("UpgradingText").GetComponent<Text>();
		superBMG.superBubs[index].UpgradeButton = superBubPanelTrans.Find("UpgradeButton").GetComponent<Button>();
	}

	public void UpdateDialogElements()
	{
		for (int i = 0; i < superBMG.superBubs.Count; i++)
		{
			// A row counts as unlocked while a higher level is still available: level 1 with
			// unlockedLevel 2 gives true, which shows the upgrade button and a next-level power.
			bool unlocked = superBMG.superBubs[i].level < superBMG.superBubs[i].unlockedLevel;
			bool upgrading = superBMG.superBubs[i].upgrading;
			int level = superBMG.superBubs[i].level;

			superBMG.superBubs[i].LevelText.text = 
			    (superBMG.superBubs[i].level).ToString();

			superBMG.superBubs[i].NameText.gameObject.SetActive(unlocked || level > 0);
			superBMG.superBubs[i].IconImage.color = level > 0 ? Color.white : lockedIconColor;
			superBMG.superBubs[i].LevelText.gameObject.SetActive(unlocked || level > 0);
			superBMG.superBubs[i].UpgradeButton.gameObject.SetActive(unlocked && !upgrading);
			superBMG.superBubs[i].UpgradingText.gameObject.SetActive(upgrading);

			// The power table is indexed by entry then level, so it needs a level-0 value even
			// though the text is hidden at level 0.
			string powerText = 
				XPLevels.superBubPowerName[i] + 
				" " + 
				XPLevels.superBubLevelUpgradePower[i][level];
			// Appends the next level's power, e.g. "Power 3 > 5", which needs a table entry at
			// level + 1.
			if (unlocked)
			{
				powerText += " > " + 
				                 XPLevels.superBubLevelUpgradePower[i][level + 1];
			}
			superBMG.superBubs[i].PowerText.text = powerText;
			superBMG.superBubs[i].PowerText.gameObject.SetActive(level > 0);
		}
	}
}
