/*
 * Drives the game through a Session: it starts from saved prefs, runs text commands such as
 * "seed", "wait", "tap" and "swipe", and reads back a screen dump of "name: value" lines plus the
 * PlayerPrefs it wrote. A game over is reached either by playing level 1 or 3 to its end with a
 * greedy mover (Play, which ranks swaps with Gain, Lines and Colour) or by handing one straight to
 * the scene controller (GameOver). PlayerPrefs and TmpData are static, so each test sets what it
 * needs before the scene reads it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// After the level: the game over screen, the reward and rate windows, and the lucky wheel.
/// </summary>
public class AfterLevelTests
{
	// ========== helpers

	/// <summary>A session whose saved progress is written with single quotes.</summary>
	private static Session Start(string prefs = "{}") => new Session(prefs.Replace('\'', '"'));

	/// <summary>
	/// Takes the text after the 13-character prefix "_goFntScore: " on the last such line, so a
	/// dump made by joining several runs gives the latest value; it throws when the line is
	/// missing.
	/// </summary>
	private static int Score(string screen) => int.Parse(screen.Split('\n').Last(l => l.StartsWith("_goFntScore: ")).Substring(13));

	private static ScenesController Scenes(Session s) => s.Host.App.GetSceneController();

	/// <summary>The fill of the three stars in the order they fill (on screen: left, right, middle).</summary>
	private static float[] Fills(Session s)
	{
		// The array order star1, star3, star2 is the fill order, so a theory's first, second and
		// third values map to it directly.
		SceneGameOverComponents c = Scenes(s).GetGameOverScene()._components;
		return new[] { c._goSprStar1Clipped, c._goSprStar3Clipped, c._goSprStar2Clipped }
			.Select(o => o.GetComponent<tk2dClippedSprite>().ClipRect.height).ToArray();
	}

	/// <summary>A game over of level N as SceneGame hands it over (TmpData set as the level preview sets it).</summary>
	private static string GameOver(Session s, int level, bool win, int score, int stars, string after = "wait 6")
	{
		// Both values are set before SetSceneGameOver, and the tests then look for saves under
		// "levelScore" plus this level; for level 12 the path is "Stage_00/levels12".
		TmpData._iLevelId = level;
		TmpData._sLevelPath = "Stage_00/levels" + level;
		Scenes(s).SetSceneGameOver(eGameMode._eModeMoves, win, score, stars, 0, 0);
		// The default "wait 6" gives the score count and star fill time to end before the screen
		// is read.
		return s.Run(after);
	}

	/// <summary>Plays till the game ends, each swap the one taking most of level 3's blocks (columns 2-4, rows 3-4).</summary>
	private static string Play(Session s)
	{
		// The loop stops once the dump loses the game scene line, or after 90 rounds, whichever
		// comes first.
		string screen = s.Host.Screen();
		for (int i = 0; i < 90 && screen.Contains("scene: _eSceneGame\n"); i++)
		{
			// Each round tries every cell with its right and upper neighbour. Ties keep the first
			// candidate in scan order, because OrderByDescending is stable.
			int[,] c = s.Colours();
			var best = (from x in Enumerable.Range(0, c.GetLength(0)) from y in Enumerable.Range(0, c.GetLength(1))
				from d in new[] { (dx: 1, dy: 0, way: "right"), (dx: 0, dy: 1, way: "up") }
				select (n: Gain(c, x, y, d.dx, d.dy), move: "swipe " + x + " " + y + " " + d.way)).OrderByDescending(m => m.n).First();
			// With the goal reached the happy moment plays out the moves left.
			screen = s.Run(best.n < 0 || screen.Contains("_goFntGoal: 0\n") ? "wait 1" : best.move + "\nwait 2");
		}
		// If all 90 rounds run out, this can still be a game screen; callers then fail on their
		// own asserts.
		return screen;
	}

	/// <summary>-1 when the swap makes no line, else the block cells in its lines.</summary>
	private static int Gain(int[,] c, int x, int y, int dx, int dy)
	{
		// Returns -1 when either cell is negative; Colour also gives -2 past the edge, so the last
		// column never swaps right and the top row never swaps up.
		if (c[x, y] < 0 || Colour(c, x + dx, y + dy) < 0)
		{
			return -1;
		}
		(c[x, y], c[x + dx, y + dy]) = (c[x + dx, y + dy], c[x, y]);
		// The swap is undone before returning, so the one grid can be reused for every candidate
		// in Play's query.
		int n = Math.Max(Lines(c, x, y), Lines(c, x + dx, y + dy));
		(c[x, y], c[x + dx, y + dy]) = (c[x + dx, y + dy], c[x, y]);
		return n;
	}

	/// <summary>-1 without a line of three through (x, y), else the block cells in its lines.</summary>
	private static int Lines(int[,] c, int x, int y)
	{
		// Starts at -1 so that "no line" ranks below a line that covers no block cell. Math.Max
		// below turns that -1 into 0 at the first line found.
		int found = -1;
		foreach ((int dx, int dy) in new[] { (1, 0), (0, 1) })
		{
			// a and b count same-coloured cells ahead of and behind (x, y); a + b >= 2 means a run
			// of at least three. Example: (3, 3) with equal colours at x = 1 and 2 gives a = 0, b
			// = 2. Cells 1..3 are counted, and x = 2 and 3 are in the block area, so it adds 2.
			int a = 0, b = 0;
			while (Colour(c, x + dx * (a + 1), y + dy * (a + 1)) == c[x, y]) a++;
			while (Colour(c, x - dx * (b + 1), y - dy * (b + 1)) == c[x, y]) b++;
			if (a + b >= 2)
			{
				found = Math.Max(found, 0) + Enumerable.Range(-b, a + b + 1).Count(i => x + dx * i is >= 2 and <= 4 && y + dy * i is 3 or 4);
			}
		}
		return found;
	}

	/// <summary>
	/// Off the grid this gives -2. Lines therefore ends a run at the edge, and Gain rejects a swap
	/// past it.
	/// </summary>
	private static int Colour(int[,] c, int x, int y) => x >= 0 && y >= 0 && x < c.GetLength(0) && y < c.GetLength(1) ? c[x, y] : -2;

	/// <summary>
	/// Reaches the wheel's controller through the scene controller, with no need to open the wheel
	/// scene first.
	/// </summary>
	private static LuckyWheelController Wheel(Session s) => Scenes(s).GetLuckyWheelScene()._components._goWheel.GetComponent<LuckyWheelController>();

	// ========== whole flows played through the host

	[Fact]
	public void GameOverAfterAWinCountsUpFillsTheStarsSavesTheBestAndOpensTheNextLevel()
	{
		// With "rated" set, no rate window comes between game over and the next level.
		Session s = Start("{'rated': 1}");
		s.Run("seed 1");
		s.StartLevel(1);
		string screen = Play(s);
		Assert.Contains("_goFntTitle: Level complete\n_goFntLevel: Level 1", screen);
		// Samples the score every 0.25 s for 6 s; the values must never fall and must take more
		// than three distinct values.
		int[] shown = Enumerable.Range(0, 24).Select(i => Score(s.Run("wait 0.25"))).ToArray();
		int score = shown.Last();
		Assert.Equal(shown.OrderBy(v => v), shown);
		Assert.True(shown.Distinct().Count() > 3, "the score counts up");
		Assert.Contains("_goFntBestScoreLabel: New best score!", s.Host.Screen());
		Assert.Equal(new[] { 1f, 1f, 1f }, Fills(s));
		// The score is saved as a string and the next level opens with "1" as its score.
		Assert.Equal((score.ToString(), 3, "1"), (PlayerPrefs.GetString("levelScore1"), PlayerPrefs.GetInt("levelStars1"), PlayerPrefs.GetString("levelScore2")));
		// The first three-star win shows the reward window, which has to be tapped away before the
		// next button.
		screen = s.Run("tap _goWinWindow\nwait 1\ntap _goBtnNextOrRestart\nwait 3");
		Assert.Contains("scene: _eSceneLevel\n", screen);
		Assert.Contains("_goFntTitle: Level 2", screen);
	}

	[Fact]
	public void GameOverAfterALossShowsFailedKeepsTheBestAndRestarts()
	{
		Session s = Start("{'levelScore2': '500', 'levelStars2': 2, 'rules1': 1}");
		s.StartLevel(2);
		// Only waits are run, so level 2 (60 on its counter, see below) ends failed with a score
		// of 0.
		string screen = s.Run("wait 66");
		Assert.Contains("_goFntTitle: Level failed", screen);
		Assert.Contains("_goFntScore: 0\n_goFntScoreLabel: Score\n_goFntBestScore: 500\n_goFntBestScoreLabel: Best score", screen);
		// The best of 500 and its 2 stars stay, and level 3 stays locked (an empty string).
		Assert.Equal(("500", 2, ""), (PlayerPrefs.GetString("levelScore2"), PlayerPrefs.GetInt("levelStars2"), PlayerPrefs.GetString("levelScore3")));
		Assert.Contains("scene: _eSceneGame\n", s.Run("tap _goBtnNextOrRestart\nwait 3"));
		Assert.Contains("_goFntMovesOrTime: 60", s.Host.Screen());
	}

	[Fact]
	public void FirstThreeStarWinGrantsABoosterThenTheRateWindowOpensTheStore()
	{
		// With no prefs this is the first three-star win and the game is not yet rated, so both
		// the reward window and the rate window follow.
		Session s = Start();
		s.Run("seed 1");
		s.StartLevel(1);
		Play(s);
		string screen = s.Run("wait 6");
		// The second line of the dump lists the buttons, with the win window among them.
		Assert.Contains("_goWinWindow", screen.Split('\n')[1]);
		Assert.Contains("_goTopLabel: You won\n_goCount: 1x", screen);
		Assert.Equal(1, PlayerPrefs.GetInt("bonusMove") + PlayerPrefs.GetInt("bonusAxe") + PlayerPrefs.GetInt("bonusRandom"));
		screen = s.Run("tap _goWinWindow\nwait 1");
		Assert.DoesNotContain("_goWinWindow", screen);
		Assert.Contains("_goStoreHeader: Rate us", screen);
		// A four-star rating opens the store and closes the window; the three-star case below only
		// thanks.
		screen = s.Run("tap 4._goStoreStars\nwait 1.5");
		Assert.Contains("OpenURL market://details?id=", s.Output.ToString());
		Assert.DoesNotContain("_goStoreHeader", screen);
		Assert.Equal((1, 4), (PlayerPrefs.GetInt("rated"), PlayerPrefs.GetInt("ratedStars")));
	}

	[Fact]
	public void WinningLevelThreeOpensTheWheelWhoseSpinGrantsThePrizeAndTheNextDayReminder()
	{
		Session s = Start("{'levelScore3': '1', 'rules2': 1, 'rated': 1}");
		s.Run("seed 1");
		s.StartLevel(3);
		// The two dumps are joined so that the asserts see both the end of play and the later game
		// over.
		string screen = Play(s) + s.Run("wait 8");
		Assert.Contains("_goFntTitle: Level complete", screen);
		Assert.Contains("buttons: _goWinWindow\n", screen);
		// A win on level 3 sets 1 before any spin; the spin below moves it to 2.
		Assert.Equal(1, PlayerPrefs.GetInt("firstLuckyWheel"));
		screen = s.Run("tap _goWinWindow\nwait 3");
		Assert.Contains("scene: _eSceneLuckyWheel", screen);
		Assert.Contains("_goFirstSpinText", screen);
		// Read before the spin, so the +3 check does not depend on the earlier reward.
		int axes = PlayerPrefs.GetInt("bonusAxe");
		screen = s.Run("tap _goBtnSpin\nwait 9");
		// The first spin's forced sector, 292.5..337.5, is three axes.
		Assert.InRange(Wheel(s).transform.eulerAngles.z, 292.5f, 337.5f);
		Assert.Contains("_goCount: 3x", screen);
		Assert.Equal(axes + 3, PlayerPrefs.GetInt("bonusAxe"));
		Assert.Equal(2, PlayerPrefs.GetInt("firstLuckyWheel"));
		// DailyTimer holds seconds since 1970. It must be 86000 to 86400 s (about one day) ahead
		// of the clock, which leaves slack for the run's own time.
		Assert.InRange(PlayerPrefs.GetInt("DailyTimer") - (DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds, 86000, 86400);
		Assert.Contains("Notification", s.Output.ToString());
		Assert.Contains("scene: _eSceneMenu", s.Run("touch\nwait 3"));
		// A fresh session on the same prefs: with the timer a day ahead, start stays on the menu
		// and the wheel is only offered as a button.
		screen = new Session(s.Prefs).Run("wait 3");
		Assert.Contains("scene: _eSceneMenu", screen);
		Assert.Contains("_goBtnLuckyWheel", screen);
	}

	// ========== single rules, set up directly

	[Theory]
	[InlineData(true, 75, 0.5f, 0f, 0f, 0)]
	[InlineData(true, 225, 1f, 0.5f, 0f, 1)]
	[InlineData(true, 375, 1f, 1f, 0.5f, 2)]
	[InlineData(true, 450, 1f, 1f, 1f, 3)]
	[InlineData(false, 400, 0f, 0f, 0f, 0)]
	public void StarsFillByTheLevelsScoresAndPopWhenFull(bool win, int score, float first, float second, float third, int popped)
	{
		// Level 1 gives its stars at 150, 300 and 450.
		Session s = Start("{'rated': 1, 'levelStars1': 3}");
		s.Run("wait 3");
		// The stars passed equal the expected pops. "levelStars1" is already 3, so no reward
		// window opens over the stars.
		GameOver(s, 1, win, score, popped);
		Assert.Equal(new[] { first, second, third }, Fills(s));
		SceneGameOverComponents c = Scenes(s).GetGameOverScene()._components;
		// A popped star is one whose background is scaled to zero. Example: 225 is past 150 and
		// halfway to 300, so it gives fills 1, 0.5, 0 and one pop.
		Assert.Equal(popped, new[] { c._goSprStar1Bg, c._goSprStar2Bg, c._goSprStar3Bg }.Count(o => o.transform.localScale == Vector3.zero));
	}

	[Theory]
	[InlineData("{'levelScore1': '500', 'levelStars1': 3, 'levelScore2': '700'}", 1, true, 600, 3, "600", 3, "700", 0, "New best score!")]
	[InlineData("{'levelScore1': '1000', 'levelStars1': 2}", 1, true, 400, 2, "1000", 2, "1", 0, "BestScore: 1000")]
	[InlineData("{'levelScore1': '1'}", 1, false, 100, 0, "100", 0, "", 0, "New best score!")]
	[InlineData("{'levelScore12': '1'}", 12, true, 1300, 3, "1300", 3, "", 1, "New best score!")]
	public void OnlyABetterScoreIsSavedTheNextLevelUnlocksOnceAndOnlyAFirstThreeStarWinRewards(string prefs, int level, bool win,
		int score, int stars, string saved, int savedStars, string next, int boosters, string shown)
	{
		// Adds "rated": 1 to the row's prefs, e.g. "{'levelScore1': '1'}" becomes "{'levelScore1':
		// '1', 'rated': 1}"; the second Replace covers "{}".
		Session s = Start(prefs.Replace("}", ", 'rated': 1}").Replace("{, ", "{"));
		s.Run("wait 3");
		string screen = GameOver(s, level, win, score, stars);
		Assert.Contains(shown, screen);
		// A lower score keeps the old best (1000 stays) and a loss still saves a better score (100
		// over 1). A win sets the next level's score to "1" only when none is saved (700 stays),
		// and level 12 writes no next level.
		Assert.Equal((saved, savedStars, next, boosters), (PlayerPrefs.GetString("levelScore" + level), PlayerPrefs.GetInt("levelStars" + level),
			PlayerPrefs.GetString("levelScore" + (level + 1)), PlayerPrefs.GetInt("bonusMove") + PlayerPrefs.GetInt("bonusAxe") + PlayerPrefs.GetInt("bonusRandom")));
		// The "You won" reward shows exactly when a booster was granted.
		Assert.Equal(boosters == 1, screen.Contains("_goTopLabel: You won"));
	}

	[Fact]
	public void ARestartAfterTheRewardPlaysWithTheSavedBoosters()
	{
		Session s = Start("{'rated': 1, 'rules0': 1}");
		s.StartLevel(1);
		// Win, take the reward, restart level 1 from game over and close the goal window before
		// using boosters.
		GameOver(s, 1, true, 200, 3, "wait 6\ntap _goWinWindow\nwait 1\ntap _goBtnRestartOrHome\nwait 3\ntap _goWindowGoal\nwait 2");
		Assert.Equal(1, PlayerPrefs.GetInt("bonusMove") + PlayerPrefs.GetInt("bonusAxe") + PlayerPrefs.GetInt("bonusRandom"));
		s.Run("tap _goBtnAxe\nclick 0 0\nwait 3\ntap _goBtnMove\nwait 1\ntap _goBtnRandom\nwait 3");
		// The one granted booster is spent; taps on the types that have none leave the total at 0.
		Assert.Equal(0, PlayerPrefs.GetInt("bonusMove") + PlayerPrefs.GetInt("bonusAxe") + PlayerPrefs.GetInt("bonusRandom"));
	}

	[Fact]
	public void LeavingBeforeTheCountEndsKeepsTheNextLevelsOwnBest()
	{
		Session s = Start("{'rated': 1, 'rules0': 1, 'levelScore1': '900', 'levelScore2': '400'}");
		s.StartLevel(1);
		// Next is tapped while the score still counts; the scene is gone before the count ends.
		GameOver(s, 1, true, 200, 1, "wait 2\ntap _goBtnNextOrRestart\nwait 3");
		// A 500 on level 2 still shows a new best, so its 400 was not overwritten by the
		// interrupted game over.
		Assert.Contains("New best score!", GameOver(s, 2, true, 500, 1));
		Assert.Equal("500", PlayerPrefs.GetString("levelScore2"));
	}

	[Theory]
	[InlineData(true, 1, "_goBtnNextOrRestart", "_eSceneLevel")]
	[InlineData(true, 1, "_goBtnRestartOrHome", "_eSceneGame")]
	[InlineData(true, 1, "_goBtnLevels", "_eSceneSelectLevel")]
	[InlineData(true, 12, "_goBtnNextOrRestart", "_eSceneGame")]
	[InlineData(false, 1, "_goBtnNextOrRestart", "_eSceneGame")]
	[InlineData(false, 1, "_goBtnRestartOrHome", "_eSceneMenu")]
	public void GameOverButtonsLeadToTheNextLevelOrARestartOrHome(bool win, int level, string button, string scene)
	{
		Session s = Start("{'rated': 1, 'rules0': 1}");
		s.StartLevel(1);
		// A win passes one star and a loss none; level 12's next button restarts the game,
		// matching the empty next-level save above.
		string screen = GameOver(s, level, win, 200, win ? 1 : 0, "wait 6\ntap " + button + "\nwait 3");
		Assert.Contains("scene: " + scene + "\n", screen);
	}

	[Fact]
	public void RateWindowFollowsEachGameOverUntilRatedAndLowRatingsOnlyThank()
	{
		Session s = Start();
		s.Run("wait 3");
		Assert.Contains("_goStoreHeader: Rate us", GameOver(s, 1, true, 200, 1));
		// Closing with the button leaves "rated" at 0, so the window returns at the next game
		// over.
		string screen = s.Run("tap _goStoreBtn\nwait 1");
		Assert.DoesNotContain("_goStoreHeader", screen);
		Assert.Equal(0, PlayerPrefs.GetInt("rated"));
		s.Run("tap _goBtnLevels\nwait 3");
		Assert.Contains("_goStoreHeader: Rate us", GameOver(s, 1, false, 100, 0));
		// Three stars only thank: the thanks goes within 2.5 s, no URL opens, and the rating is
		// saved, which keeps the window off from then on.
		screen = s.Run("tap 3._goStoreStars\nwait 1");
		Assert.Contains("_goStoreThanks: Thank you", screen);
		Assert.DoesNotContain("_goStoreHeader", screen);
		Assert.DoesNotContain("_goStoreThanks", s.Run("wait 2.5"));
		Assert.DoesNotContain("OpenURL", s.Output.ToString());
		Assert.Equal((1, 3), (PlayerPrefs.GetInt("rated"), PlayerPrefs.GetInt("ratedStars")));
		s.Run("tap _goBtnLevels\nwait 3");
		Assert.DoesNotContain("_goStore", GameOver(s, 1, true, 200, 1));
	}

	[Fact]
	public void WheelGrantsThePrizeOfTheSectorItStopsIn()
	{
		Session s = Start();
		// A fresh session is enough: the wheel is turned by setting its angle and calling Bonus
		// directly.
		LuckyWheelController wheel = Wheel(s);
		// Sectors of 45 degrees from -22.5: random 1, moves 3, axe 1, random 3, moves 1, axe 2, moves 2, axe 3.
		var sectors = new (float angle, string prize, int count)[]
		{
			(0f, "bonusRandom", 1), (22.49f, "bonusRandom", 1), (22.51f, "bonusMove", 3), (67.51f, "bonusAxe", 1), (112.51f, "bonusRandom", 3),
			(157.51f, "bonusMove", 1), (202.51f, "bonusAxe", 2), (247.51f, "bonusMove", 2), (292.51f, "bonusAxe", 3), (337.49f, "bonusAxe", 3),
			(337.51f, "bonusRandom", 1),
		};
		// Angles 0.01 either side of each 22.5 + 45k boundary check the edges. 337.51 wraps into
		// the same sector as 0.
		foreach ((float angle, string prize, int count) in sectors)
		{
			int before = PlayerPrefs.GetInt(prize);
			wheel.transform.eulerAngles = new Vector3(0, 0, angle);
			wheel.Bonus();
			// The angle is in the tuple so that a failure names it.
			Assert.Equal((angle, before + count), (angle, PlayerPrefs.GetInt(prize)));
			// GetTypeWon codes the prize as axe 0, moves 1, random 2.
			Assert.Equal(prize == "bonusAxe" ? 0 : prize == "bonusMove" ? 1 : 2, wheel.GetTypeWon());
		}
	}

	[Fact]
	public void AnUnusedFirstSpinOpensTheWheelAtStart()
	{
		string screen = Start("{'firstLuckyWheel': 1}").Run("wait 3");
		Assert.Contains("scene: _eSceneLuckyWheel\n", screen);
		Assert.Contains("_goFirstSpinText", screen);
	}

	/// <summary>The daily wheel opens at start once the saved next-day time has come; not before (see the level 3 test).</summary>
	[Fact]
	public void DailySpinClosesOnlyAfterThePrizeAndRemindsOnlyOncePerDay()
	{
		// A DailyTimer of 1000 s after 1970 is long past, so the daily wheel opens at start.
		Session s = Start("{'firstLuckyWheel': 2, 'DailyTimer': 1000}");
		// A touch and back within 3 s of spinning leave the wheel scene open, and no reminder has
		// been sent yet.
		Assert.Contains("scene: _eSceneLuckyWheel", s.Run("seed 2\nwait 3\ntap _goBtnSpin\nwait 3\ntouch\nback\nwait 1"));
		Assert.DoesNotContain("Notification", s.Output.ToString());
		Assert.Contains("_goCount", s.Run("wait 7"));
		int timer = PlayerPrefs.GetInt("DailyTimer");
		Assert.True(timer > 1000);
		Assert.Contains("scene: _eSceneMenu", s.Run("touch\nwait 3"));
		// A second spin from the menu button leaves the timer unchanged and sends no second
		// reminder.
		Assert.Contains("scene: _eSceneLuckyWheel", s.Run("tap _goBtnLuckyWheel\nwait 3\ntap _goBtnSpin\nwait 10"));
		Assert.Equal(timer, PlayerPrefs.GetInt("DailyTimer"));
		Assert.Single(s.Output.ToString().Split('\n'), l => l.StartsWith("Notification"));
	}
}
