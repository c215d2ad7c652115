using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The board played through the host. Exact boards are written into the running game's jewels: rows
/// top first, '/' between rows, a colour digit with its bonus letter (b h s v), '.' a hole.
/// </summary>
public class BoardTests
{
	/// <summary>Level 1 (7 x 7) as (column + row) % 5: no line and no move.</summary>
	private const string Diagonals = "1234012/0123401/4012340/3401234/2340123/1234012/0123401";

	/// <summary>Diagonals with one move: "swipe 3 2 up" lines up three 0s in row 3.</summary>
	private const string Three = "1234012/0123401/4012340/3001234/2340123/1234012/0123401";

	private const string None = "......./......./......./......./......./......./.......";

	private static void Paint(Session s, string board)
	{
		Jewel[,] jewels = s.Host.Board().getAllJewels();
		string[] rows = board.Split('/');
		for (int r = 0, x = -1, y = rows.Length - 1; r < rows.Length; r++, x = -1, y--)
		{
			foreach (char c in rows[r])
			{
				if (c == '.')
				{
					x++;
				}
				else if (char.IsDigit(c))
				{
					jewels[++x, y].activateJewel(x, y, c - '0', 0, 0);
				}
				else
				{
					jewels[x, y].setBombByBonus(" bhs   v".IndexOf(c), false);
				}
			}
		}
	}

	/// <summary>Level 1 from the menu, seeded, with that board if one is given.</summary>
	private static Session Level1(int seed, string board = null, string prefs = "{}")
	{
		Session s = new Session(prefs);
		s.Run("seed " + seed);
		s.StartLevel(1);
		if (board != null)
		{
			Paint(s, board);
		}
		return s;
	}

	private static string Rows(Session s)
	{
		return string.Join("/", s.Host.BoardText().Replace(" ", "").TrimEnd('\n').Split('\n'));
	}

	/// <summary>Runs frames until jewels start to fall after a swap: the cells whose explosion played ('x').</summary>
	private static string Exploded(Session s)
	{
		Game game = s.Host.Board();
		JewelExplosion[,] e = game.getAllExplosions();
		int w = e.GetLength(0), h = e.GetLength(1);
		char[] map = string.Join("/", Enumerable.Repeat(new string('.', w), h)).ToCharArray();
		bool settled = false;
		for (int f = 0; f < 600 && !(settled && game.IsMovingSomeJewel()); f++)
		{
			settled |= !game.IsMovingSomeJewel();
			s.Host.Frame();
			for (int i = 0; i < w * h; i++)
			{
				if (e[i % w, i / w] != null && e[i % w, i / w]._goSprite.activeSelf)
				{
					map[(h - 1 - i / w) * (w + 1) + i % w] = 'x';
				}
			}
		}
		return new string(map);
	}

	private static string Line(string screen, string name)
	{
		return screen.Split('\n').FirstOrDefault(l => l.StartsWith(name + ": "))?.Substring(name.Length + 2);
	}

	private static string Boosters(string screen)
	{
		return Line(screen, "_goFntBonusAxe") + Line(screen, "_goFntBonusMove") + Line(screen, "_goFntBonusRandom");
	}

	/// <summary>Runs frames until nothing has moved, exploded or waited on the board for half a second.</summary>
	private static void Settle(Session s)
	{
		Game g = s.Host.Board();
		for (int f = 0, idle = 0; f < 1800 && idle < 30; f++)
		{
			s.Host.Frame();
			idle = g.IsMovingSomeJewel() || g.IsWaitingSomeJewel() || g.IsRuningExplosion() || g.isSpineExpl() || g._bCheckForCombo ? 0 : idle + 1;
		}
	}

	/// <summary>Every playable cell holds its own enabled jewel, resting on the cell; holes hold none.</summary>
	private static void AssertFull(Game game)
	{
		Jewel[,] jewels = game.getAllJewels();
		for (int x = 0; x < jewels.GetLength(0); x++)
		{
			for (int y = 0; y < jewels.GetLength(1); y++)
			{
				Jewel j = jewels[x, y];
				Assert.True(game.isPossibleGamePosition(x, y) ? j.isEnable() && j._iX == x && j._iY == y && j.transform.position == game.GetTargetPosition(x, y) : j == null, "cell " + x + "," + y);
			}
		}
		Assert.Equal(jewels.Cast<Jewel>().Count(j => j != null), jewels.Cast<Jewel>().Where(j => j != null).Distinct().Count());
	}

