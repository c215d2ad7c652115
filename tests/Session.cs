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
}
