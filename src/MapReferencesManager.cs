/*
 * Holds map-scene references set in the inspector; map points find it by tag to reach the path
 * manager and map canvas.
 */
using UnityEngine;

public class MapReferencesManager : MonoBehaviour {

  public MapPathManager mapPathMG;
  public MapDialogueManager mapDialogueMG;
  public MapCamera mapCamera;
  public ContinuousTransform continuousTransform;
  public Transform PathT;

  public Transform OnPathObjectsT;
  public Transform OffPathObjectsT;
  public Transform MapCanvasT;
  public Transform DialogueCanvasT;

}
