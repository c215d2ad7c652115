/*
 * Checks the app around the levels: the start menu and its music, the instruction and about
 * scenes, the music switch and how it is saved in the prefs file and read by a second GameHost,
 * the quit prompt and the back key. Most tests read the screen dump; the music tests also look at
 * the App's AudioSource and at the switch sprite's name.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class AppShellTests
{
	/// <summary>
	/// Tests end this with "\n", so the menu must show exactly these buttons.
	/// </summary>
	private const string MENU = "buttons: _goBtnPlay _goBtnMusic _goBtnInstructions _goBtnAbout _goBtnQuit";

	private static AudioSource Music(GameHost host)
	{
		return host.App.GetComponent<AudioSource>();
	}

	private static string MusicSprite(GameObject button)
	{
		// The sprite name shows the switch state, IMG_musicon or IMG_musicoff.
		return button.GetComponent<tk2dSprite>().CurrentSprite.name;
	}

	[Fact]
	public void StartShowsTheMenu()
	{
		Session s = new Session();
		string screen = s.Run("wait 3");
		Assert.Contains("scene: _eSceneMenu", screen);
		Assert.Contains(MENU + "\n", screen);
		Assert.True(Music(s.Host).isPlaying);
		Assert.Equal("_clipMenu", Music(s.Host).clip.name);
	}

	[Theory]
	[InlineData("_goBtnInstructions", "_eSceneInstruction", "Instructions")]
	[InlineData("_goBtnAbout", "_eSceneAbout", "About")]
	public void InstructionsAndAboutAndBack(string button, string scene, string title)
	{
		Session s = new Session();
		string screen = s.Run("wait 3\ntap " + button + "\nwait 3");
		Assert.Contains("scene: " + scene, screen);
		Assert.Contains("_goFntTitle: " + title, screen);
		// Both the back button and the back key return to the same menu.
		Assert.Contains("scene: _eSceneMenu\n" + MENU, s.Run("tap _goBtnBack\nwait 3"));
		s.Run("tap " + button + "\nwait 3");
		Assert.Contains("scene: _eSceneMenu\n" + MENU, s.Run("back\nwait 3"));
	}

	[Fact]
	public void MusicOffIsSavedAndKeptByTheNextRun()
	{
		Session s = new Session();
		// Fetched before the run and kept; the same object is checked after the tap.
		GameObject button = s.Host.App.GetSceneController().GetMenuScene()._components._goBtnMusic;
		s.Run("wait 3\ntap _goBtnMusic\nwait 1");
		Assert.False(Music(s.Host).isPlaying);
		Assert.Equal("IMG_musicoff", MusicSprite(button));
		// In the prefs, "music": 1 stands for music off, and 0 for on (see below).
		Assert.Contains("\"music\": 1", s.Prefs);

		// A second run on the same prefs file.
		Environment.SetEnvironmentVariable("PLAYERPREFS", s.PrefsFile);
		GameHost again = new GameHost(new StringWriter());
		again.Start();
		again.Wait(3);
		button = again.App.GetSceneController().GetMenuScene()._components._goBtnMusic;
		Assert.False(Music(again).isPlaying);
		Assert.Equal("IMG_musicoff", MusicSprite(button));
		again.Tap("_goBtnMusic");
		Assert.True(Music(again).isPlaying);
		Assert.Equal("IMG_musicon", MusicSprite(button));
		// The first session's Prefs shows the write by the second host, because both use the one
		// file.
		Assert.Contains("\"music\": 0", s.Prefs);
	}

	/// <summary>Music switched back on in the pause of a game plays the game's track, not the menu's.</summary>
	[Fact]
	public void MusicFromThePauseScreen()
	{
		Session s = new Session();
		s.Run("seed 1");
		s.StartLevel(1);
		GameObject button = s.Host.App.GetSceneController().GetGamePauseScene()._components._goBtnMusic;
		// The music switch is tapped inside the pause screen, not on the menu.
		s.Run("tap _goBtnPause\nwait 2\ntap _goBtnMusic\nwait 1");
		Assert.False(Music(s.Host).isPlaying);
		Assert.Equal("IMG_musicoff", MusicSprite(button));
		Assert.Contains("\"music\": 1", s.Prefs);
		// Resuming from the pause must go back to the game track.
		s.Run("tap _goBtnMusic\nwait 1\ntap _goBtnPause\nwait 3");
		Assert.Equal("IMG_musicon", MusicSprite(button));
		Assert.Equal("_clipGame", Music(s.Host).clip.name);
		Assert.True(Music(s.Host).isPlaying);
	}

	[Fact]
	public void QuitPrompt()
	{
		Session s = new Session();
		const string PROMPT = "_goQuitLabel: Do you really want to quit?";
		string screen = s.Run("wait 3\ntap _goBtnQuit\nwait 1");
		// The quit buttons are added to the menu's button line, not put in its place.
		Assert.Contains(MENU + " _goBtnQuitYes _goBtnQuitNo\n", screen);
		Assert.Contains(PROMPT, screen);
		screen = s.Run("tap _goBtnQuitNo\nwait 1");
		Assert.Contains(MENU + "\n", screen);
		Assert.DoesNotContain(PROMPT, screen);
		// The back key opens and closes the prompt in turn; "Quit" reaches the output only after
		// yes.
		Assert.Contains(PROMPT, s.Run("back\nwait 1"));
		Assert.DoesNotContain(PROMPT, s.Run("back\nwait 1"));
		Assert.DoesNotContain("Quit", s.Output.ToString());
		s.Run("back\nwait 1\ntap _goBtnQuitYes");
		Assert.Contains("Quit\n", s.Output.ToString());
	}

	/// <summary>Back goes to the scene's parent: select level to the menu, a game to its pause, and
	/// Instructions opened from the pause back to the pause, then to the game.</summary>
	[Fact]
	public void BackKeyFollowsTheParentScene()
	{
		Session s = new Session();
		Assert.Contains("scene: _eSceneMenu\n" + MENU, s.Run("wait 3\ntap _goBtnPlay\nwait 3\nback\nwait 3"));
		s.Run("seed 1");
		s.StartLevel(1);
		// Back in a running game opens the pause rather than leaving the level.
		Assert.Contains("scene: _eSceneGamePause", s.Run("back\nwait 2"));
		Assert.Contains("scene: _eSceneInstruction", s.Run("tap _goBtnInstructions\nwait 3"));
		Assert.Contains("scene: _eSceneGamePause", s.Run("back\nwait 3"));
		Assert.Contains("scene: _eSceneGame\n", s.Run("back\nwait 3"));
	}
}
