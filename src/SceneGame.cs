using System;
using UnityEngine;
using TMPro;

[Serializable]
public class SceneGameComponents
{
	[Header("Board and windows")]
	public GameObject _goGame;
	public GameObject _goWindowGoal;
	public GameObject _goWindowRules;

	[Header("Buttons")]
	public GameObject _goBtnPause;
	public GameObject _goBtnAxe;
	public GameObject _goBtnMove;
	public GameObject _goBtnRandom;

	[Header("Texts")]
	public GameObject _goFntScore;
	public GameObject _goFntMovesOrTime;
	public GameObject _goFntGoal;
	public GameObject _goFntBonusAxe;
	public GameObject _goFntBonusMove;
	public GameObject _goFntBonusRandom;

	[Header("Booster markers and targets read by Game")]
	public GameObject _goBonusAxeSelector;
	public GameObject _goBonusMoveSelector;
	public GameObject _goBonusMovePS;
	public GameObject _goBonusRandomSelector;
	public GameObject _goDowngfallTarget;
	public GameObject _goHappyMoment;
}

/// <summary>
/// The scene's show and hide sounds plus the board sounds that Game plays.
/// </summary>
[Serializable]
public class SceneGameSounds : SceneSounds
{
	public AudioClip _acBombCross;
	public AudioClip _acBombSpectrum;
	public AudioClip _acBooster;
	public AudioClip _acExtraMoveBooster;
	public AudioClip _acAxeBooster;
	public AudioClip _acRandomBooster;
}

/// <summary>
/// Gameplay scene: runs Game on the chosen level, keeps the HUD (score, moves or time left, the
/// goal counter, booster counts) and decides the end of the level by the level's mode.
/// </summary>
public class SceneGame : Scene
{
	public SceneGameComponents _components;
	public new SceneGameSounds _sounds = new SceneGameSounds();

	/// <summary>
	/// Moves made by the player in this level, and the score when the happy moment began.
	/// </summary>
	public int movesCounter;
	public int scoreBeforeHappy;

	private Game _scrGame;
	private WindowGoalController _scrWindowGoal;
	private WindowTutorialController _scrWindowRules;
	private TextMeshPro _fntScore, _fntMovesOrTime, _fntGoal, _fntBonusAxe, _fntBonusMove, _fntBonusRandom;

	private int _iScore;
	private int _iMovesLeft;
	private float _fTimeLeft;
	private int _iBlocksLeft;
	private int _iEscapers;
	private int _iDownfalls;
	private bool _bDownfall;
	private bool _bPaused;
	private bool _bGameOver;

	#region Standard Functions

	public override void Init(AppController _controller)
	{
		base._sounds = _sounds;
		base.Init(_controller);
		initComponents();
		initScripts();
	}

	/// <summary>
	/// Time levels count down while the board takes input.
	/// </summary>
	private void Update()
	{
		if (!IsModeTime() || _bPaused || !IsEnableControlls() || ShowInProgress() || IsTimeUp())
		{
			return;
		}
		_fTimeLeft = Mathf.Max(0f, _fTimeLeft - Time.deltaTime);
		updateTexts();
	}

	#endregion

	#region Init Functions

	private void initComponents()
	{
		_scrGame = _components._goGame.GetComponent<Game>();
		_scrWindowGoal = _components._goWindowGoal.GetComponent<WindowGoalController>();
		_scrWindowRules = _components._goWindowRules.GetComponent<WindowTutorialController>();
		_fntScore = _components._goFntScore.GetComponent<TextMeshPro>();
		_fntMovesOrTime = _components._goFntMovesOrTime.GetComponent<TextMeshPro>();
		_fntGoal = _components._goFntGoal.GetComponent<TextMeshPro>();
		_fntBonusAxe = _components._goFntBonusAxe.GetComponent<TextMeshPro>();
		_fntBonusMove = _components._goFntBonusMove.GetComponent<TextMeshPro>();
		_fntBonusRandom = _components._goFntBonusRandom.GetComponent<TextMeshPro>();
	}

	private void initScripts()
	{
		SetReverseAnimation(false);
		// The message texts come from the text table, which MessageController reads through this.
		_scrGame._gameObjects._goMessageContainer.GetComponent<MessageController>()._appController = _appController;
		_scrWindowGoal.init();
		_scrWindowRules.init();
		_components._goWindowGoal.SetActive(false);
		foreach (GameObject _goButton in new[] { _components._goBtnPause, _components._goBtnAxe, _components._goBtnMove, _components._goBtnRandom })
		{
			ButtonFuncion _scrButton = _goButton.GetComponent<ButtonFuncion>();
			_scrButton.Init();
			RegisterAnimationElement(_scrButton);
		}
		AutoSetShowElementsDelay();
		AutoSetHideElementsDelay(IsReverse());
	}

	#endregion

	#region Animation Functions

