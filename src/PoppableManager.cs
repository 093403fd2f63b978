/*
 * Tracks a chain of pending bubble pops and reacts when it ends. Poppables register through
 * WillPop and report through PoppablePopped. When the pending list empties, the cluster and fish
 * managers are told, a large chain may earn an affirmation, and the pop pitch resets. A
 * once-a-second check clears the list if nothing has popped or registered for over a second.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoppableManager : MonoBehaviour {

	public GlobalReferenceManager r;
	public LevelReferencesManager lr;

	public List<Poppable> willPopList = new List<Poppable>();

	public List<AudioClip> popSFX = new List<AudioClip>();
	AudioSource audioSource;
	int currentPopSFXIndex;

	float popPitch = 0.8f;
	int maxPopsCounter;
	float timeOfLastPop;

	void Awake() {
		GameObject globalManagers = GameObject.FindGameObjectWithTag("GlobalManagers");
		if(globalManagers)
			r = globalManagers.GetComponent<GlobalReferenceManager>();

		lr = GameObject.FindGameObjectWithTag("LevelManagers").GetComponent<LevelReferencesManager>();
		audioSource = GetComponent<AudioSource>();

		InvokeRepeating("CleanWillPopList", 1f, 1f);
	}

	/// <summary>
	/// Cycles round-robin through popSFX; with three clips the index runs 0, 1, 2, 0. popSFX must
	/// hold at least one clip.
	/// </summary>
	public AudioClip NextPopSFX() {
		AudioClip clip = popSFX[currentPopSFXIndex];

		currentPopSFXIndex++;
		if(currentPopSFXIndex >= popSFX.Count)
			currentPopSFXIndex = 0;

		return clip;
	}

	public void PoppablePopped(Poppable poppable) {
		timeOfLastPop = Time.realtimeSinceStartup;
		if(willPopList.Contains(poppable))
			willPopList.Remove(poppable);

		// An empty list ends the chain, including a pop that was never registered through WillPop.
		if(willPopList.Count < 1) {
			lr.clustersMG.BubblesPopped();
			lr.fishMG.BubblesPopped();
			TryShowAffirmation(poppable.transform);
			popPitch = 0.8f;
		}
	}

	public void WillPop(Poppable poppable) {
		// A new pending pop counts as activity, so the safety net does not drop a chain that has
		// not popped yet.
		timeOfLastPop = Time.realtimeSinceStartup;
		if(!willPopList.Contains(poppable))
			willPopList.Add(poppable);

		if(willPopList.Count > maxPopsCounter)
			maxPopsCounter = willPopList.Count;
	}

	void TryShowAffirmation(Transform lastPopped) {
		// Five or more pending pops earn an affirmation, and the peak count resets either way.
		if(maxPopsCounter > 4)
			lr.affirmationMG.ShowNewAffirmation(maxPopsCounter);
		maxPopsCounter = 0;
	}

	void CleanWillPopList() {
		if(Time.realtimeSinceStartup - timeOfLastPop > 1f) {
			willPopList.Clear();
			maxPopsCounter = 0;
		}
	}

	public void PlayPopSFX(float panValue) {
		audioSource.clip = NextPopSFX();
		audioSource.panStereo = panValue;
		audioSource.pitch = popPitch;
		audioSource.Play();
		// Pitch climbs by 0.14 for each pop in a chain (0.8, 0.94, 1.08, and so on) until
		// PoppablePopped resets it.
		popPitch += 0.14f;
	}
}
