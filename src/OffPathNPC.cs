/*
 * A map character that offers a dialogue. Its completion is saved under a key built from the
 * dialogue name. While unlocked and not completed, it shows a "Talk" label that opens the
 * dialogue. Once completed, it hides its first child and its click collider. Start loads the saved
 * state, and the "WelcomeDC" character unlocks and opens itself if it is not yet done.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LeanplumSDK;


public class OffPathNPC : MonoBehaviour {
  public MapPathManager onPathMG;

  public MapPathPoint mapPath;
  MapDialogueManager dialogueMG;

  [Tooltip("WARNING: Changing the name will break the save data.")]
  public string dialogToShow;
  [System.NonSerialized] public string completedKey;

  void Awake() {
    SetReferences();
  }

  void SetReferences() {
    // The path manager is found by GameObject name here, not by tag.
    if (!onPathMG) onPathMG = GameObject.Find("MapManagers").GetComponent<MapPathManager>();
    if (!mapPath) {
      mapPath = GetComponent<MapPathPoint>();
    }
    // Built on every call, also when mapPath was set in the inspector; dialogToShow has to be set
    // before Awake.
    completedKey = "OffPathNPCComplete" + dialogToShow;
    if (!dialogueMG) {
      dialogueMG = FindObjectOfType<MapDialogueManager>();
    }
  }

  void Start () {
    LoadState();
    TryUpdateStateRep();
    if (!mapPath.completed && dialogToShow == "WelcomeDC") {
      mapPath.Unlock();
      ShowDialog();
    }
  }

  void OnMouseDown() {
    if (!EventSystem.current.IsPointerOverGameObject()){
      ShowDialog();
    }
  }

  public void TryUpdateStateRep () {
    SetReferences();

  	// The label is destroyed on every refresh and rebuilt only while unlocked and not completed,
  	// so at most one Talk label with one listener exists.
  	if (mapPath.labelGO) Destroy(mapPath.labelGO);

    if (mapPath.unlocked && !mapPath.completed) {
      GenerateTalkText();
    }

    // Image
    if (mapPath.completed) {
      transform.GetChild(0).gameObject.SetActive(false);
      mapPath.capCollider.enabled = false;
    }
  }

  void GenerateTalkText() {

    mapPath.labelGO = Instantiate(Resources.Load("Map/MapPathText") as GameObject);
    mapPath.SetLabelTransform();
    mapPath.labelGO.GetComponent<Text>().text = "Talk";
    Button button = mapPath.labelGO.GetComponent<Button>();
    button.onClick.AddListener(() => ShowDialog());
  }

  public void ShowDialog() {
    // Locked characters ignore the request. The collider is disabled while the dialogue is shown,
    // so the character cannot be clicked again.
    if (!mapPath.unlocked) return;
    dialogueMG.ShowDialogue(dialogToShow, this);
    mapPath.capCollider.enabled = false;

    Leanplum.Track("ShowDialog "+dialogToShow);
  }

  public void DialogCompleted() {
    mapPath.Complete();
    SaveState();

    Leanplum.Track("DialogCompleted " + dialogToShow);
    // Finishing the welcome dialogue opens the skip dialog from the global references.
    if (dialogToShow == "WelcomeDC") {
      onPathMG.r.skipBFLevelsDialogGO.SetActive(true);
    }
  }

  public void LoadState() {
    if (!SaveLoad.saveLoad) {
      Debug.LogWarning("no saveLoad w/o global scene");
      return;
    }
    // completed is only replaced when the key exists, and a completed point is refreshed at once.
    if (SaveLoad.saveLoad.KeyExists(completedKey)) mapPath.completed = SaveLoad.saveLoad.LoadBool(completedKey);

    if (mapPath.completed) {
      mapPath.RefreshState();
    }
  }

  public void SaveState() {
    if (!SaveLoad.saveLoad) {
      return;
    }
    SaveLoad.saveLoad.SaveBool(completedKey, mapPath.completed);
  }
}