	/// <summary>A swap of two different neighbours on level 1 (as a host command) that lines nothing up.</summary>
	private static string NoMatch(Session s)
	{
		for (int i = 0; ; i++)
		{
			int[,] c = s.Colours();
			int x = i % 6, y = i / 6;
			(c[x, y], c[x + 1, y]) = (c[x + 1, y], c[x, y]);
			if (c[x, y] != c[x + 1, y] && !Enumerable.Range(0, 35).Any(j => c[j % 5, j / 5] == c[j % 5 + 1, j / 5] && c[j % 5, j / 5] == c[j % 5 + 2, j / 5]
				|| c[j / 5, j % 5] == c[j / 5, j % 5 + 1] && c[j / 5, j % 5] == c[j / 5, j % 5 + 2]))
			{
				return "swipe " + x + " " + y + " right";
			}
		}
	}

	[Fact]
	public void MovesLevelPlayedWithTheMouseScoresRefillsCountsMovesAndEnds()
	{
		Session s = Level1(2);
		string board = s.Host.BoardText();
		string screen = s.Run(NoMatch(s) + "\nwait 1");
		Assert.Equal(board, s.Host.BoardText());
		Assert.Equal("12 0", Line(screen, "_goFntMovesOrTime") + " " + Line(screen, "_goFntScore"));

		s.Run(s.FindMove());
		Settle(s);
		screen = s.Host.Screen();
		Assert.Equal("11", Line(screen, "_goFntMovesOrTime"));
		Assert.True(int.Parse(Line(screen, "_goFntScore")) >= 30);
		AssertFull(s.Host.Board());
		Assert.Contains("scene: _eSceneGameOver", s.PlayToEnd());
	}

	/// <summary>Three in a line go; four in a row make the jewel moved in a vertical bomb, four in a column
	/// a horizontal one, five a spectrum bomb, a T (or L) a classic bomb. No line: swap back, free.</summary>
	[Theory]
	[InlineData(Diagonals, "swipe 3 3 up", ' ', None)]
	[InlineData(Three, "swipe 3 2 up", ' ', "......./......./......./.xxx.../......./......./.......")]
	[InlineData("1234012/0123401/4012340/3001034/2340123/1234012/0123401", "swipe 3 2 up", 'v', "......./......./......./.xx.x../......./......./.......")]
	[InlineData("1234012/0123401/4014340/3441234/2344123/1234012/0123401", "swipe 2 3 right", 'h', "......./......./...x.../......./...x.../...x.../.......")]
	[InlineData("1234012/0123401/4012340/3001004/2340123/1234012/0123401", "swipe 3 2 up", 's', "......./......./......./.xx.xx./......./......./.......")]
	[InlineData("1234012/0122401/4012340/3421234/2342123/1234012/0123401", "swipe 3 2 up", 'b', "......./...x.../...x.../..x.x../......./......./.......")]
	public void LinesMakeTheBombsThatGameNames(string board, string swipe, char bonus, string exploded)
	{
		Session s = Level1(7, board);
		string[] words = swipe.Split(' ');
		Jewel moved = s.Host.Board().getAllJewels()[int.Parse(words[1]), int.Parse(words[2])];
		s.Run(swipe);
		Assert.Equal(exploded, Exploded(s));
		Assert.Equal(" bhs   v".IndexOf(bonus), moved._iBonus);
		Assert.Equal(exploded == None ? "12" : "11", Line(s.Host.Screen(), "_goFntMovesOrTime"));
	}

