/*
 * Lists owned timer speed-ups as rows built from a prefab and spends one on the selected timer.
 * The list is rebuilt from TimerSpeedUpsManager's inventory whenever the dialog is enabled, a
 * timer is selected or a speed-up is used. A selected timer is moved under SelectedTimerBin while
 * chosen and returned to TimersBin on close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TimerSpeedUpsDialog : MonoBehaviour
{
	public GameObject speedUpPrefab;

	TimerSpeedUpsManager speedUpMG;
	Transform contentTrans;
	Transform selectedTimerBin;

	SkippableTimer selectedTimer;

	void Awake()
	{
		contentTrans = transform.Find("TimersScrollList").Find("Viewport").Find("Content");
		selectedTimerBin = transform.Find("SelectedTimerBin");
		speedUpMG = FindObjectOfType<TimerSpeedUpsManager>();
	}

	/// <summary>
	/// Returns the selected timer to TimersBin and clears the selection, so the next opening starts
	/// with no timer.
	/// </summary>
	void ClosingDialog()
	{
		if (selectedTimer)
		{
			selectedTimer.transform.SetParent(GameObject.Find("TimersBin").transform);
			selectedTimer = null;
		}
	}

	void OnEnable()
	{
		RefreshList();
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so the old rows are still present while the new
	/// ones are added.
	/// </summary>
	void RefreshList()
	{
		foreach(Transform child in contentTrans) 
		{
			Destroy(child.gameObject);
		}

		if (speedUpMG)
		{
			foreach (KeyValuePair<TimerSpeedUpType, int> pair in speedUpMG.speedUpInv)
			{
				InstantiateSpeedUp(pair);
			}
		}
		else
		{
			Debug.LogWarning("Need Timer Speed Up Manager!");
		}
	}

	public void SetSelectedTimer(SkippableTimer timer) 
	{
		selectedTimer = timer;
		// Reparenting shows the timer inside the dialog; ClosingDialog reverses it.
		selectedTimer.transform.SetParent(selectedTimerBin);
		RefreshList();
	}

	void InstantiateSpeedUp(KeyValuePair<TimerSpeedUpType, int> pair) 
	{
		GameObject speedUp = Instantiate(speedUpPrefab);

		speedUp.transform.SetParent(contentTrans);
		speedUp.transform.Find("NameText").GetComponent<Text>().text = pair.Key.name + " Speed Up";
		speedUp.transform.Find("NumberText").GetComponent<Text>().text = "Owned: " + pair.Value.ToString();
		speedUp.transform.localScale = Vector3.one;

		Button button = speedUp.transform.Find("UseBuyButton").GetComponent<Button>();
		Text buttonText = button.transform.Find("Text").GetComponent<Text>();

		if (pair.Value == 0)
		{
			button.gameObject.SetActive(false);
			buttonText.text = "Buy";
		}
		else
		{
			// The lambda captures this row's key, so each button spends its own kind.
			button.onClick.AddListener(() => UseTimerSpeedUp(pair.Key) );
			buttonText.text = "Use";
		}

		// A "Use" button stays visible but cannot be clicked until a timer is selected.
		if (pair.Value > 0 && !selectedTimer)
		{
			button.interactable = false;
		}
	}

	public void UseTimerSpeedUp(TimerSpeedUpType speedUpType) 
	{
		// Without a selected timer nothing is spent; the list is only redrawn.
		if (!selectedTimer)
		{
			RefreshList();
			return;
		}

		selectedTimer.SkipTime(speedUpType.time);
		// Spends one; at zero the rebuilt row hides its button.
		speedUpMG.speedUpInv[speedUpType]--;
		RefreshList();
	}
}
