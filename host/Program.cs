using System;

/// <summary>
/// Starts the game as Unity would and turns each line of standard input into input or a look at
/// the screen (see GameHost.Command). End of input ends the program.
/// </summary>
public static class Program
{
	public static void Main()
	{
		GameHost host = new GameHost(Console.Out);
		host.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			host.Command(line);
		}
	}
}
