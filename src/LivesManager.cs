/*
 * Stores lives as a single saved timestamp, timeAtFull, for when lives will be full again.
 * Spending a life moves it 1200 seconds later and earning one moves it back. UpdateLivesLeft works
 * out the count from the time left, runs in Awake and then every second, and updates the panel
 * texts.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class LivesManager : MonoBehaviour {

	GlobalReferenceManager r;

	DateTime timeAtFull;
	float secsToFull = new float();
	float secsToNextLife = new float();

	
	[NonSerialized] public int livesLeft;
	[NonSerialized] public int maxLives = 10;

	Text livesText;
	Text timeText;

	TimeSpan timeForOne = TimeSpan.FromSeconds(1200);
	
	string livesKey = "TimeStampLog";
	
	void Awake () {
		r = FindObjectOfType<GlobalReferenceManager>();
		//Find objects
		livesText = GameObject.Find("LivesPanel").transform.Find("LivesText").GetComponent<Text>();
		timeText = GameObject.Find("LivesPanel").transform.Find("TimeText").GetComponent<Text>();

		// Without a saved key, timeAtFull stays at DateTime.MinValue, which is in the past, so
		// lives start full.
		if (SaveLoad.saveLoad.KeyExists(livesKey)) {
			timeAtFull = DateTime.FromFileTime(SaveLoad.saveLoad.LoadLong(livesKey));
		}

		UpdateLivesLeft();
	}

	void Start(){
		InvokeRepeating("UpdateLivesLeft", 1,1);
	}

	void UpdateLivesLeft () {
		
		if (timeAtFull <= DateTime.Now) {
			livesLeft = maxLives;
			timeText.gameObject.SetActive(false);
		} else {
			secsToFull = (float)(timeAtFull-DateTime.Now).TotalSeconds;
			float secsPerLife = (float)timeForOne.TotalSeconds;
			// Example: 2500 s left at 1200 s per life gives ceil(2.08) = 3 missing, so 7 lives,
			// and 2500 % 1200 = 100 s to the next life.
			livesLeft = maxLives - (int)Mathf.Ceil(secsToFull/secsPerLife);
			secsToNextLife = secsToFull % secsPerLife;
			
			timeText.gameObject.SetActive(true);

			timeText.text = TimeToNextLife();
		}
		
		livesText.text = "x" + livesLeft.ToString();
	}

	public void SpendALife (){
		//Is there a life to spend?
		if (livesLeft <= 0) return;
		
		//have to have no spare lives for the timeAtFull to be set to now
		if (livesLeft == maxLives) {
			// From full, the refill clock starts now. Otherwise the new life's time is added after
			// what is already owed.
			timeAtFull = DateTime.Now + timeForOne;
		} else {
			timeAtFull += timeForOne;
		}

		SaveLivesTime();

		r.energyIconAnim.Play();
		
	}
	public void EarnALife () {
		//Add a life
		if (livesLeft >= maxLives) return;
		

		timeAtFull -= timeForOne;

		SaveLivesTime();
	}

	public string TimeToNextLife () {
		return FormattedTime(secsToNextLife);
	}

	public string FormattedTime(float timeToFormat){
		
		TimeSpan t = TimeSpan.FromSeconds(timeToFormat);

		if (t.Hours <= 0) {
			// 100 s gives "1m 40s" and 3725 s gives "1h 2m 05s". Whole days are dropped by
			// TimeSpan.Hours.
			return string.Format("{0:D1}m {1:D2}s", t.Minutes, t.Seconds);
		} else {
			return string.Format("{0:D1}h {1:D1}m {2:D2}s", t.Hours, t.Minutes, t.Seconds);
		}
		
		
	}

	void SaveLivesTime () {
		
		SaveLoad.saveLoad.SaveLong(livesKey, timeAtFull.ToFileTime());
	}
}
