using System;
using UnityEngine;

/// <summary>
/// Target of every tk2dUIItem: routes a click by the button object's name, the field name of the button in
/// its scene's components holder, within the scene shown. The device back key and the back buttons go to
/// ScenesController.CallPrewiousScene. Clicks and the back key are ignored while input is disabled.
/// </summary>
public class ButtonController : MonoBehaviour
{
	private AppController _appController;
	private ScenesController _scrScenes;
	private bool _bEnableInput;

	public void Init(AppController _controller)
	{
		_appController = _controller;
		_scrScenes = _controller.GetSceneController();
		_bEnableInput = true;
	}

	public void SetEnableInput(bool _bEnable)
	{
		_bEnableInput = _bEnable;
	}

	void Update()
	{
		if (_bEnableInput && Input.GetKeyDown(KeyCode.Escape))
		{
			_scrScenes.CallPrewiousScene();
		}
	}

	void OnClick(tk2dUIItem _item)
	{
		if (!_bEnableInput) return;

		switch (_scrScenes.GetActualScene())
		{
		case eScenes._eSceneMenu:
			clickMenu(_item);
			break;
		case eScenes._eSceneSelectLevel:
			clickSelectLevel(_item);
			break;
		case eScenes._eSceneLevel:
			clickLevel(_item);
			break;
		case eScenes._eSceneGame:
			clickGame(_item);
			break;
		case eScenes._eSceneGamePause:
			clickGamePause(_item);
			break;
		case eScenes._eSceneGameOver:
			clickGameOver(_item);
			break;
		case eScenes._eSceneLuckyWheel:
			if (_item.gameObject.name == "_goBtnSpin") _scrScenes.GetLuckyWheelScene().SpinWheel();
			break;
		default:
			// Instructions and About
			if (_item.gameObject.name == "_goBtnBack") _scrScenes.CallPrewiousScene();
			break;
		}
	}

	private void clickMenu(tk2dUIItem _item)
	{
		SceneMenu _scrMenu = _scrScenes.GetMenuScene();
		switch (_item.gameObject.name)
		{
		case "_goBtnPlay": _scrScenes.SetSceneSelectLevels(); break;
		case "_goBtnMusic": switchMusic(_item); break;
		case "_goBtnInstructions": _scrScenes.SetSceneInstruction(); break;
		case "_goBtnAbout": _scrScenes.SetSceneAbout(); break;
		case "_goBtnQuit": _scrMenu.ShowQuit(); break;
		case "_goBtnQuitYes": Application.Quit(); break;
		case "_goBtnQuitNo": _scrMenu.HideQuit(); break;
		case "_goBtnLuckyWheel": _scrScenes.SetSceneLuckyWheel(); break;
		}
	}

	/// <summary>
	/// The level buttons ("N.BtnLevel"), page markers ("N.set") and arrows are instantiated by the scene.
	/// </summary>
	private void clickSelectLevel(tk2dUIItem _item)
	{
		SceneSelectLevel _scrSelect = _scrScenes.GetSelectLevelScene();
		string _sName = _item.gameObject.name;
		ButtonLevel _scrLevel = _item.GetComponent<ButtonLevel>();
		if (_sName == "_goBtnBack")
		{
			_scrScenes.CallPrewiousScene();
		}
		else if (_sName == "LeftArrow")
		{
			_scrSelect.PlayAudio();
			_scrSelect.PreviousLevelSet();
		}
		else if (_sName == "RightArrow")
		{
			_scrSelect.PlayAudio();
			_scrSelect.NextLevelSet();
		}
		else if (_sName.EndsWith(".set"))
		{
			_scrSelect.MoveToLevelSet(_item);
		}
		else if (_scrLevel != null && _scrLevel.IsUnlocked())
		{
			_scrScenes.SetSceneLevel(_scrLevel.GetLevel());
		}
	}

	private void clickLevel(tk2dUIItem _item)
	{
		switch (_item.gameObject.name)
		{
		case "_goBtnBack":
			_scrScenes.CallPrewiousScene();
			break;
		case "_goBtnPlay":
			_appController.GetMusicController().PlayGame();
			_scrScenes.SetSceneGame(TmpData._sLevelPath);
			break;
		}
	}

