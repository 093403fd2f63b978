using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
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

	/// <summary>One line of `list TAG`: name, position, colour and, for fish, state.</summary>
	public class Thing
	{
		public string name, color, state;
		public float x, y;
	}

	/// <summary>The objects `list TAG` prints.</summary>
	public List<Thing> List(string tag)
	{
		List<Thing> things = new List<Thing>();
		foreach (string line in Do("list " + tag).Split('\n', StringSplitOptions.RemoveEmptyEntries)) {
			int open = line.IndexOf(" ("), close = line.IndexOf(')', Math.Max(open, 0));
			if (open < 0 || close < 0)
				continue;
			string[] xy = line.Substring(open + 2, close - open - 2).Split(", ");
			string[] rest = line.Substring(close + 1).Split(' ', StringSplitOptions.RemoveEmptyEntries);
			things.Add(new Thing {
				name = line.Substring(0, open),
				x = float.Parse(xy[0], CultureInfo.InvariantCulture),
				y = float.Parse(xy[1], CultureInfo.InvariantCulture),
				color = rest.Length > 0 ? rest[0] : null,
				state = rest.Length > 1 ? rest[1] : null,
			});
		}
		return things;
	}

	public Thing LoadedFish() => List("Fish").FirstOrDefault(f => f.state == "Loaded");

	/// <summary>Opens level N's start dialog from the map and plays it.</summary>
	public void PlayLevel(int level)
	{
		Do("tap LevelPoint" + level, "wait 1", "tap PlayButton", "wait 2");
	}

	public static string Point(string command, float x, float y) => command + " " + Num(x) + " " + Num(y);

	static string Num(float value) => value.ToString("0.###", CultureInfo.InvariantCulture);

	/// <summary>Everything printed since the start: log lines, stand-in event lines, command output.</summary>
	public string Log => log.ToString();
}
