/*
 * Spawns a celebration fish every second once StartDancingFish is called. Each fish appears at a
 * random spot in the min/max box with a random colour and an impulse. All of them are parented
 * under one container, so StopDancingFish can cancel spawning and destroy them together.
 */
using UnityEngine;

public class WinDancingFishManager : MonoBehaviour {

	public float minX;
	public float maxX;
	public float minY;
	public float maxY;
	public Vector2 fishLaunchVector = new Vector2(1f, 0f);

	Transform dancingFishT;

	public void StartDancingFish() {
		dancingFishT = new GameObject("DancingFish").transform;
		dancingFishT.SetParent(transform);
		InvokeRepeating("LaunchNewFish", 0f, 1f);
	}

	public void StopDancingFish() {
		CancelInvoke();
		DestroyExtantFish();
	}

	void LaunchNewFish() {
		Vector2 position = new Vector2(Random.Range(minX, maxX), Random.Range(minY, maxY));
		GameObject newFish = Object.Instantiate(Resources.Load("Level/WinDanceFish"), position, Quaternion.identity) as GameObject;
		ColorableFish colorableFish = newFish.GetComponent<ColorableFish>();
		colorableFish.SetNewFishColor(AnyRandomColor());
		Rigidbody2D rb = newFish.GetComponent<Rigidbody2D>();
		rb.AddForce(fishLaunchVector, ForceMode2D.Impulse);
		newFish.transform.SetParent(dancingFishT);
	}

	ColorType AnyRandomColor() {
		float randomChance = Random.value;
		// Splits Random.value into six equal bands; 0.4 lies between 2/6 and 3/6 and gives yellow.
		if(randomChance < 1/6f) 
			return Colors.Red;
		if(randomChance < 2/6f) 
			return Colors.Orange;
		if(randomChance < 3/6f) 
			return Colors.Yellow;
		if(randomChance < 4/6f) 
			return Colors.Green;
		if(randomChance < 5/6f) 
			return Colors.Blue;
		
		return Colors.Purple;
	}

	void DestroyExtantFish() {
		if(dancingFishT != null)
		Destroy(dancingFishT.gameObject);
	}
}
