/*
 * Makes this object's Button restart the current level, when a LevelManager exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TryAgainButton : MonoBehaviour 
{

	void Awake()
	{
		LevelManager lvMG = FindObjectOfType<LevelManager>();
		if (lvMG)
		{
			GetComponent<Button>().onClick.AddListener(lvMG.RestartCurrentLevel);
		}
	}
}
