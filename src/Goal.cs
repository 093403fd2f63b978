using UnityEngine;

/// <summary>
/// Marks a goal bubble. The level is won when no Bubble still has one.
/// </summary>
public class Goal : MonoBehaviour {
}
