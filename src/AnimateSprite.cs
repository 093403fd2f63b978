using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Loops through UI Image sprites at fps frames per second.
/// </summary>
public class AnimateSprite : MonoBehaviour {
  /// <summary>
  /// All sprites in our animated sequence.
  /// </summary>
  public Sprite[] sprites;

  /// <summary>
  /// The mode planned for animation.
  /// </summary>
  public enum AnimMode { forwards, backwards, random };

  /// <summary>
  /// The animation mode.
  /// </summary>
  public AnimMode animMode;

  /// <summary>
  /// Frames per second. The higher this setting is, the faster your sprite will be animated.
  /// </summary>
  public float fps = 15.0f;

  private int frameNr;
  private Image image;

  // INIT
  void Awake() {
    image = GetComponent<Image>();
    if (image == null) {
      Debug.LogWarning("No Image!");
      this.enabled = false;
      return;
    }
  }

  void OnEnable() {
    // Each enable starts a new coroutine; Unity stops them when the object is disabled.
    StartCoroutine("switchTexture");
  }


  public void ResetAnimation() {
    frameNr = 0; //reset
  }


  // SWITCH TEXTURE
  private IEnumerator switchTexture() {
    while (true) {
      //set the actual sprite
      image.sprite = sprites[frameNr];
      // With fps = 15 each frame lasts about 0.067 s; an fps of 0 breaks the timing.
      yield return new WaitForSeconds(1.0f/fps);

      //calculate the next index
      switch (animMode) {
        case AnimMode.forwards:
          frameNr++;
          if (frameNr >= sprites.Length) frameNr = 0;
          break;

        case AnimMode.backwards:
          frameNr--;
          if (frameNr < 0) frameNr = sprites.Length - 1;
          break;

        case AnimMode.random:
          // The upper bound is exclusive, so every index is valid, though a frame can repeat.
          frameNr = Random.Range(0,sprites.Length);
          break;
        default:
          break;
      }
    }
  }

}
