using UnityEngine;

/// <summary>
/// The folder where SaveLoad keeps its files.
/// </summary>
public static class PersistentPath {

	public static string persistentDataPath {
		get {
			System.IO.Directory.CreateDirectory(Application.persistentDataPath);
			return Application.persistentDataPath;
		}
	}
}
