using System.Collections.Generic;
using UnityEngine;

// bubble clusters grown on the hex grid, nets, empties and the one floating cluster body
public class LvlGenClusterNet : MonoBehaviour
{
	private GenerateLevel gL;


	private void Awake() 
	{
		gL = GetComponent<GenerateLevel>();
	}

	/// <summary>
	/// Nets and empties are drawn first, then each cluster grows from its seed. A slot already held
	/// by a catcher, a net, an empty or a bubble of any cluster is never filled, so the clusters do
	/// not overlap. Empties hold the tube slots free for LvlGenTubes; they are Bubble items named
	/// "EmptyBubble", which LvlGenColorType colors black and never turns into plugs.
	/// </summary>
	public void CreateClusters()
	{
		List<Vector2> takenSlots = new List<Vector2>();
		foreach (GridPosition pos in gL.catcherPositions) {
			takenSlots.Add(Layout.GridPositionToVector2(pos));
		}
		if (gL.netPositions != null) {
			foreach (GridPosition pos in gL.netPositions) {
				Vector2 netPos = Layout.GridPositionToVector2(pos);
				// Nets below the waterline face down, as MirrorAll turns the nets it copies there.
				gL.DrawItem("NetOneWay", netPos, gL.netsTrans, netPos.y < 0 ? 180 : 0, "Net");
				takenSlots.Add(netPos);
			}
		}
		if (gL.tubePositions != null) {
			foreach (GridPosition pos in gL.tubePositions) {
				Vector2 tubePos = Layout.GridPositionToVector2(pos);
				gL.DrawItem("Bubble", tubePos, gL.emptiesTrans, 0, "EmptyBubble");
				takenSlots.Add(tubePos);
			}
		}

		for (int i=0; i<gL.clusterPositions.Length; i++) {
			Transform clusterT = new GameObject("Cluster" + (i+1)).transform;
			clusterT.SetParent(gL.clustersTrans);
			GrowCluster(clusterT, Layout.GridPositionToVector2(gL.clusterPositions[i]), takenSlots);
		}
	}

	/// <summary>
	/// Adds one bubble at a time, up to bubblesPerClusterCount, in a free slot next to the cluster.
	/// A high targetDensity fills the slots that touch many bubbles and gives a round, solid
	/// cluster; a low one grows along the edges. Growth stops early if no slot is free.
	/// </summary>
	private void GrowCluster(Transform clusterT, Vector2 seedPos, List<Vector2> takenSlots)
	{
		List<Vector2> clusterSlots = new List<Vector2>();
		List<Vector2> bestSlots = new List<Vector2>();
		if (LevelGen.ListContains(takenSlots, seedPos)) {
			Debug.LogWarning("check clusterPositions");
		} else {
			bestSlots.Add(seedPos);
		}
		while (clusterSlots.Count < gL.bubblesPerClusterCount && bestSlots.Count > 0) {
			// Slots that fit the density equally well are drawn between at random.
			Vector2 slot = bestSlots[Random.Range(0, bestSlots.Count)];
			clusterSlots.Add(slot);
			takenSlots.Add(slot);
			gL.DrawItem("Bubble", slot, clusterT, 0, "Bubble");
			bestSlots = BestFreeSlots(clusterSlots, takenSlots);
		}
	}

	/// <summary>
	/// The free neighbor slots of the cluster whose count of neighbors in the cluster is nearest
	/// targetDensity, in the order the cluster's bubbles and LevelGen.neighborPositions give them.
	/// </summary>
	private List<Vector2> BestFreeSlots(List<Vector2> clusterSlots, List<Vector2> takenSlots)
	{
		List<Vector2> bestSlots = new List<Vector2>();
		float bestMiss = float.MaxValue;
		foreach (Vector2 clusterSlot in clusterSlots) {
			foreach (Vector2 neighborPos in LevelGen.neighborPositions) {
				Vector2 slot = clusterSlot + neighborPos;
				if (LevelGen.ListContains(takenSlots, slot) || LevelGen.ListContains(bestSlots, slot)) {
					continue;
				}
				float miss = Mathf.Abs(LevelGen.AnyNeighborsCount(clusterSlots, slot) - gL.targetDensity);
				if (miss < bestMiss) {
					bestMiss = miss;
					bestSlots.Clear();
				}
				if (miss == bestMiss) {
					bestSlots.Add(slot);
				}
			}
		}
		return bestSlots;
	}

	/// <summary>
	/// The first cluster becomes the one cluster body and takes the bubbles of the others, in
	/// order; the emptied clusters are deleted. No two bubbles share a slot (see CreateClusters),
	/// so nothing else is removed.
	/// </summary>
	public void ConsolidateClusters()
	{
		gL.clusterOneTrans = gL.clustersTrans.GetChild(0);
		int clusterCount = gL.clustersTrans.childCount;
		for (int i=1; i<clusterCount; i++) {
			GameObject cluster = gL.clustersTrans.GetChild(i).gameObject;
			while (cluster.transform.childCount > 0) {
				cluster.transform.GetChild(0).SetParent(gL.clusterOneTrans);
			}
			GameObject.Destroy(cluster);
			cluster.SetActive(false);
		}
	}

	/// <summary>
	/// The cluster body gets a Rigidbody2D with no gravity that does not turn (Stickable snaps to
	/// world-axis grid slots), a trigger circle on the default layer, not MyDefault, so aim casts
	/// pass through it (CenterAllPositions sizes it), and a Floatable that holds it at the
	/// waterline. Floatable goes on last so its Awake finds the body and the circle.
	/// </summary>
	public void MakeClustersFloatable()
	{
		GameObject clusterGO = gL.clusterOneTrans.gameObject;
		clusterGO.layer = 0;

		gL.clusterRigidbody = clusterGO.AddComponent<Rigidbody2D>();
		gL.clusterRigidbody.gravityScale = 0;
		gL.clusterRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;

		gL.clusterCirc = clusterGO.AddComponent<CircleCollider2D>();
		gL.clusterCirc.isTrigger = true;

		Floatable floatable = clusterGO.AddComponent<Floatable>();
		floatable.rb = gL.clusterRigidbody;
	}
}
