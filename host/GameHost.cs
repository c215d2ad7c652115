using System;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;

/// <summary>
/// Unity's part: builds the scene (SceneBuilder), starts it, runs frames of 1/60 s and feeds the
/// typed commands to the game as input.
/// </summary>
public class GameHost
{
	private const float FRAME = 1f / 60f;
	private readonly TextWriter _output;
	private ScenesController _scenes;

	public GameHost(TextWriter output)
	{
		_output = output;
	}

	public AppController App { get; private set; }

	/// <summary>Builds every object of the scene, then activates it: Unity's scene load.</summary>
	public void Start()
	{
		Host.Reset();
		Host.Reported += line => _output.WriteLine(line);
		App = new SceneBuilder().Build();
		_scenes = App.GetComponent<ScenesController>();
		Frame();
	}

	public void Frame(int count = 1)
	{
		for (int i = 0; i < count; i++)
		{
			Host.Frame(FRAME);
		}
	}

	public void Wait(float seconds)
	{
		Frame(Mathf.RoundToInt(seconds / FRAME));
	}

	/// <summary>Runs one typed command; see README.md for the list.</summary>
	public void Command(string line)
	{
		string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return;
		}
		switch (words[0])
		{
		case "seed": UnityEngine.Random.InitState(int.Parse(words[1])); break;
		case "wait": Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
		case "tap": Tap(words[1]); break;
		case "touch": Drag(Center(), Vector2.zero); break;
		case "fling": Drag(Center(), new Vector2(words[1] == "left" ? -300 : 300, 0)); break;
		case "back": Input.PressKey(KeyCode.Escape); Frame(); break;
		case "swipe": Drag(JewelOnScreen(int.Parse(words[1]), int.Parse(words[2])), Direction(words[3])); break;
		case "click": Drag(JewelOnScreen(int.Parse(words[1]), int.Parse(words[2])), Vector2.zero); break;
		case "screen": _output.Write(Screen()); break;
		default: _output.WriteLine("unknown command: " + line); break;
		}
	}

	/// <summary>Touches the active button object of that name, as tk2d's UI camera would.</summary>
	public void Tap(string name)
	{
		tk2dUIItem item = Host.Objects.Where(o => o.name == name && Visible(o))
			.Select(o => o.GetComponent<tk2dUIItem>()).FirstOrDefault(i => i != null);
		if (item == null)
		{
			_output.WriteLine("no active button " + name);
			return;
		}
		item.SimulateClick();
		Frame();
	}

	/// <summary>Active, not scaled away, and in the camera's column of scenes.</summary>
	private static bool Visible(GameObject o)
	{
		Vector3 offset = o.transform.position - Camera.main.transform.position;
		return o.activeInHierarchy && o.transform.lossyScale.x != 0 && Mathf.Abs(offset.x) < 4f;
	}

	private static Vector2 Center()
	{
		return new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
	}

	private static Vector2 Direction(string word)
	{
		switch (word)
		{
		case "left": return new Vector2(-60, 0);
		case "right": return new Vector2(60, 0);
		case "up": return new Vector2(0, 60);
		default: return new Vector2(0, -60);
		}
	}

	/// <summary>Presses the mouse at a point, moves it by the offset and lets go.</summary>
	private void Drag(Vector2 from, Vector2 by)
	{
		Input.SetMouse(from, true);
		Frame(2);
		for (int i = 1; i <= 4; i++)
		{
			Input.SetMouse(from + by * (i / 4f), true);
			Frame();
		}
		Input.SetMouse(from + by, false);
		Frame(2);
	}

	public Game Board()
	{
		return _scenes._scrSceneGame.GetComponentInChildren<Game>(true);
	}

	private Vector2 JewelOnScreen(int x, int y)
	{
		Jewel jewel = Board().getAllJewels()[x, y];
		return Camera.main.WorldToScreenPoint(jewel.transform.position);
	}

	/// <summary>The scene shown, its active buttons and texts, and in a game the board.</summary>
	public string Screen()
	{
		StringBuilder text = new StringBuilder();
		text.AppendLine("scene: " + _scenes.GetActualScene());
		var active = Host.Objects.Where(Visible).ToList();
		text.AppendLine("buttons: " + string.Join(" ", active.Where(o => o.GetComponent<tk2dUIItem>() != null).Select(o => o.name)));
		foreach (GameObject o in active)
		{
			string shown = o.GetComponent<TextMeshPro>()?.text ?? o.GetComponent<EasyFontTextMesh>()?.Text;
			if (!string.IsNullOrEmpty(shown))
			{
				text.AppendLine(o.name + ": " + shown);
			}
		}
		if (_scenes.IsGameScene())
		{
			text.Append(BoardText());
		}
		return text.ToString();
	}

	/// <summary>The board, top row first: a jewel's type digit and bonus letter, '.' for a hole.</summary>
	public string BoardText()
	{
		Jewel[,] jewels = Board().getAllJewels();
		StringBuilder text = new StringBuilder();
		for (int y = jewels.GetLength(1) - 1; y >= 0; y--)
		{
			for (int x = 0; x < jewels.GetLength(0); x++)
			{
				Jewel jewel = jewels[x, y];
				text.Append(jewel == null ? " . " : " " + (jewel._iType < 10 ? jewel._iType.ToString() : "-") + " bhsde?v?".Substring(Mathf.Clamp(jewel._iBonus, 0, 8), 1));
			}
			text.AppendLine();
		}
		return text.ToString();
	}
}
