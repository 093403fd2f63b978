using System;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the start (host/) as a player would: a fresh save folder, the typed
/// commands, and everything the game printed.
/// </summary>
public class Player
{
	public GameHost host;
	public string dataPath;
	readonly StringWriter log = new StringWriter();

	public static Player NewGame()
	{
		string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		return new Player(path);
	}

	Player(string path)
	{
		dataPath = path;
		Console.SetOut(log);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
		host = GameHost.Start();
	}

	/// <summary>The same save folder, a new start: as after closing and opening the game.</summary>
	public Player Restart()
	{
		return new Player(dataPath);
	}

	/// <summary>Runs the commands; returns what they printed.</summary>
	public string Do(params string[] commands)
	{
		StringBuilder printed = new StringBuilder();
		foreach (string command in commands)
			printed.Append(host.Run(command));
		return printed.ToString();
	}

	/// <summary>Everything printed since the start: log lines, stand-in event lines, command output.</summary>
	public string Log => log.ToString();
}
