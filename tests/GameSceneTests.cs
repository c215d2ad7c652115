/*
 * Drives the game through Session, which feeds host commands and reads back the screen text and
 * the saved prefs JSON, and checks the game scene level by level. Helpers reach into the running
 * SceneGame: Spend calls updateMoves repeatedly, SetTimeLeft writes the private timer by
 * reflection, and ReachGoal sets the counter of the goal modes. Each test starts its own Session
 * with seeded preferences and runs a fixed seed command. It then enters a level and asserts on the
 * screen's text lines and on the levelScore and levelStars keys written to the prefs file.
 */
using System.Reflection;
using System.Text.Json;
using Xunit;

/// <summary>
/// The game scene: each mode's goal window, counters and end rule, the stars, the happy moment, and
/// pause with resume, restart and quit.
/// </summary>
public class GameSceneTests
{
	/// <summary>Levels 1 to 5 are moves, time, blocks, escape and downfall.</summary>
	private const string Unlocked = "{\"levelScore2\": \"1\", \"levelScore3\": \"1\", \"levelScore4\": \"1\", \"levelScore5\": \"1\"}";

	/// <summary>
	/// Reads the live game scene object through the app's scene controller, so tests can call its
	/// counters directly instead of playing swaps on the board.
	/// </summary>
	private static SceneGame Scene(Session s)
	{
		return s.Host.App.GetSceneController()._scrSceneGame;
	}

	/// <summary>
	/// Calls updateMoves once per move in place of real swaps, e.g. 20 calls on a level showing 20
	/// moves leave none.
	/// </summary>
	private static void Spend(SceneGame game, int moves)
	{
		for (int i = 0; i < moves; i++)
		{
			game.updateMoves();
		}
	}

	private static void SetTimeLeft(SceneGame game, float seconds)
	{
		// GetField returns null if the private field is not found, and the SetValue call on it
		// then throws, failing the test.
		typeof(SceneGame).GetField("_fTimeLeft", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, seconds);
	}

	private static int Pref(Session s, string key)
	{
		// GetProperty throws when the key is missing, so asking for a key that was never saved
		// fails the test.
		JsonElement value = JsonDocument.Parse(s.Prefs).RootElement.GetProperty(key);
		// Seeded prefs hold scores as strings such as "1", while stars can be plain numbers such
		// as 2, so both kinds parse to an int.
		return value.ValueKind == JsonValueKind.String ? int.Parse(value.GetString()) : value.GetInt32();
	}

	/// <summary>The mode's goal met: the minimum score for moves and time, else the mode's counter.</summary>
	private static void ReachGoal(SceneGame game, int level)
	{
		// Levels 1 and 2 have no case: their goal is the score, which the caller adds with
		// incScore before calling this.
		switch (level)
		{
		// Blocks are met with none left, so the count is set to 0, while escape and downfall set
		// their count up to the target, 3 escapers and 2 items as in the goal texts.
		case 3: game.updateBlocksCount(0); break;
		case 4: game.updateEscapeCount(3); break;
		case 5: game.updateDownfallsCount(2); break;
		}
	}

	/// <summary>
	/// Each row gives a level, its goal text, the starting moves or seconds, the counter shown
	/// (null for the time level, which shows none) and the rules text.
	/// </summary>
	[Theory]
	[InlineData(2, "Reach 300 points", "60", null, "Reach the target score before the time runs out.")]
	[InlineData(3, "Clear all the blocks", "20", "6", "Match jewels on top of the blocks to clear them all.")]
	[InlineData(4, "Free 3 escapers", "20", "3", "Make matches next to the escapers to set them free.")]
	[InlineData(5, "Bring down 2 items", "20", "2", "Make matches below the items to bring them down to the bottom row.")]
	public void GoalLevelStartsWithItsGoalAndCountersAndIsLostWhenMovesOrTimeRunOut(int level, string goal, string movesOrTime, string counter, string rules)
	{
		// Only the played level's key is seeded, so the final check that the next level's key is
		// absent shows that a loss unlocks nothing.
		Session s = new Session("{\"levelScore" + level + "\": \"1\"}");
		// Menu, level select, preview, then play; each tap is followed by a wait so the scene
		// change finishes before the next tap.
		string screen = s.Run("seed 1\nwait 3\ntap _goBtnPlay\nwait 3\ntap " + level + ".BtnLevel\nwait 3\ntap _goBtnPlay\nwait 3");
		Assert.Contains("_goGoals: " + goal + "\n", screen);
		Assert.Contains("_goFntMovesOrTime: " + movesOrTime + "\n", screen);
		// For level 2 the counter is null and the string becomes "_goFntGoal: \n", which must be
		// absent; for the others the count must be shown.
		Assert.Equal(counter != null, screen.Contains("_goFntGoal: " + counter + "\n"));
		// Tapping the goal window opens the rules window, and tapping that starts play with the
		// in-game buttons.
		Assert.Contains("_goRulesTxt: " + rules + "\n", s.Run("tap _goWindowGoal\nwait 2"));
		screen = s.Run("tap _goWindowRules\nwait 2");
		Assert.Contains("buttons: _goBtnPause _goBtnAxe _goBtnMove _goBtnRandom\n", screen);

		if (level == 2)
		{
			// The timer has already ticked down to 59 during the waits, and 60 more seconds run it
			// out.
			Assert.Contains("_goFntMovesOrTime: 59\n", screen);
			screen = s.Run("wait 60");
		}
		else
		{
			// The other levels all start at 20 moves, so 20 calls leave none with the goal unmet.
			Spend(Scene(s), 20);
			screen = s.Run("wait 2");
		}
		Assert.Contains("scene: _eSceneGameOver", screen);
		Assert.Contains("_goFntTitle: Level failed", screen);
		Assert.DoesNotContain("levelScore" + (level + 1), s.Prefs);
	}

