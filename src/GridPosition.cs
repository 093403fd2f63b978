/// <summary>
/// A position on the hex grid, in columns (x) and rows (y).
/// </summary>
[System.Serializable]
public struct GridPosition {
	public int x;
	public int y;

	public GridPosition (int x, int y) {
		this.x = x;
		this.y = y;
	}
}
