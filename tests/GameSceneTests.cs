using System.Reflection;
using Xunit;
using Xunit.Abstractions;

public class GameSceneTests
{
	private readonly ITestOutputHelper _out;
	public GameSceneTests(ITestOutputHelper o) { _out = o; }

	static object F(object o, string n) => o.GetType().GetField(n, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
	static object M(object o, string n) => o.GetType().GetMethod(n, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, new object[0]);

	[Theory]
	[InlineData(5)]
	public void Explore(int level)
	{
		var s = new Session("{\"levelScore2\":\"1\",\"levelScore3\":\"1\",\"levelScore4\":\"1\",\"levelScore5\":\"1\"}");
		s.Run("seed 3");
		_out.WriteLine(s.StartLevel(level));
		string screen = s.Host.Screen();
		for (int i = 0; i < 40 && screen.Contains("scene: _eSceneGame\n") && !s.Host.Board().isEnableHappyMoment(); i++)
		{
			string m = s.FindMove();
			screen = s.Run((m ?? "wait 1") + "\nwait 2");
			_out.WriteLine(m + "\n" + screen);
		}
		_out.WriteLine(s.Host.BoardText());
	}
}