	/// <summary>
	/// Each row pairs a level with its move limit, 0 for the time level, whose last second is set
	/// by SetTimeLeft instead.
	/// </summary>
	[Theory]
	[InlineData(1, 12)]
	[InlineData(2, 0)]
	[InlineData(3, 20)]
	[InlineData(4, 20)]
	[InlineData(5, 20)]
	public void EachModeIsWonByItsGoalOnlyWhenItsMovesOrTimeAreOver(int level, int moves)
	{
		Session s = new Session(Unlocked);
		s.Run("seed 2");
		s.StartLevel(level);
		SceneGame game = Scene(s);
		// The minimum score with a move (or a second) left ends no mode, and no goal mode on score.
		game.incScore(s.Host.Board()._confLevel._iScoreMinimum);
		// Leaves one move: level 1 with 12 moves spends 11, and the screen must show 1.
		Spend(game, moves - 1);
		if (level == 2)
		{
			// 1.4 seconds minus the 0.5 waited leaves 0.9, which the display must show as 1.
			SetTimeLeft(game, 1.4f);
		}
		string screen = s.Run("wait 0.5");
		Assert.Contains("scene: _eSceneGame\n", screen);
		Assert.Contains("_goFntMovesOrTime: 1\n", screen);

		// Only now is the goal met; the last move, or the timer running out for level 2 within the
		// 3-second wait, ends the level as won.
		ReachGoal(game, level);
		Spend(game, level == 2 ? 0 : 1);
		screen = s.Run("wait 3");
		Assert.Contains("_goFntTitle: Level complete", screen);
		// A win unlocks the next level by saving its score as 1, with one star because the score
		// added is just the minimum threshold.
		Assert.Equal(1, Pref(s, "levelScore" + (level + 1)));
		Assert.Equal(1, Pref(s, "levelStars" + level));
	}

	/// <summary>Level 5 asks for 600, 1200 and 1800 points; a lost level earns no star.</summary>
	[Theory]
	[InlineData(599, true, 0)]
	[InlineData(600, true, 1)]
	[InlineData(1200, true, 2)]
	[InlineData(1800, true, 3)]
	[InlineData(1800, false, 0)]
	public void StarsCountTheScoreThresholdsReachedOnAWin(int score, bool won, int stars)
	{
		Session s = new Session(Unlocked);
		s.Run("seed 3");
		s.StartLevel(5);
		SceneGame game = Scene(s);
		// Score is added straight in, so each row lands on or just below a threshold, e.g. 599 is
		// one short of the 600 for the first star.
		game.incScore(score);
		// Level 5 is won with 2 items down; 1 leaves the goal unmet.
		game.updateDownfallsCount(won ? 2 : 1);
		Spend(game, 20);
		s.Run("wait 1");
		// The score is saved even on a loss, so the 1800 row with no win still stores 1800 but no
		// stars.
		Assert.Equal(score, Pref(s, "levelScore5"));
		Assert.Equal(stars, Pref(s, "levelStars5"));
	}