	/// <summary>A bomb in a line: vertical, horizontal, classic (3 x 3), one setting off another; two classic
	/// bombs (5 x 5); a spectrum bomb with a colour, with a bomb (each jewel of its colour becomes that
	/// bomb), with a spectrum bomb; a bomb remade by a new line; two line bombs swap back.</summary>
	[Theory]
	[InlineData("1234012/0123401/4012340/30v01234/2340123/1234012/0123401", "swipe 3 2 up", ".x...../.x...../.x...../.xxx.../.x...../.x...../.x.....")]
	[InlineData("1234012/0123401/4012340/30h01234/2340123/1234012/0123401", "swipe 3 2 up", "......./......./......./xxxxxxx/......./......./.......")]
	[InlineData("1234012/0123401/4012340/30b01234/2340123/1234012/0123401", "swipe 3 2 up", "......./......./xxx..../xxxx.../xxx..../......./.......")]
	[InlineData("1234012/0123401/4012340/30v01234/2340123/12h34012/0123401", "swipe 3 2 up", ".x...../.x...../.x...../.xxx.../.x...../xxxxxxx/.x.....")]
	[InlineData("1234012/0123401/4012b340/3401b234/2340123/1234012/0123401", "swipe 3 3 up", ".xxxxx./.xxxxx./.xxxxx./.xxxxx./.xxxxx./......./.......")]
	[InlineData("1234012/0123401/4012340/3400s234/2340123/1234012/0123401", "swipe 3 3 up", ".x....x/..x..../...x.../...xx../x....x./.x....x/..x....")]
	[InlineData("0123014/2301230/0124v012/2301s230/0123012/2301230/4123012", "swipe 3 3 up", "x..x..x/x..x..x/x..x..x/x..x..x/x..x..x/x..x..x/x..x..x")]
	[InlineData("0123014/2301230/0123s012/2301s230/0123012/2301230/4123012", "swipe 3 3 up", "xxxxxxx/xxxxxxx/xxxxxxx/xxxxxxx/xxxxxxx/xxxxxxx/xxxxxxx")]
	[InlineData("1234012/0123401/4012340/3001034/2340v123/1234012/0123401", "swipe 3 2 up", "...x.../...x.../...x.../.xxxx../...x.../...x.../...x...")]
	[InlineData("0123014/2301230/0123v012/2301h230/0123012/2301230/4123012", "swipe 3 3 up", None)]
	public void BombsAndTheirCombinationsExplodeAsGameSays(string board, string swipe, string exploded)
	{
		Session s = Level1(7, board);
		s.Run(swipe);
		Assert.Equal(exploded, Exploded(s));
	}

	private static Jewel[] Hinted(Game game)
	{
		return game.getAllJewels().Cast<Jewel>().Where(j => j.GetComponent<Animation>().IsPlaying("_Hint")).ToArray();
	}

	[Fact]
	public void HintPlaysAfterTheDelayAndABoardWithoutMovesIsReshuffled()
	{
		Session s = Level1(3);
		Game game = s.Host.Board();
		s.Run(s.FindMove());
		Settle(s);
		s.Run("wait 4");
		Assert.Empty(Hinted(game));
		for (int f = 0; f < 90 && Hinted(game).Length == 0; f++)
		{
			s.Host.Frame();
		}
		Jewel[] hint = Hinted(game);
		Assert.True(hint.Length >= 3 && hint.All(j => j._iType == hint[0]._iType));

		// No move after a touch: the jewels fly into the chest and out to new cells.
		Paint(s, Diagonals);
		int[] colours = s.Colours().Cast<int>().OrderBy(c => c).ToArray();
		string board = Rows(s);
		Assert.Contains("_goNoMoreMoves: No more moves!", s.Run("touch"));
		for (int f = 0; f < 600 && !game._bReshuffleIsEnd; f++)
		{
			s.Host.Frame();
		}
		s.Run("wait 0.1");
		for (int f = 0; f < 120 && game.IsMovingSomeJewel(); f++)
		{
			s.Host.Frame();
		}
		Assert.Equal(colours, s.Colours().Cast<int>().OrderBy(c => c));
		Assert.NotEqual(board, Rows(s));
		AssertFull(game);
		Settle(s);
		Assert.NotNull(s.FindMove());
	}

	/// <summary>With no line to make, two classic bombs or a spectrum bomb still make a move; two line bombs do not.</summary>
	[Theory]
	[InlineData("1234012/0123401/4012b340/3401b234/2340123/1234012/0123401", false)]
	[InlineData("1234012/0123401/4012340/3401s234/2340123/1234012/0123401", false)]
	[InlineData("1234012/0123401/4012v340/3401h234/2340123/1234012/0123401", true)]
	public void BombSwapsCountAsMovesForTheReshuffle(string board, bool reshuffled)
	{
		Session s = Level1(7, board);
		Assert.Equal(reshuffled, s.Run("touch\nwait 0.5").Contains("No more moves!"));
	}

