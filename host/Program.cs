// The start program: `dotnet run --project host`, then typed commands on standard input, one a line
// (tap, press, move, release, wait, show, list, quit). The end of input also quits.
public static class Program
{
	public static void Main(string[] args)
	{
		GameHost host = GameHost.Start();
		string line;
		while ((line = System.Console.ReadLine()) != null) {
			if (line.Trim() == "quit") {
				break;
			}
			host.Run(line);
		}
	}
}
