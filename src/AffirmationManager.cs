/*
 * Shows an encouraging sprite with a matching sound at the camera's centre, on every second call
 * only. Its size depends on the pop count passed in. It cycles through the sprite and clip arrays
 * with one shared index. Nothing happens when no affirmation object exists or the tutorial panel
 * is open.
 */
using UnityEngine;

public class AffirmationManager : MonoBehaviour {

  GlobalReferenceManager r;
  LevelReferencesManager lr;
  public Sprite[] affirmSpriteLvOne;
  public AudioClip[] affirmAudioClip;
  int spriteIndex = 0;
  SpriteRenderer affirmSR;
  AudioSource affirmSRC;
  int triesCount;

  Vector3 lvOneScale = Vector3.one * 60;
  Vector3 lvTwoScale = Vector3.one * 65;
  Vector3 lvThreeScale = Vector3.one * 70;

  void Awake() {
    r = FindObjectOfType<GlobalReferenceManager>();
    lr = GameObject.FindGameObjectWithTag("LevelManagers").GetComponent<LevelReferencesManager>();;
    if (lr.affirmationGO) {
      affirmSR = lr.affirmationGO.GetComponent<SpriteRenderer>();
      affirmSRC = lr.affirmationGO.GetComponent<AudioSource>();
    }
  }

  public void ShowNewAffirmation(int numPops) {
    if (!lr.affirmationGO) return;

    if (r.tutorialPanelGO.activeSelf) return;

    // only show for odd number of tries
    triesCount++;
    // The counter goes up before the check, so the 1st, 3rd, 5th… calls show an affirmation and
    // the even ones return.
    if (triesCount % 2 != 1) return;

    lr.affirmationGO.SetActive(false);

    // Four pops or fewer give scale 60, exactly five gives 65, and six or more give 70.
    if (numPops <= 4) {
      lr.affirmationGO.transform.localScale = lvOneScale;
    } else if (numPops == 5) {
      lr.affirmationGO.transform.localScale = lvTwoScale;
    } else if (numPops >= 6) {
      lr.affirmationGO.transform.localScale = lvThreeScale;
    }

    // The same index picks the clip, so the clip array needs at least as many entries as the
    // sprite array. The index wraps to 0 after the last sprite.
    affirmSR.sprite = affirmSpriteLvOne[spriteIndex];
    affirmSRC.clip = affirmAudioClip[spriteIndex];
    if (spriteIndex < affirmSpriteLvOne.Length - 1) {
      spriteIndex++;
    } else {
      spriteIndex = 0;
    }

    Vector3 camPos = Camera.main.transform.position;
    // The object is moved to the camera's x and y but keeps its own z.
    lr.affirmationGO.transform.position = new Vector3(camPos.x, camPos.y, lr.affirmationGO.transform.position.z);
    lr.affirmationGO.SetActive(true);
    affirmSRC.Play();

  }
}