	/// <summary>
	/// The goal and rules windows close on a tap.
	/// </summary>
	private void clickGame(tk2dUIItem _item)
	{
		SceneGame _scrGame = _scrScenes._scrSceneGame;
		switch (_item.gameObject.name)
		{
		case "_goBtnPause": _scrScenes.SetSceneGamePause(); break;
		case "_goBtnAxe": _scrGame.BonusAxe(); break;
		case "_goBtnMove": _scrGame.BonusMove(); break;
		case "_goBtnRandom": _scrGame.BonusRandom(); break;
		case "_goWindowGoal": _scrScenes.HideSceneLevelGoals(); break;
		case "_goWindowRules": _scrGame.HideRules(); break;
		}
	}

	/// <summary>
	/// The back button leaves the level after the confirm window, like the menu's Quit; the pause button
	/// and the back key resume.
	/// </summary>
	private void clickGamePause(tk2dUIItem _item)
	{
		SceneGamePause _scrPause = _scrScenes.GetGamePauseScene();
		switch (_item.gameObject.name)
		{
		case "_goBtnPause":
			_scrScenes.CallPrewiousScene();
			break;
		case "_goBtnBack":
			_scrPause.SetRestart(false);
			_scrPause.ShowConfirmationWindow();
			break;
		case "_goBtnRestart":
			_scrPause.SetRestart(true);
			_scrPause.ShowConfirmationWindow();
			break;
		case "_goBtnConfirmNo":
			_scrPause.HideConfirmationWindow();
			break;
		case "_goBtnConfirmYes":
			_scrPause.HideConfirmationWindow();
			if (_scrPause.IsRestart())
			{
				_scrScenes.SetSceneGameRestart(true);
			}
			else
			{
				_appController.GetMusicController().PlayMenu();
				_scrScenes.SetSceneHomeFromGame();
			}
			break;
		case "_goBtnMusic": switchMusic(_item); break;
		case "_goBtnInstructions": _scrScenes.SetSceneInstruction(); break;
		case "_goBtnAbout": _scrScenes.SetSceneAbout(); break;
		}
	}

	/// <summary>
	/// After a win with a next level: next level's preview and restart; otherwise restart and the menu.
	/// The reward window and the mask close the reward, else the rate window; the store stars rate.
	/// </summary>
	private void clickGameOver(tk2dUIItem _item)
	{
		SceneGameOver _scrOver = _scrScenes.GetGameOverScene();
		bool _bNext = _scrOver.IsWinLevel() && TmpData._iLevelId < TmpData._iTotalLevels;
		switch (_item.gameObject.name)
		{
		case "_goBtnNextOrRestart":
			if (_bNext) nextLevel(); else restartLevel();
			break;
		case "_goBtnRestartOrHome":
			if (_bNext) restartLevel(); else home();
			break;
		case "_goBtnLevels":
			_appController.GetMusicController().PlayMenu();
			_scrScenes.SetSceneHomeFromGame();
			break;
		case "_goWinWindow":
		case "_goMask":
			if (_scrOver.IsRewardShown()) _scrOver.HideReward(); else _scrOver.RateHide();
			break;
		case "_goStoreBtn":
			_scrOver.RateHide();
			break;
		default:
			if (Array.IndexOf(_scrOver._components._goStoreStars, _item.gameObject) >= 0) _scrOver.Rate(_item);
			break;
		}
	}

	private void nextLevel()
	{
		_scrScenes.FreeGame();
		_appController.GetMusicController().PlayMenu();
		_scrScenes.SetSceneLevel(TmpData._iLevelId + 1);
	}

	private void restartLevel()
	{
		_appController.GetMusicController().PlayGame();
		_scrScenes.SetSceneGameRestart(false);
	}

	private void home()
	{
		_scrScenes.FreeGame();
		_appController.GetMusicController().PlayMenu();
		_scrScenes.SetActualScene(eScenes._eSceneMenu, _scrScenes.GetMenuScene(), _scrScenes.GetGameOverScene());
	}

	/// <summary>
	/// The menu's and the pause's music button: the saved setting and the button's sprite.
	/// </summary>
	private void switchMusic(tk2dUIItem _item)
	{
		_item.GetComponent<ButtonFuncion>().ChangeButtonMusicSprite(_appController.GetMusicController().SwitchMusic());
	}
}
