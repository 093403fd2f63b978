/*
 * Inspector data: the super bubble index and level to unlock, plus a start goal and sprite.
 */
using UnityEngine;

public class SpecialLevel : MonoBehaviour {

  public int superIndexToUnlock;
  public int superLevelToUnlock;
  public string specialStartLevelGoal;
  public Sprite specialStartLevelSprite;

}
