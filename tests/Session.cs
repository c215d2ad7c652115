using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game through the host, as `dotnet run --project host` does, with its own saved
/// progress file (PlayerPrefs as JSON).
/// </summary>
public class Session
{
	public readonly StringWriter Output = new StringWriter();
	public readonly GameHost Host;
	public readonly string PrefsFile = Path.GetTempFileName();

	public Session(string prefs = "{}")
	{
		File.WriteAllText(PrefsFile, prefs);
		Environment.SetEnvironmentVariable("PLAYERPREFS", PrefsFile);
		Host = new GameHost(Output);
		Host.Start();
	}

	/// <summary>Runs host commands, one a line, and returns the screen after them.</summary>
	public string Run(string commands)
	{
		foreach (string line in commands.Split('\n'))
		{
			Host.Command(line);
		}
		return Host.Screen();
	}

	public string Prefs => File.ReadAllText(PrefsFile);

	/// <summary>From the menu into level N (on the first page, unlocked), past its goal and rules windows.</summary>
	public string StartLevel(int level)
	{
		return Run("wait 3\ntap _goBtnPlay\nwait 3\ntap " + level + ".BtnLevel\nwait 3\ntap _goBtnPlay\nwait 3\ntap _goWindowGoal\nwait 2\ntap _goWindowRules\nwait 2");
	}

	/// <summary>The jewel colours of the board, [column, row], -1 where there is no jewel.</summary>
	public int[,] Colours()
	{
		Jewel[,] jewels = Host.Board().getAllJewels();
		int[,] colours = new int[jewels.GetLength(0), jewels.GetLength(1)];
		for (int x = 0; x < colours.GetLength(0); x++)
		{
			for (int y = 0; y < colours.GetLength(1); y++)
			{
				colours[x, y] = jewels[x, y] == null ? -1 : jewels[x, y]._iType;
			}
		}
		return colours;
	}

	/// <summary>A swap (as a host swipe command) that lines up three, or null when there is none.</summary>
	public string FindMove()
	{
		int[,] c = Colours();
		for (int x = 0; x < c.GetLength(0); x++)
		{
			for (int y = 0; y < c.GetLength(1); y++)
			{
				if (x + 1 < c.GetLength(0) && Matches(c, x, y, x + 1, y))
				{
					return "swipe " + x + " " + y + " right";
				}
				if (y + 1 < c.GetLength(1) && Matches(c, x, y, x, y + 1))
				{
					return "swipe " + x + " " + y + " up";
				}
			}
		}
		return null;
	}

	private static bool Matches(int[,] c, int x1, int y1, int x2, int y2)
	{
		if (c[x1, y1] < 0 || c[x2, y2] < 0)
		{
			return false;
		}
		(c[x1, y1], c[x2, y2]) = (c[x2, y2], c[x1, y1]);
		bool line = Line(c, x1, y1) || Line(c, x2, y2);
		(c[x1, y1], c[x2, y2]) = (c[x2, y2], c[x1, y1]);
		return line;
	}

	private static bool Line(int[,] c, int x, int y)
	{
		int Run(int dx, int dy)
		{
			int n = 0;
			for (int i = 1; Inside(c, x + dx * i, y + dy * i) && c[x + dx * i, y + dy * i] == c[x, y]; i++)
			{
				n++;
			}
			return n;
		}
		return Run(1, 0) + Run(-1, 0) >= 2 || Run(0, 1) + Run(0, -1) >= 2;
	}

	private static bool Inside(int[,] c, int x, int y)
	{
		return x >= 0 && y >= 0 && x < c.GetLength(0) && y < c.GetLength(1);
	}

	/// <summary>Plays matching swaps, two seconds apart, until the game scene is left.</summary>
	public string PlayToEnd(int maxMoves = 60)
	{
		string screen = Host.Screen();
		for (int i = 0; i < maxMoves && screen.Contains("scene: _eSceneGame\n"); i++)
		{
			screen = Run((FindMove() ?? "wait 1") + "\nwait 2");
		}
		return Run("wait 8");
	}
}
