// The start (host/): it plays the Unity player's part on the engine stand-in. It sets the save
// folder, registers the prefabs and the scenes "Map" and "Levels", builds the global scene (whose
// GameSceneManager loads Map and Levels, as in the game), then runs frames and typed commands.
using System.IO;
using System.Text;
using UnityEngine;

public partial class GameHost
{
	StringBuilder output;

	/// <summary>A new game (or the saved one, when the save folder holds one), up on the map.</summary>
	public static GameHost Start()
	{
		// Screen 1080 x 1920, Time at 0, no objects, scenes or resources left from a previous game.
		Engine.Reset();
		string dataPath = System.Environment.GetEnvironmentVariable("GAME_DATA_PATH");
		if (string.IsNullOrEmpty(dataPath)) {
			dataPath = Path.Combine(Path.GetTempPath(), "game-host-save");
		}
		Directory.CreateDirectory(dataPath);
		Application.persistentDataPath = Path.GetFullPath(dataPath);

		Art.Create();
		Prefabs.Create();
		Engine.RegisterScene("Map", MapScene.Build);
		Engine.RegisterScene("Levels", LevelsScene.Build);
		Engine.LoadScene("Global", GlobalScene.Build);
		// About a second of game time, so the map has started and shows its labels.
		Engine.Run(1f);
		return new GameHost();
	}

	/// <summary>Runs one typed command line; returns what it printed (also written to Console).</summary>
	public string Run(string command)
	{
		output = new StringBuilder();
		string[] words = (command ?? "").Trim().Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
		if (words.Length > 0) {
			try {
				Do(words);
			} catch (System.ArgumentException e) {
				Print(e.Message);
			} catch (System.Exception e) {
				Print("error: " + e.GetType().Name + ": " + e.Message);
			}
		}
		string text = output.ToString();
		System.Console.Out.Flush();
		return text;
	}

	void Print(string line)
	{
		output.Append(line).Append('\n');
		System.Console.WriteLine(line);
	}
}
