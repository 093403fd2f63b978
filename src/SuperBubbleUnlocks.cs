/*
 * A fixed table pairs super bubble indices and levels with image names for their unlock screens.
 * There are six entries in a set order, and bubble 0 appears at levels 1, 2 and 3. The first entry
 * has no image name.
 */
using UnityEngine;

public class SuperBubbleUnlock {
  public int superBubbleIndex;
  public int superBubbleLevel;
  public string superBubbleImage;

  public SuperBubbleUnlock(int superBubbleIndex, int superBubbleLevel, string superBubbleImage) {
    this.superBubbleIndex = superBubbleIndex;
    this.superBubbleLevel = superBubbleLevel;
    this.superBubbleImage = superBubbleImage;
  }
}

public static class SuperBubbleUnlocks {

  public static SuperBubbleUnlock[] unlocks =
  new SuperBubbleUnlock[6] {
    new SuperBubbleUnlock(0, 1, string.Empty),
    new SuperBubbleUnlock(0, 2, "UnlockPufferImage"),
    new SuperBubbleUnlock(1, 1, "UnlockSquidImage"),
    new SuperBubbleUnlock(2, 1, "UnlockDoubleFishImage"),
    new SuperBubbleUnlock(3, 1, "UnlockMagicClamImage"),
    new SuperBubbleUnlock(0, 3, "UnlockPufferImage")
  };

}