	[Fact]
	public void HappyMomentFiresAFireballPerMoveLeftEachMakingABombThatGoesOff()
	{
		Session s = new Session("{\"levelScore3\": \"1\"}");
		s.Run("seed 3");
		s.StartLevel(3);
		Game game = s.Host.Board();
		// Two classic bombs take a layer off each block; a line over the last layer wins the level.
		Paint(s, "2301230/0123012/2301230/0123b012/2301b230/0123012/2301230/0123012");
		s.Run("swipe 3 3 up");
		Settle(s);
		Assert.Equal("1", Line(s.Host.Screen(), "_goFntGoal"));
		Paint(s, "2301230/0123012/2301230/0123012/2311230/0123112/2301230/0123012");
		s.Run("swipe 4 2 up");
		for (int f = 0; f < 600 && !game.isEnableHappyMoment(); f++)
		{
			s.Host.Frame();
		}
		string screen = s.Host.Screen();
		Assert.Contains("_goMagicMoment: Magic moment!", screen);
		Assert.Equal("18", Line(screen, "_goFntMovesOrTime"));
		int bombs = s.Host.BoardText().Count(c => c == 'b');
		FireballController fireballs = game._gameObjects._goFireballContainer.GetComponent<FireballController>();
		for (int f = 0; f < 1200 && (Line(s.Host.Screen(), "_goFntMovesOrTime") != "0" || fireballs.isFireballsInProgress()); f++)
		{
			s.Host.Frame();
		}
		Assert.Equal(bombs + 18, s.Host.BoardText().Count(c => c == 'b'));
		for (int i = 0; i < 60 && screen.Contains("scene: _eSceneGame\n"); i++)
		{
			screen = s.Run("wait 1");
		}
		Assert.Contains("_goFntTitle: Level complete", screen);
		Assert.True(int.Parse(Line(screen, "_goFntScore")) > int.Parse(Line(screen, "_goFntScoreBeforeHappy").Split(' ').Last()));
	}

	[Fact]
	public void BoostersAxeExtraMoveAndRandomScarabsSpendTheirSavedCounts()
	{
		Session s = Level1(3, Three, "{\"bonusAxe\": 1, \"bonusMove\": 2, \"bonusRandom\": 1}");
		Assert.Equal("121", Boosters(s.Host.Screen()));
		s.Run("tap _goBtnAxe\nclick 0 0");
		Assert.Equal("......./......./......./......./......./......./x......", Exploded(s));
		Settle(s);
		Paint(s, Three);
		s.Run("tap _goBtnMove\nswipe 3 2 up");
		Assert.Equal(3, Exploded(s).Count(c => c == 'x'));
		Settle(s);
		// The extra move keeps a swap that lines nothing up.
		Paint(s, Three);
		s.Run("tap _goBtnMove\nswipe 0 0 right\nwait 1");
		Assert.EndsWith("/1023401", Rows(s));
		s.Run("tap _goBtnRandom");
		Assert.Equal(6, Exploded(s).Count(c => c == 'x'));
		string screen = s.Run("wait 3");
		Assert.Equal("12", Line(screen, "_goFntMovesOrTime"));
		Assert.Equal("000", Boosters(screen));
		Assert.Equal(3, s.Prefs.Split('\n').Count(l => l.Contains("\"bonus") && l.Contains(": 0")));
		// None left: nothing happens.
		Settle(s);
		string board = Rows(s);
		s.Run("tap _goBtnAxe\nclick 0 0\ntap _goBtnMove\ntap _goBtnRandom\nwait 1");
		Assert.Equal(board, Rows(s));
	}

	/// <summary>Level 6 (seed 43): the last cascade turns the last jewel of the scan's groups into a bomb.</summary>
	[Fact]
	public void ACascadeScanThatMakesABombRunsToTheEnd()
	{
		Session s = new Session("{\"levelScore6\": \"1\", \"rules0\": 1}");
		TextWriter stderr = Console.Error;
		StringWriter errors = new StringWriter();
		Console.SetError(errors);
		try
		{
			s.Run("seed 43\nwait 3\ntap _goBtnPlay\nwait 3\ntap 6.BtnLevel\nwait 3\ntap _goBtnPlay\nwait 3\ntap _goWindowGoal\nwait 2");
			s.Run("swipe 1 1 right\nwait 3\nswipe 2 2 up\nwait 3\nswipe 3 1 up\nwait 3\nswipe 6 5 up\nwait 3\nswipe 2 4 up\nwait 3\nswipe 0 4 right\nwait 3");
		}
		finally
		{
			Console.SetError(stderr);
		}
		Assert.DoesNotContain("Exception", errors.ToString());
	}

