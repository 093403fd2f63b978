/*
 * Plays a win loop at 1.6 times the starting volume when a level completes. When the win dialog
 * closes, it restores the main theme at the starting volume, unless the main theme is already the
 * clip.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    private AudioSource globalAS;
    public AudioClip mainTheme;
    public AudioClip winLoop;

    private float defaultVolume;
    
    private void Awake()
    {
        globalAS = GetComponent<AudioSource>();
        defaultVolume = globalAS.volume;
    }

    public void LevelComplete()
    {
        globalAS.clip = winLoop;
        globalAS.volume = defaultVolume * 1.6f;
        globalAS.Play();
    }

    public void WinDialogClose()
    {
        if(globalAS.clip != mainTheme)
        {
            globalAS.clip = mainTheme;
            globalAS.volume = defaultVolume;
            globalAS.Play();
        }
    }
}