	/// <summary>
	/// Also the return from pause, so the board is released here.
	/// </summary>
	public override void Show()
	{
		Activate();
		base.Show();
		ShowAllElements();
		_scrGame.PlayShowAnim();
		_scrGame.playGame();
		_bPaused = false;
	}

	public override void Hide()
	{
		HideAllElements();
		base.Hide();
		_scrGame.PlayHideAnim();
	}

	#endregion

	#region Public Functions

	/// <summary>
	/// Builds the board of the level at the path and opens it with the goal window.
	/// </summary>
	public void StartGame(string _sLevelPath)
	{
		Activate();
		resetLevel();
		_scrGame.startGame(_sLevelPath, this);
		beginLevel(false);
	}

	/// <summary>
	/// Plays the same level again on the existing board. From pause the scene stays on screen, so the
	/// goal window animates in by itself.
	/// </summary>
	public void RestartGame(bool _bFromPause)
	{
		Activate();
		resetLevel();
		_scrGame.restart();
		beginLevel(_bFromPause);
	}

	public void GamePause()
	{
		_bPaused = true;
		_scrGame.pauseGame();
	}

	/// <summary>
	/// Closes the goal window; the first level of each mode then explains its rules.
	/// </summary>
	public void HideGoal()
	{
		_scrWindowGoal.Hide();
		_scrWindowGoal._bHided = true;
		string _sKey = "rules" + (int)GetMode();
		if (PlayerPrefs.GetInt(_sKey, 0) == 0)
		{
			PlayerPrefs.SetInt(_sKey, 1);
			_scrWindowRules.Show(GetConfigManager(), _scrGame._confLevel);
		}
	}

	public void HideRules()
	{
		_scrWindowRules.Hide();
	}

	/// <summary>
	/// Frees the board once; a freed board's object is off until the next StartGame.
	/// </summary>
	public override void FreeMemory()
	{
		if (!_components._goGame.activeSelf)
			return;
		_scrGame.free();
		_scrGame.pauseGame();
		_components._goGame.SetActive(false);
	}

	public ConfigManager GetConfigManager()
	{
		return _appController.GetConfigManager();
	}

	/// <summary>
	/// Booster buttons: the axe is armed for the next tapped jewel, the extra move makes the next
	/// move free, the random booster clears six jewels. Game spends one of the saved count.
	/// </summary>
	public void BonusAxe()
	{
		if (IsEnableControlls())
			_scrGame.SetBonusActive(true);
	}

	public void BonusMove()
	{
		if (IsEnableControlls())
			_scrGame.GetBonusMove();
	}

	public void BonusRandom()
	{
		if (IsEnableControlls())
			_scrGame.GetBonusRandom();
	}

	public void SetBonusTexts()
	{
		_fntBonusAxe.text = PlayerPrefs.GetInt("bonusAxe", 0).ToString();
		_fntBonusMove.text = PlayerPrefs.GetInt("bonusMove", 0).ToString();
		_fntBonusRandom.text = PlayerPrefs.GetInt("bonusRandom", 0).ToString();
	}

	/// <summary>
	/// The level's mode; the first set flag wins in the order the goal window reads them. Downfall
	/// objects placed on the board make it a downfall level.
	/// </summary>
	public eGameMode GetMode()
	{
		LevelConfig _level = _scrGame._confLevel;
		if (_level._bModeDownfall || _bDownfall)
			return eGameMode._eModeDownfall;
		if (_level._bModeEscape)
			return eGameMode._eModeEscape;
		if (_level._bModeBlocks)
			return eGameMode._eModeBlocks;
		if (_level._bModeTime)
			return eGameMode._eModeTime;
		return eGameMode._eModeMoves;
	}

	public bool IsModeTime()
	{
		return _scrGame._confLevel != null && GetMode() == eGameMode._eModeTime;
	}

	public bool IsModeBlock()
	{
		return GetMode() == eGameMode._eModeBlocks;
	}

	public bool IsModeEscape()
	{
		return GetMode() == eGameMode._eModeEscape;
	}

	public bool IsModeDownfall()
	{
		return GetMode() == eGameMode._eModeDownfall;
	}

	public bool IsPossibleMoves()
	{
		return _iMovesLeft > 0;
	}

	public bool IsTimeUp()
	{
		return _fTimeLeft <= 0f;
	}

	/// <summary>
	/// The board takes input only while no window covers it and the level is still being played.
	/// </summary>
	public bool IsEnableControlls()
	{
		return !_bGameOver && !_components._goWindowGoal.activeSelf && !_components._goWindowRules.activeSelf
			&& !_scrGame.isEnableHappyMoment();
	}

	public void incScore(int _iValue)
	{
		_iScore += _iValue;
		updateTexts();
	}

	/// <summary>
	/// One move spent: by the player, or by a happy moment fireball. Time levels only count them.
	/// </summary>
	public void updateMoves()
	{
		if (!_scrGame.isEnableHappyMoment())
			movesCounter++;
		if (!IsModeTime())
			_iMovesLeft--;
		updateTexts();
	}