	/// <summary>A level left from the pause while a bomb still goes off leaves the next level playable.</summary>
	[Fact]
	public void ALevelLeftDuringABombLeavesTheNextOnePlayable()
	{
		Session s = Level1(7, "1234012/0123401/4012340/30b01234/2340123/1234012/0123401");
		s.Run("swipe 3 2 up\nwait 0.1\ntap _goBtnPause\nwait 0.6\ntap _goBtnBack\nwait 0.4");
		Assert.True(s.Host.Board().isSpineExpl());
		s.Run("tap _goBtnConfirmYes\nwait 3\ntap 1.BtnLevel\nwait 3\ntap _goBtnPlay\nwait 3\ntap _goWindowGoal\nwait 2");
		Assert.Equal("11", Line(s.Run(s.FindMove() + "\nwait 3"), "_goFntMovesOrTime"));
	}

	/// <summary>Groups found on the board after a move's refill are counted: 3 praise it, 6 more, 9 most. Each
	/// praise earned shows in turn from the first, opaque as it comes in, the second time too.</summary>
	[Theory]
	[InlineData("2344342/3423423/4234234/2342342/3423423/1112234/0002111", 1)]
	[InlineData("2344342/3423423/4234234/2342342/0003111/1112000/0002111", 2)]
	[InlineData("2344342/3423423/0004234/1112000/0003111/1112000/0002111", 3)]
	public void PraiseFollowsTheGroupsOfACascade(string board, int praises)
	{
		string[] all = { "_goNicelyDone: Nicely done!", "_goExcellent: Excellent!", "_goPerfect: Perfect!" };
		Session s = Level1(7, board);
		MessageController messages = s.Host.Board()._gameObjects._goMessageContainer.GetComponent<MessageController>();
		for (int play = 0; play < 2; play++)
		{
			Paint(s, board);
			s.Run("swipe 3 2 up");
			var shown = new System.Collections.Generic.List<string>();
			for (int f = 0; f < 100 && (shown.Count == 0 || s.Host.Screen().Contains(shown.Last())); f++)
			{
				string praise = s.Run("wait 0.1").Split('\n').FirstOrDefault(l => l.StartsWith("_goNicelyDone") || l.StartsWith("_goExcellent") || l.StartsWith("_goPerfect"));
				if (praise != null && praise != shown.LastOrDefault())
				{
					shown.Add(praise);
					GameObject text = new[] { messages._goNicelyDone, messages._goExcellent, messages._goPerfect }.Single(t => t.activeInHierarchy);
					Assert.Equal(1f, text.GetComponent<TMPro.TextMeshPro>().color.a);
				}
			}
			Assert.Equal(all.Take(shown.Count), shown);
			Assert.InRange(shown.Count, praises, 3);
		}
	}

	[Fact]
	public void CellsUnderHolesRefillFromTheSideAndHolesStayEmpty()
	{
		Session s = new Session("{\"levelScore12\": \"1\"}");
		s.Run("seed 3\nwait 3\ntap _goBtnPlay\nwait 3\ntap 3.BtnLevel\nwait 3\ntap _goBtnPlay\nwait 3\ntap _goWindowGoal\nwait 2\ntap _goWindowRules\nwait 2");
		Game game = s.Host.Board();
		Paint(s, "01230123/23012301/012..123/23012301/01230123/23012301/012..123/23552301/01235123");
		Jewel[,] jewels = game.getAllJewels();
		Jewel left = jewels[2, 3], right = jewels[5, 2];
		s.Run("swipe 4 0 up");
		Settle(s);
		// (2, 1) to (4, 1) go; (3, 1) and (4, 1) are under holes and take (2, 2) and (5, 2) once the columns rest.
		Assert.Same(left, jewels[3, 1]);
		Assert.Same(right, jewels[4, 1]);
		AssertFull(game);
	}
}