	[Fact]
	public void WonLevelFiresItsMovesLeftBeforeTheGameOver()
	{
		Session s = new Session(Unlocked);
		s.Run("seed 4");
		s.StartLevel(5);
		SceneGame game = Scene(s);
		// 18 moves spent leaves 2, so meeting the goal now starts the happy moment with moves
		// still left.
		Spend(game, 18);
		game.incScore(500);
		game.updateDownfallsCount(2);
		string screen = s.Run("wait 0.2");
		Assert.True(s.Host.Board().isEnableHappyMoment());
		Assert.Contains("Magic moment!", screen);
		// scoreBeforeHappy must hold the 500 reached before the leftover moves add points.
		Assert.Equal(500, game.scoreBeforeHappy);
		// Waits up to 30 seconds, one at a time, for the game scene to end.
		for (int i = 0; i < 30 && screen.Contains("scene: _eSceneGame\n"); i++)
		{
			screen = s.Run("wait 1");
		}
		Assert.Contains("_goFntTitle: Level complete", screen);
		Assert.Contains("Score Before Happy: 500", screen);
		Assert.Contains("Moves Counter: 18", screen);
		// The leftover moves must raise the saved score above 500.
		Assert.True(Pref(s, "levelScore5") > 500);
	}

	/// <summary>Level 9 has fixed jewels: a restart draws the others around them as a new board does, next to
	/// no jewel of their colour.</summary>
	[Fact]
	public void ARestartedBoardDrawsItsRandomJewelsAroundTheFixedOnes()
	{
		Session s = new Session("{\"levelScore9\": \"1\"}");
		s.Run("seed 1");
		s.StartLevel(9);
		// Pause, restart and confirm rebuild the board of the same level.
		s.Run("tap _goBtnPause\nwait 2\ntap _goBtnRestart\nwait 1\ntap _goBtnConfirmYes\nwait 3");
		int[,] c = s.Colours();
		for (int x = 0; x < 8; x++)
		{
			for (int y = 0; y < 8; y++)
			{
				// Checks each cell against its right and upper neighbour only, which covers every
				// adjacent pair once; two adjacent empty cells, both -1, would also count as
				// equal.
				Assert.False(x < 7 && c[x, y] == c[x + 1, y] || y < 7 && c[x, y] == c[x, y + 1], "cell " + x + "," + y);
			}
		}
	}

	[Fact]
	public void PauseResumesRestartsAndQuitsWithTheConfirmWindow()
	{
		Session s = new Session(Unlocked);
		s.Run("seed 5");
		s.StartLevel(2);
		string screen = s.Run("tap _goBtnPause\nwait 2");
		Assert.Contains("scene: _eSceneGamePause", screen);
		Assert.Contains("_goLabel: Paused", screen);
		Assert.DoesNotContain("_goBtnConfirmYes", screen);
		// A paused game must not change its screen over 5 seconds, so the timer stands still.
		Assert.Equal(screen, s.Run("wait 5"));
		// Tapping pause again resumes; the back key then pauses and resumes as well.
		Assert.Contains("scene: _eSceneGame\n", s.Run("tap _goBtnPause\nwait 3"));
		Assert.Contains("scene: _eSceneGamePause", s.Run("back\nwait 2"));
		Assert.Contains("scene: _eSceneGame\n", s.Run("back\nwait 3"));

		// The 100 points added here must be reset to 0 by the restart.
		Scene(s).incScore(100);
		screen = s.Run("tap _goBtnPause\nwait 2\ntap _goBtnRestart\nwait 1");
		Assert.Contains("_goConfirmLabel: Restart this level?", screen);
		Assert.Contains("_goBtnConfirmYes _goBtnConfirmNo", screen);
		// No closes the confirm window and leaves the game paused.
		Assert.DoesNotContain("_goBtnConfirmYes", s.Run("tap _goBtnConfirmNo\nwait 1"));
		Assert.Contains("_goConfirmLabel: Quit this level?", s.Run("tap _goBtnBack\nwait 1"));
		s.Run("tap _goBtnConfirmNo\nwait 1");
		// After two declined confirms the pause screen is still up, so restart can be tapped at
		// once.
		screen = s.Run("tap _goBtnRestart\nwait 1\ntap _goBtnConfirmYes\nwait 3");
		Assert.Contains("scene: _eSceneGame\n", screen);
		// The restart shows the goal window again, with score 0 and the full 60 seconds.
		Assert.Contains("buttons: _goWindowGoal", screen);
		Assert.Contains("_goFntScore: 0\n", screen);
		Assert.Contains("_goFntMovesOrTime: 60\n", screen);

		// Quit confirmed from the pause screen leads back to the level select.
		screen = s.Run("tap _goWindowGoal\nwait 1\ntap _goBtnPause\nwait 2\ntap _goBtnBack\nwait 1\ntap _goBtnConfirmYes\nwait 3");
		Assert.Contains("scene: _eSceneSelectLevel", screen);
	}
}