	public void updateEscapeCount(int _iCount)
	{
		_iEscapers += _iCount;
		updateTexts();
	}

	/// <summary>
	/// Blocks left on the board.
	/// </summary>
	public void updateBlocksCount(int _iCount)
	{
		_iBlocksLeft = _iCount;
		updateTexts();
	}

	public void updateDownfallsCount(int _iCount)
	{
		_iDownfalls += _iCount;
		updateTexts();
	}

	public void setDownfallProperty()
	{
		_bDownfall = true;
	}

	/// <summary>
	/// Called by Game on an idle board. A level ends when its moves or time run out, a goal level also
	/// when its goal is reached. Won with moves left or bombs on the board, the happy moment plays them
	/// out first and its end comes here again.
	/// </summary>
	public void CheckGameOver()
	{
		if (_bGameOver)
			return;
		// The happy moment ends once its moves are fired and its bombs are set off; Game may call
		// here again in the frame it began.
		if (_scrGame.isEnableHappyMoment())
		{
			if (!IsPossibleMoves() && !_scrGame.happyMomentBombExists())
				setGameOver();
			return;
		}
		bool _bEnd = IsModeTime() ? IsTimeUp() : !IsPossibleMoves() || (GetMode() != eGameMode._eModeMoves && isGoalReached());
		if (!_bEnd)
			return;
		if (isGoalReached() && (IsPossibleMoves() || _scrGame.happyMomentBombExists()))
		{
			scoreBeforeHappy = _iScore;
			_scrGame.playHappyMoment(_iMovesLeft);
		}
		else
		{
			setGameOver();
		}
	}

	/// <summary>
	/// Stops the board and hands the result to the game over scene: won when the goal is reached, and
	/// then a star for each of the level's three scores reached.
	/// </summary>
	public void setGameOver()
	{
		_bGameOver = true;
		_scrGame._iActualGameState = Game._STATE_WIN;
		LevelConfig _level = _scrGame._confLevel;
		bool _bWin = isGoalReached();
		int _iStars = !_bWin ? 0 : (_iScore >= _level._iScoreMinimum ? 1 : 0) + (_iScore >= _level._iScoreMedium ? 1 : 0)
			+ (_iScore >= _level._iScoreMaximum ? 1 : 0);
		_appController.GetSceneController().SetSceneGameOver(GetMode(), _bWin, _iScore, _iStars, movesCounter, scoreBeforeHappy);
	}

	#endregion

	#region Private Functions

	/// <summary>
	/// Cleared before Game builds the board, which reports its blocks and downfall objects here.
	/// </summary>
	private void resetLevel()
	{
		_iScore = 0;
		_iBlocksLeft = 0;
		_iEscapers = 0;
		_iDownfalls = 0;
		_bDownfall = false;
		_bGameOver = false;
		_components._goBonusAxeSelector.SetActive(false);
		_components._goBonusMoveSelector.SetActive(false);
		_components._goBonusMovePS.SetActive(false);
		_components._goBonusRandomSelector.SetActive(false);
	}

	private void beginLevel(bool _bAnimateGoal)
	{
		LevelConfig _level = _scrGame._confLevel;
		_iMovesLeft = _level._iMoves;
		_fTimeLeft = _level._iTime;
		movesCounter = 0;
		scoreBeforeHappy = 0;
		_components._goFntGoal.SetActive(IsModeBlock() || IsModeEscape() || IsModeDownfall());
		updateTexts();
		SetBonusTexts();
		_scrWindowGoal.Show(GetConfigManager(), _level, _bAnimateGoal);
		_scrGame.show();
	}

	private bool isGoalReached()
	{
		LevelConfig _level = _scrGame._confLevel;
		switch (GetMode())
		{
		case eGameMode._eModeBlocks:
			return _iBlocksLeft <= 0;
		case eGameMode._eModeEscape:
			return _iEscapers >= _level._iEscaperCount;
		case eGameMode._eModeDownfall:
			return _iDownfalls >= _level._iDownfallCount;
		default:
			return _iScore >= _level._iScoreMinimum;
		}
	}

	private void updateTexts()
	{
		LevelConfig _level = _scrGame._confLevel;
		_fntScore.text = _iScore.ToString();
		_fntMovesOrTime.text = IsModeTime() ? Mathf.CeilToInt(_fTimeLeft).ToString() : _iMovesLeft.ToString();
		if (IsModeBlock())
			_fntGoal.text = _iBlocksLeft.ToString();
		else if (IsModeEscape())
			_fntGoal.text = Mathf.Max(0, _level._iEscaperCount - _iEscapers).ToString();
		else if (IsModeDownfall())
			_fntGoal.text = Mathf.Max(0, _level._iDownfallCount - _iDownfalls).ToString();
	}

	#endregion
}
