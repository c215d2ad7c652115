/*
 * Checks the level select, level preview, saved progress and level files through a Session and by
 * reading scene objects directly. The screen helpers parse the text the host prints: Numbers
 * collects the _goFntNumber lines, LevelButtons counts the .BtnLevel names on the buttons line,
 * and PreviewCells counts QuickViewTile objects that are active and drawn. Unlocked levels come
 * from levelScore keys in the seeded prefs, and the select shows pages of nine and then three
 * levels. Level files are also loaded straight through the ConfigManager, and the editor's export
 * is checked against its name and key.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Level select, level preview, saved level progress, level files and the level export.</summary>
public class LevelTests
{
	/// <summary>
	/// Leaves the menu for the level select; the waits let each scene finish appearing.
	/// </summary>
	private const string MENU_TO_SELECT = "wait 3\ntap _goBtnPlay\nwait 3";

	/// <summary>The level numbers shown on the page in view (a locked level shows its lock, no number).</summary>
	private static string Numbers(string screen)
	{
		// Substring(14) drops the 14-character "_goFntNumber: " prefix, leaving the number.
		return string.Join(" ", screen.Split('\n').Where(l => l.StartsWith("_goFntNumber: ")).Select(l => l.Substring(14)));
	}

	private static int LevelButtons(string screen)
	{
		// First throws if the screen has no buttons line; only names ending in .BtnLevel are
		// counted, so arrows and page markers are skipped.
		return screen.Split('\n').First(l => l.StartsWith("buttons:")).Split(' ').Count(w => w.EndsWith(".BtnLevel"));
	}

	/// <summary>The preview's cells drawn.</summary>
	private static int PreviewCells()
	{
		// Goes over every host object and counts a tile only when it is active in the hierarchy
		// and its renderer is enabled, so hidden tiles are left out.
		return UnityEngine.Host.Objects.Select(o => o.GetComponent<QuickViewTile>()).Count(t => t != null && t.gameObject.activeInHierarchy && t.GetRenderer().enabled);
	}

	private static ButtonLevel[] LevelButtonsByLevel(Session s)
	{
		// Buttons in the order of the scene's list, which the test below checks runs from level 1
		// to 12.
		return s.Host.App.GetSceneController().GetSelectLevelScene()._components._goBtnLevels.Select(b => b.GetComponent<ButtonLevel>()).ToArray();
	}

	[Fact]
	public void LevelSelectPagesBySwipeArrowsAndMarkersAndGoesBack()
	{
		// Level 10 reached: the select opens on its page, the second (levels 10 to 12).
		var s = new Session("{\"levelScore10\": \"1\"}");
		string screen = s.Run(MENU_TO_SELECT);
		Assert.Contains("scene: _eSceneSelectLevel", screen);
		Assert.Contains("1.set 2.set", screen);
		Assert.Equal(3, LevelButtons(screen));
		// Level 10 is the only number on page two, since 11 and 12 have no saved score.
		Assert.Equal("10", Numbers(screen));

		screen = s.Run("tap LeftArrow\nwait 2");
		// Page one holds nine level buttons, of which only level 1 shows a number.
		Assert.Equal(9, LevelButtons(screen));
		Assert.Equal("1", Numbers(screen));
		Assert.Equal("10", Numbers(s.Run("tap RightArrow\nwait 2")));
		// A right fling shows the previous page and a left fling the next, like the arrows.
		Assert.Equal("1", Numbers(s.Run("fling right\nwait 2")));
		Assert.Equal("10", Numbers(s.Run("fling left\nwait 2")));
		Assert.Equal("1", Numbers(s.Run("tap 1.set\nwait 2")));
		Assert.Equal("10", Numbers(s.Run("tap 2.set\nwait 2")));

		Assert.Contains("scene: _eSceneMenu", s.Run("tap _goBtnBack\nwait 3"));
	}

	[Fact]
	public void PagingStopsAtTheFirstAndLastPageAndMarksThePageShown()
	{
		var s = new Session();
		// A fresh session opens on page one, where the left arrow and a right fling change
		// nothing.
		Assert.Equal("1", Numbers(s.Run(MENU_TO_SELECT + "\ntap LeftArrow\nwait 2\nfling right\nwait 2")));
		Assert.Equal(3, LevelButtons(s.Run("tap RightArrow\nwait 2\nfling left\nwait 2\ntap RightArrow\nwait 2")));
		// The marker of the page in view is at full scale, the other at 0.7.
		float[] marks = new[] { "1.set", "2.set" }.Select(n => UnityEngine.Host.Objects.First(o => o.name == n).transform.localScale.x).ToArray();
		Assert.Equal(new[] { 0.7f, 1f }, marks);
		// The back key leads to the menu too.
		Assert.Contains("scene: _eSceneMenu", s.Run("back\nwait 3"));
	}

	[Fact]
	public void LevelPreviewShowsTitleAndLayoutAndPlayStartsTheLevel()
	{
		var s = new Session("{\"levelScore6\": \"1\"}");
		// A locked level's button does nothing.
		Assert.Contains("scene: _eSceneSelectLevel", s.Run(MENU_TO_SELECT + "\ntap 2.BtnLevel\nwait 3"));

		// Level 6 is unlocked by its seeded key, so its button opens the preview.
		string screen = s.Run("tap 6.BtnLevel\nwait 3");
		Assert.Contains("scene: _eSceneLevel", screen);
		Assert.Contains("_goFntTitle: Level 6", screen);
		// 8 x 8 with 12 holes.
		Assert.Equal(52, PreviewCells());

		screen = s.Run("tap _goBtnBack\nwait 3\ntap 1.BtnLevel\nwait 3");
		Assert.Contains("_goFntTitle: Level 1", screen);
		// Level 1 is 7 by 7, as the board size checked after play shows, with all 49 cells drawn.
		Assert.Equal(49, PreviewCells());

		screen = s.Run("tap _goBtnPlay\nwait 3");
		Assert.Contains("scene: _eSceneGame", screen);
		Assert.Contains("_goGoals: Reach 150 points", screen);
		Assert.Equal(new[] { 7, 7 }, new[] { s.Colours().GetLength(0), s.Colours().GetLength(1) });
		// Playing stores the path of the chosen level file.
		Assert.Equal("Stage_00/levels1", TmpData._sLevelPath);
	}

	[Fact]
	public void ALevelOpensWhenItsSavedScoreIsAboveZero()
	{
		// Level 7's "0" keeps it locked like the absent 2 and 4, while level 1 opens with no key.
		var s = new Session("{\"levelScore3\": \"1\", \"levelScore5\": \"250\", \"levelStars5\": 2, \"levelScore7\": \"0\"}");
		s.Run(MENU_TO_SELECT);
		ButtonLevel[] buttons = LevelButtonsByLevel(s);
		Assert.Equal(Enumerable.Range(1, 12), buttons.Select(b => b.GetLevel()));
		Assert.Equal(new[] { 1, 3, 5 }, buttons.Where(b => b.IsUnlocked()).Select(b => b.GetLevel()));
		Assert.Equal(new[] { 2, 4, 6, 7, 8, 9, 10, 11, 12 }, buttons.Where(b => b._goLock.activeSelf).Select(b => b.GetLevel()));
		// buttons[4] is level 5, whose 2 saved stars light the second star but not the third.
		Assert.True(buttons[4]._goStar2.activeSelf);
		Assert.False(buttons[4]._goStar3.activeSelf);

		// Progress saved while away shows when the select is shown again.
		s.Run("back\nwait 3");
		// Saving level 2 directly with score "1" unlocks it on the next visit to the select.
		Data.SaveLevelScore(2, "1", 0);
		Assert.Equal("1 2 3 5", Numbers(s.Run("tap _goBtnPlay\nwait 3")));
	}

	[Fact]
	public void LoadingALevelFileFillsSizesCellsModesAndThresholds()
	{
		ConfigManager config = new Session().Host.App.GetConfigManager();
		LevelConfig level = config.loadLevelWithPath("Stage_00/levels6", false);
		// Level 6 is 8 by 8 with 5 jewel colours, a moves level of 15 moves.
		Assert.Equal((8, 8, 5), (level._iTOTAL_COLS, level._iTOTAL_ROWS, level._iTotalColors));
		Assert.True(level._bModeMoves);
		Assert.False(level._bModeTime || level._bModeBlocks || level._bModeEscape || level._bModeDownfall);
		Assert.Equal((15, 300, 600, 900), (level._iMoves, level._iScoreMinimum, level._iScoreMedium, level._iScoreMaximum));
		// Top row first: the top-left corner is a hole.
		Assert.Equal(-1, level._iGameWorld[0]);
		// The 12 negative cells are the holes, matching the 52 preview cells of 8 x 8.
		Assert.Equal(12, level._iGameWorld.Count(c => c < 0));

		int[] modes = new int[5];
		// Every level file needs arrays of cols times rows, rising thresholds and exactly one
		// mode, with a positive time for the time mode and positive moves otherwise.
		for (int n = 1; n <= TmpData._iTotalLevels; n++)
		{
			level = config.loadLevelWithPath("Stage_00/levels" + n, false);
			int cells = level._iTOTAL_COLS * level._iTOTAL_ROWS;
			Assert.All(new[] { level._iGameWorld, level._iGameJewels, level._iGameJewelBonus, level._iGameJewelExtra }, a => Assert.Equal(cells, a.Length));
			Assert.True(level._iScoreMinimum < level._iScoreMedium && level._iScoreMedium < level._iScoreMaximum, "thresholds of level " + n);
			bool[] flags = { level._bModeMoves, level._bModeTime, level._bModeBlocks, level._bModeEscape, level._bModeDownfall };
			Assert.Equal(1, flags.Count(f => f));
			// Counts levels per mode by the index of the single flag; the check after the loop
			// requires each of the five modes at least once.
			modes[System.Array.IndexOf(flags, true)]++;
			Assert.True(level._bModeTime ? level._iTime > 0 : level._iMoves > 0, "limit of level " + n);
		}
		Assert.DoesNotContain(0, modes);
	}

	[Fact]
	public void ExportLevelJsonReturnsTheLevelEncrypted()
	{
		var s = new Session();
		GameEditor editor = new GameObject("GameEditor").AddComponent<GameEditor>();
		editor._appController = s.Host.App;
		editor.Init();

		string first = editor.ExportLevelJSON("first");
		Assert.NotEmpty(first);
		// The export is Base64, and its decoded text must show neither the field name nor the
		// level name.
		string bytes = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(first));
		Assert.DoesNotContain("_sLevelName", bytes);
		Assert.DoesNotContain("first", bytes);
		Assert.NotEqual(first, editor.ExportLevelJSON("second"));
		// The export for an empty name also differs from the first.
		Assert.NotEqual(first, editor.ExportLevelJSON(""));

		// Changing the app's _sSecurity key changes the output for the same name, so the export
		// depends on that key.
		s.Host.App.GetConfigApp()._sSecurity = "another key";
		Assert.NotEqual(first, editor.ExportLevelJSON("first"));
	}
}
