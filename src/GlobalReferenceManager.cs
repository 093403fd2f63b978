/*
 * Holds no logic, only public fields for scene wiring to fill. Fish and FishManager look this
 * component up and, without one, fall back to level 1 energy and a launch cap of 100.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This holds inspector-set references to the global managers, dialogs and panels, reached
/// through r. on the object tagged GlobalManagers.
/// </summary>
public class GlobalReferenceManager : MonoBehaviour {

	/// <summary>
	/// FishManager reads levelStarted, so a launched fish that quits brings a new load only during
	/// a level, and calls CheckForLevelComplete after bubbles pop.
	/// </summary>
	public LevelManager levelMG;
	/// <summary>
	/// Ability indices matter: Fish reads abilities[2].level for its start energy, and FishManager
	/// uses abilities[0].level to index maxLaunchForceValues.
	/// </summary>
	public AbilitiesManager abilitiesMG;
	public SuperBubblesManager superBubblesMG;
	public UpgradeablesManager upgradeablesMG;
	public LivesManager livesMG;
	public GameSceneManager gameSceneMG;
	public MusicManager musicMG;
	public DialogManager dialogMG;
	public NotificationManager notificationMG;
	public Hud hud;

	public StartLevelDialog startLevelDLG;
	public SuperBubbleUnlockedDialog superBubblesUnlockedDLG;
	public AbilitiesDialog abilitiesDLG;
	public SuperBubblesDialog superBubblesDLG;

	public Animation energyIconAnim;
	public Text tutorialText;
	public GameObject tutorialPanelGO;

	public GameObject abilitiesDialogGO;
	public GameObject superBubblesDialogGO;
	public GameObject abilitiesHudButtonGO;
	public GameObject superBubHudButtonGO;
	public GameObject quitLevelButtonGO;
	public GameObject dialogButtonsGO;
	public GameObject livesDialogGO;
	public GameObject moreLevelsDialogGO;
	public GameObject loadingPanelGO;
	public GameObject winDialogGO;
	public GameObject loseDialogGO;
	public GameObject notificationPanelGO;
	public GameObject skipBFLevelsDialogGO;
	public GameObject debugCompleteLevelButtonGO;
}
