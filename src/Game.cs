/*
 * Runs the match-three board as a Unity component. startGame loads a level and builds per-cell
 * grids of jewels, explosion objects, blocks and escape generators, and Update then advances the
 * board once per frame. A frame must pass several gates: initialised, not paused, no scene show
 * running, no fireball or moving jewel, and no bomb, axe or random-booster animation. Then
 * updateGameplay drains the shared queue _alJewelToDestroy, rescans for cascades, resolves the
 * jewel pair left by the mouse or touch handler, and runs the escape, downfall and reshuffle
 * steps. Only a frame where that returns true reads input and then tests whether the level has
 * ended. Bombs, boosters and the happy-moment finale all feed the same queue, and counters of
 * moving, exploding and respawning jewels hold back gameplay, input and the end check until they
 * return to zero; all grids are indexed [column, row].
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Game : MonoBehaviour
{
	private enum GameState {
		_eInit = 0,
		_ePlay = 1,
		_ePause = 2,
		_eHappyMoment = 3,
		_eLevelWin = 4,
		_eLevelLose = 5
	}

	/// <summary>
	/// Stage labels that swipeJewel and destroyGroupedGameObject write into _ePlayState as a swap
	/// is resolved.
	/// </summary>
	private enum GameplayState {
		_eWait = 0,
		_eSwap = 1,
		_eSwapback = 2,
		_eDestroy = 3,
		_eGroup = 4,
		_eGroupCombo = 5
	}

	/// <summary>
	/// Both input handlers use this: free until a press lands on an enabled jewel, then selected
	/// until the pointer is released.
	/// </summary>
	private enum InputState {
		free = 0,
		selected = 1,
		swapped = 2
	}

	/// <summary>
	/// swipeJewel maps left and right to column -1 and +1, and down and up to row +1 and -1.
	/// </summary>
	private enum Direction {
		left = 0,
		right = 1,
		up = 2,
		down = 3
	}

	/// <summary>
	/// Values stored in _iActualGameState. Update switches on them; _STATE_PAUSE has no case there,
	/// and _STATE_INIT and _STATE_WIN run nothing either.
	/// </summary>
	public const int _STATE_INIT = 0;

	public const int _STATE_PLAY = 1;

	public const int _STATE_PAUSE = 2;

	public const int _STATE_HAPPY = 3;

	public const int _STATE_WIN = 4;

	public AudioClip _acSwap;

	public AudioClip _acSwapBack;

	public GameObjects _gameObjects;

	public ScoreSystem _scoreSystem;

	/// <summary>
	/// Starts true, so updateApplication lets no frame through until show (via playGame) clears it.
	/// pauseGame sets it again, and isEnd refuses to report an end while it is set.
	/// </summary>
	private bool _bPauseGame = true;

	private int _iActualLevel = 5;

	/// <summary>
	/// Starts at -1, which matches no case in Update. init and restart set it to _STATE_INIT, show
	/// sets _STATE_PLAY, and playHappyMoment sets _STATE_HAPPY.
	/// </summary>
	public int _iActualGameState = -1;

	private int _iActualGameMode = -1;

	/// <summary>
	/// Written true by updateApplication on every frame that passes its gates, and false by free.
	/// Update only dispatches on the game state while it is set.
	/// </summary>
	public bool _bEnable = false;

	private bool _bIsInited = false;

	private bool _bControlsTouch = false;

	/// <summary>
	/// When set, updateGameplay runs checkForCombo on a frame where the destroy queue is empty and
	/// no jewel waits to respawn. eliminateDuplicates leaves it set only while the scan queued
	/// something, so cascades alternate between scanning and destroying until a scan finds nothing.
	/// </summary>
	public bool _bCheckForCombo = false;

	/// <summary>
	/// Set when a bomb forms in comboBomb or a combo scan queues jewels. Cleared when swap
	/// resolution has nothing to resolve, when a scan comes back empty, or when the player presses
	/// on the board.
	/// </summary>
	public bool _bGlobalProtection = false;

	private bool _bEnableDownfall = false;

	private bool _bEnableDownfallWasAdded = false;

	/// <summary>
	/// Raised together after every resolved move in escape mode. updateGameplay consumes
	/// _bEnableRise first (moving escapers up and forcing a combo scan), and _bEnableRiseAdd
	/// (placing a new escaper) only on a later idle frame.
	/// </summary>
	private bool _bEnableRise = false;

	private bool _bEnableRiseAdd = false;

	public bool _bReshuffleIsEnd = false;

	/// <summary>
	/// Multiplier handed to each group as it is found. destroyGroupedGameObject restarts it at 1
	/// for a swap and each tagged group raises it by one. E.g. a swap where only the selected jewel
	/// matched leaves it at 2, so the first cascade group is tagged 2 and destroyOnlyOne scores
	/// each of its jewels at 2 × _iScoreJewel.
	/// </summary>
	public int _iGlobalMultiplicator = 1;

	/// <summary>
	/// Seconds left before the hint plays; updateAutohint counts it down. It is set to -100 once
	/// the hint has played so it plays only once, and resetAutohint restores _fHintDelay; initVar
	/// overwrites this default with _fHintDelay + 2.
	/// </summary>
	public float _fTimeToShowHint = 4.7f;

	public float _fTimeToLevelEnd = 0f;

	/// <summary>
	/// Pointer travel in screen pixels a drag must exceed before a swipe is read. With 17, a
	/// 20-pixel drag swaps and a 15-pixel drag does nothing.
	/// </summary>
	public int _iDistance = 17;

	private bool _bBonusMove = false;

	private bool _bBonusRandom = false;

	private bool _bActiveBonus = false;

	private string _sLevelPath;

	/// <summary>
	/// Scratch list for testGroupObject. createJewel and restartJewel clear it before each colour
	/// draw, and checkForCombo clears it per jewel.
	/// </summary>
	private ArrayList _alJewelTestGroup = new ArrayList();

	/// <summary>
	/// Filled by the testOn* scans inside testGroupObject and finalGroupObject. They are cleared at
	/// the start of each of those calls, so they only hold the latest jewel's runs.
	/// </summary>
	private ArrayList _alJewelVertical = new ArrayList();

	private ArrayList _alJewelHorizontal = new ArrayList();

	/// <summary>
	/// Jewels of the current hint: isPossibleAutohint fills it, playAutohint animates it and
	/// resetAutohint empties it.
	/// </summary>
	private ArrayList _alJewelHintArray = new ArrayList();

	/// <summary>
	/// Shared queue of jewels to destroy. Group detection, bombs, boosters and the happy moment add
	/// to it, and updateGameplay empties it through destroyJewels before any other step. Several
	/// end and fall checks wait for it to be empty. Entries can repeat or be null; destroyJewels
	/// drops the nulls.
	/// </summary>
	private ArrayList _alJewelToDestroy = new ArrayList();

	private ArrayList _alJewelToProtect = new ArrayList();

	/// <summary>
	/// Holds both escape-generator objects and downfall arrows, so free destroys both kinds through
	/// this one list.
	/// </summary>
	private ArrayList _alJewelEscapeGenerator = new ArrayList();

	/// <summary>
	/// EscapeGenerator components of the generators only; checkAddEscaper reads their cell
	/// coordinates.
	/// </summary>
	private ArrayList _alJewelEscapeGeneratorscript = new ArrayList();

	/// <summary>
	/// Generators whose cell can take a new escaper in the current checkAddEscaper call.
	/// </summary>
	private ArrayList _alJewelEscaperTested = new ArrayList();

	/// <summary>
	/// Jewels marked by happy-moment bombs. updateHappyMoment releases them into the destroy queue
	/// one per idle frame.
	/// </summary>
	private ArrayList _alJewelHappyMoment = new ArrayList();

	/// <summary>
	/// Jewels already used for a crossing bomb in the current checkForCombo scan, so the same
	/// crossing is not turned into a bomb twice.
	/// </summary>
	private ArrayList _alBombTest = new ArrayList();

	private Game.InputState _eInputState;

	private Game.Direction _eInputDirection;

	private Game.GameState _eGameState;

	private Game.GameplayState _ePlayState;

	private Vector2 _v2InputTouchFp;

	private Vector2 _v2InputTouchLp;

	private Vector3 _v3InputMouse;

	private Vector3 _v3Position;

	private Vector3 _v3Scale;

	public tk2dSpriteCollectionData _tk2dSpriteCollection;

	private GameObject _goGameWorldStatic;

	private GameObject _goGameWorldStaticShadow;

	private GameObject[,] _goWorld;

	private GameObject[,] _goGameObjs;

	private GameObject[,] _goGameObjsExpl;

	private GameObject[,] _goGameObjsBlock;

	private GameObject[,] _goTileObjs;

	private AudioSource _audioSource;

	private Animation _animation;

	/// <summary>
	/// The jewel picked by the press. Together with _scrTmpSwapped, the neighbour chosen by
	/// isPossibleSwitch, it forms the swap that destroyGroupedGameObject resolves and then sets to
	/// null.
	/// </summary>
	private Jewel _scrTmpSelected;

	private Jewel _scrTmpSwapped;

	/// <summary>
	/// Jewel component per cell, null where no jewel was created (cells whose world value is -1).
	/// ChangeSwapMatrix keeps it aligned with _goGameObjs and with each jewel's own _iX and _iY.
	/// </summary>
	private Jewel[,] _scrGameObj;

	private Block[,] _scrGameTile;

	private JewelExplosion[,] _scrGameObjExplosion;

	/// <summary>
	/// Two particle systems that switchBalloons plays together on the two swapped cells.
	/// </summary>
	private ParticleSystem[] _swapEffect;

	private ConfigManager _confManager;

	private GameConfig _confGame;

	public LevelConfig _confLevel;

	private SceneGame _scrSceneGame;

	private HintController _scrHintController;

	private ReshuffleController _scrReshuffleController;

	private FireballController _scrFireballController;

	private MessageController _scrMessageController;

	/// <summary>
	/// Per-cell world value copied from the level in createActiveGameWorld. -1 marks a cell with no
	/// jewel or explosion object, 4 gets an escape generator, and other values above _iStartValue
	/// get a block. isPossibleGamePosition treats any value of 0 or more as playable.
	/// </summary>
	private int[,] _iWorld;

	private int _iTotalEnabledGamePosition = 0;

	/// <summary>
	/// Counts of moving jewels, running explosions and jewels waiting to respawn, raised and
	/// lowered through the Add and Remove methods below. Any nonzero value makes the matching Is…
	/// check true and holds back gameplay, input or the end check.
	/// </summary>
	public int _iTotalMovingJewels = 0;

	public int _iTotalRunningExplosion = 0;

	public int _iTotalJewelWaitingToRespawn = 0;

	public int _iTotalActiveJewels = 0;

	public int _iTotalJewelSideCheck = 0;

	public int _iTotalActiveBlocks = 0;

	private int _iTotalGetDownfall = 0;

	private int _iTotalGetEscaper = 0;

	private int _iBonusMove;

	private int _iBonusAxe;

	private int _iBonusRandom;

	/// <summary>
	/// True while at least one spine bomb animation is running. updateGameplay and
	/// updateHappyMoment wait on it, and the last Complete callback clears it.
	/// </summary>
	private bool spineExpl = false;

	private CameraController camController;

	/// <summary>
	/// Spine bomb instances still animating. Each one removes itself in its Complete callback, and
	/// free destroys any that remain.
	/// </summary>
	private ArrayList spineBomb = new ArrayList();

	/// <summary>
	/// True from the start of the axe swing until AxeAnim destroys the target jewel; updateGameplay
	/// returns early while it is set.
	/// </summary>
	private bool axeAnim = false;

	public bool _bEnableEndLevel
	{
		get;
		set;
	}

	// ============================================================================
	// Unity's main class works like a minigame engine - there is 1 application
	// update cycle in processed one time per frame. The main stages of playin a game are:
	// 1. application is paused: don't update game, don't move jewels, let player watch
	// 2. player controls are in game: game is updated and is awating input event
	// 3. animations (sometimes their sequence) is in game: controls are disabled and
	//    jewels are changing colors and what not
	// 4. game is done: last cycle in processed where a player can see final animations.
	private void Update()
	{
		if (updateApplication())
		{
			if (_bEnable)
			{
				switch (_iActualGameState)
				{
				case _STATE_INIT:
					break;
				case _STATE_PLAY:
					// Controls and the game-over check run only on frames where updateGameplay
					// returns true, so a swipe is not read while the board is still resolving the
					// previous move.
					if (updateGameplay())
					{
						updateControls();
						isGameOver();
					}
					break;
				// The happy moment has its own loop, which calls updateGameplay itself and reads
				// no input.
				case _STATE_HAPPY:
					updateHappyMoment();
					break;
				case _STATE_WIN:
					break;
				}
			}
		}
	}

	// ============================================================================
	// Update is processed with every game cycle (Update call), gameplay is given
	// chance to react and update its state separately.
	public bool updateApplication()
	{
		if (!_bIsInited)
		{
			return false;
		}
		if (_bPauseGame)
		{
			return false;
		}
		// While the scene plays a show animation, the board stays frozen just as when paused.
		if (_scrSceneGame.ShowInProgress())
		{
			return false;
		}
		// Every frame that passes the gates re-enables reshuffling and marks the game as enabled
		// for Update's dispatch.
		_scrReshuffleController.enableReshuffle();
		_bEnable = true;
		return true;
	}

	// ============================================================================
	// Controls are being automatically disabled when there are dynamic objects
	// moving. Control state is updated based on player's action (swip, turns etc.)
	private bool updateControls()
	{
		if (!_scrSceneGame.IsEnableControlls())
		{
			return false;
		}
		// In modes without a timer, input stops when the scene reports no moves left or any jewel
		// is moving. In time mode, moving jewels do not block input; only running out of time
		// does. Jewels waiting to respawn block input in every mode.
		if (!_scrSceneGame.IsModeTime() && !_scrSceneGame.IsPossibleMoves())
		{
			return false;
		}
		if (!_scrSceneGame.IsModeTime() && IsMovingSomeJewel())
		{
			return false;
		}
		if (_scrSceneGame.IsModeTime() && _scrSceneGame.IsTimeUp())
		{
			return false;
		}
		if (IsWaitingSomeJewel())
		{
			return false;
		}
		// _bControlsTouch is written only by initControls; while it is false, mouse input is read.
		if (_bControlsTouch)
		{
			if (Input.touchCount == 0)
			{
				updateTouchControls();
			}
		}
		else
		{
			updateMouseControls();
		}
		return true;
	}

	// ============================================================================
	private void updateMouseControls()
	{
		inputGameMouse();
	}

	// ============================================================================
	private void updateTouchControls()
	{
		inputGameTouch();
	}

	// ============================================================================
	// Core game loop is being called from update() based on gameplay state
	// (in-game or happy moment). Destroy jewels, get downfalls, process player input
	// or do special game mechanics for escape mode. 
	private bool updateGameplay()
	{
		// Fireballs in flight or any moving jewel end the step at once. The random booster, the
		// axe swing and spine bomb animations do the same until their coroutines or callbacks
		// clear the flags.
		if (!isPossibleUpdateGamePlay())
		{
			return false;
		}
		if (_bBonusRandom)
		{
			return false;
		}
		if (axeAnim)
		{
			return false;
		}
		if (spineExpl)
		{
			return false;
		}
		// A non-empty destroy queue is handled first and ends the frame, so explosions and falls
		// start before any combo scan or swap resolution looks at the board.
		if (_alJewelToDestroy.Count > 0)
		{
			destroyJewels(_alJewelToDestroy);
			return false;
		}
		// The cascade scan waits until no jewel is waiting to respawn (that is when
		// isJewelRespawnInProgress is true), then rescans the whole board; either way the frame
		// ends there.
		if (_bCheckForCombo && isJewelRespawnInProgress())
		{
			checkForCombo();
			return false;
		}
		// Resolves the pending swap pair. With no pair it returns false at once, which is the
		// usual idle path: protection is dropped and the hint timer runs once nothing waits to
		// respawn, or is restarted while jewels are still respawning.
		if (!destroyGroupedGameObject(_scrTmpSelected, _scrTmpSwapped))
		{
			_bGlobalProtection = false;
			if (isJewelRespawnInProgress())
			{
				updateAutohint();
			}
			else
			{
				resetAutohint();
			}
		}
		// Escape mode runs its extra steps only on an idle board (nothing moving, queued,
		// scanning, respawning or reshuffling) and outside the happy moment.
		if (_scrSceneGame.IsModeEscape() && !isEnableHappyMoment())
		{
			if (IsMovingSomeJewel())
			{
				return false;
			}
			if (_alJewelToDestroy.Count > 0)
			{
				return false;
			}
			if (_bCheckForCombo)
			{
				return false;
			}
			if (!isJewelRespawnInProgress())
			{
				return false;
			}
			if (_scrReshuffleController.isProgress())
			{
				return false;
			}
			// The state is read again after CheckGameOver, and the rise and add steps run only if
			// it is still not the happy moment.
			if (!isEnableHappyMoment())
			{
				_scrSceneGame.CheckGameOver();
			}
			if (!isEnableHappyMoment())
			{
				// Rising happens on one frame and forces a combo scan. The new escaper is added on
				// a later idle frame, so matches made by the rise are cleared first.
				if (_bEnableRise)
				{
					checkRiseEscaper();
					_bEnableRise = false;
					_bCheckForCombo = true;
					resetAutohint();
					return false;
				}
				if (_bEnableRiseAdd)
				{
					checkAddEscaper();
					_bEnableRiseAdd = false;
				}
			}
		}
		// At most one downfall object is collected per frame, and the step ends while one is
		// found.
		if (_scrSceneGame.IsModeDownfall() && checkGetDownfall())
		{
			return false;
		}
		if (_scrReshuffleController.isProgress())
		{
			return false;
		}
		// True means the board is settled enough for Update to read input and test for the end.
		return true;
	}

	// ============================================================================
	// We start the game with this function (called by level & scene controllers). Create a game world based
	// on configurations and assign level data.
	public void startGame(string _sLevelPath, SceneGame _sceneGame)
	{
		// Order matters: the scene and config manager must be set before init, because initConfig
		// reads _confManager and initVar and initLevel read the level config it returns.
		this._sLevelPath = _sLevelPath;
		_scrSceneGame = _sceneGame;
		_confManager = _scrSceneGame.GetConfigManager();
		_confManager.loadLevelWithPath(_sLevelPath, false);
		init();
		// Set only after init completes, so updateApplication keeps the board frozen during
		// construction.
		_bIsInited = true;
		// The board scale comes from the level. GetTargetPosition and getActivatePosition multiply
		// cell positions by it.
		_gameObjects._goGameBoard.transform.localScale = _confLevel.getScaledVector();
		// Collapses the reshuffle chest to zero width and height.
		_scrReshuffleController._goChest.transform.localScale = new Vector3(0f, 0f, 1f);
		GameObject tmpBombs = (GameObject)Instantiate(_gameObjects._goPrefBombs);
		Destroy(tmpBombs);
	}

	// ============================================================================
	// Restart is used by level to create a new set of properties for same
	// setting.
	public void restart()
	{
		// Rebuilds the same level in place. Counters and queues are reset, booster counts are
		// reread from PlayerPrefs, and restartActiveGameWorld reuses the existing jewel and block
		// objects instead of instantiating new ones.
		_iActualGameState = _STATE_INIT;
		reserVar();
		_iBonusMove = PlayerPrefs.GetInt("bonusMove", 0);
		_iBonusAxe = PlayerPrefs.GetInt("bonusAxe", 0);
		_iBonusRandom = PlayerPrefs.GetInt("bonusRandom", 0);
		restartActiveGameWorld();
		_scrReshuffleController._goChest.transform.localScale = new Vector3(0f, 0f, 1f);
	}

	// ============================================================================
	public void show()
	{
		// Clears the pause flag, then enters play. updateApplication still waits for any scene
		// show animation.
		playGame();
		_iActualGameState = _STATE_PLAY;
	}

	// ============================================================================
	public void PlayShowAnim()
	{
		transform.GetComponent<Animation>().Play("gameShow");
	}

	// ============================================================================
	public void PlayHideAnim()
	{
		transform.GetComponent<Animation>().Play("gameHide");
	}

	// ============================================================================
	private void reserVar()
	{
		// Hint jewels are set back to their touchdown animation while _alJewelHintArray still
		// holds them; clearArrays would otherwise empty the list first.
		resetAutohint();
		clearArrays();
		setDefaultBool();
		setDefaultInt();
		// Stops any swap or booster sound still playing on the single audio source.
		_audioSource.Stop();
	}

	// ============================================================================
	private void clearArrays()
	{
		_alJewelHintArray.Clear();
		_alJewelHorizontal.Clear();
		_alJewelTestGroup.Clear();
		_alJewelToProtect.Clear();
		_alJewelVertical.Clear();
		_alJewelToDestroy.Clear();
		_alJewelEscaperTested.Clear();
		_alJewelHappyMoment.Clear();
	}

	// ============================================================================
	private void setDefaultInt()
	{
		_iTotalEnabledGamePosition = 0;
		_iTotalMovingJewels = 0;
		_iTotalRunningExplosion = 0;
		_iTotalJewelWaitingToRespawn = 0;
		_iTotalActiveJewels = 0;
		_iTotalJewelSideCheck = 0;
		_iTotalActiveBlocks = 0;
		_iTotalGetDownfall = 0;
		_iTotalGetEscaper = 0;
		_iTotalActiveJewels = 0;
		_iTotalJewelSideCheck = 0;
		_iTotalActiveBlocks = 0;
		_iTotalGetDownfall = 0;
		_iTotalGetEscaper = 0;
		_iGlobalMultiplicator = 1;
	}

	// ============================================================================
	private void setDefaultBool()
	{
		_bCheckForCombo = false;
		_bGlobalProtection = false;
		_bEnableDownfall = false;
		_bEnableDownfallWasAdded = false;
		_bEnableRise = false;
		_bEnableRiseAdd = false;
		_bReshuffleIsEnd = false;
		_bBonusMove = false;
		_bBonusRandom = false;
		_bActiveBonus = false;
		axeAnim = false;
	}

	// ============================================================================
	private void init()
	{
		// Order matters. Configs load first because initVar sizes its grids from _confLevel. The
		// static containers exist before initLevel hands them to the level, and the controllers
		// are initialised before anything calls them. createActiveGameWorld runs last because it
		// fills the grids that initVar allocates.
		transform.gameObject.SetActive(true);
		_animation = GetComponent<Animation>();
		_audioSource = GetComponent<AudioSource>();
		_audioSource.volume = 0.7f;
		_iActualGameState = _STATE_INIT;
		initConfig();
		initGameObjects();
		initSctripts();
		initVar();
		initLevel();
		createSwapEffect();
		createActiveGameWorld();
	}

	// ============================================================================
	private void initControls()
	{
		// True for the listed Windows, macOS and Linux players and editors; the next line inverts
		// it, so touch input is chosen on every other platform.
		_bControlsTouch = Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.LinuxPlayer;
		_bControlsTouch = !_bControlsTouch;
	}

	// ============================================================================
	private void initVar()
	{
		// Every per-cell grid is sized [columns, rows] from the level, and the builders and scans
		// index them as [x, y].
		_iWorld = new int[_confLevel._iTOTAL_COLS, _confLevel._iTOTAL_ROWS];
		_goGameObjs = new GameObject[_confLevel._iTOTAL_COLS, _confLevel._iTOTAL_ROWS];
		_goGameObjsExpl = new GameObject[_confLevel._iTOTAL_COLS, _confLevel._iTOTAL_ROWS];
		_goTileObjs = new GameObject[_confLevel._iTOTAL_COLS, _confLevel._iTOTAL_ROWS];
		_goGameObjsBlock = new GameObject[_confLevel._iTOTAL_COLS, _confLevel._iTOTAL_ROWS];
		_scrGameObj = new Jewel[_confLevel._iTOTAL_COLS, _confLevel._iTOTAL_ROWS];
		_scrGameObjExplosion = new JewelExplosion[_confLevel._iTOTAL_COLS, _confLevel._iTOTAL_ROWS];
		_scrGameTile = new Block[_confLevel._iTOTAL_COLS, _confLevel._iTOTAL_ROWS];
		_v3Scale = transform.localScale;
		_v3Position = transform.position;
		// The first hint waits two seconds longer than later ones. E.g. with _fHintDelay 3, the
		// first hint comes after 5 s and each hint after a reset after 3 s.
		_fTimeToShowHint = _confGame._fHintDelay + 2.0f;
		// Booster charges persist in PlayerPrefs with a default of 0, and each booster writes the
		// new count back when a charge is spent.
		_iBonusMove = PlayerPrefs.GetInt("bonusMove", 0);
		_iBonusAxe = PlayerPrefs.GetInt("bonusAxe", 0);
		_iBonusRandom = PlayerPrefs.GetInt("bonusRandom", 0);
		_scrSceneGame.movesCounter = 0;
		_scrSceneGame.scoreBeforeHappy = 0;
		_scrSceneGame.SetBonusTexts();
	}

	// ============================================================================
	private void initGameObjects()
	{
		// Creates two static sprite-batcher containers under the static container, one for the
		// board and one for its shadow; initLevel passes both to the level config.
		_goGameWorldStatic = new GameObject();
		_goGameWorldStatic.name = "1.World";
		_goGameWorldStatic.transform.parent = _gameObjects._goGameStaticContainer.transform;
		_goGameWorldStatic.AddComponent<tk2dStaticSpriteBatcher>();
		_goGameWorldStaticShadow = new GameObject();
		_goGameWorldStaticShadow.name = "2.Shadow";
		_goGameWorldStaticShadow.transform.parent = _gameObjects._goGameStaticContainer.transform;
		_goGameWorldStaticShadow.AddComponent<tk2dStaticSpriteBatcher>();
	}

	// ============================================================================
	private void initSctripts()
	{
		// Controllers are looked up on containers from _gameObjects (the hint controller on this
		// object) and then given this Game or the game config.
		_scrFireballController = _gameObjects._goFireballContainer.GetComponent<FireballController>();
		_scrMessageController = _gameObjects._goMessageContainer.GetComponent<MessageController>();
		_scrHintController = GetComponent<HintController>();
		_scrReshuffleController = _gameObjects._goReshuffleContainer.GetComponent<ReshuffleController>();
		_scrFireballController.Init(this);
		_scrMessageController.Init(_confGame);
		_scrHintController.Init(this);
		_scrReshuffleController.Init(this);
	}

	// ============================================================================
	private void initConfig()
	{
		// Every grid size and cell value used later comes from the level config returned here for
		// _sLevelPath.
		_confGame = _confManager._confGame;
		_confLevel = _confManager.loadLevelWithPath(_sLevelPath, false);
	}

	// ============================================================================
	private void initLevel()
	{
		_confLevel.initLevel(_goGameWorldStatic, _goGameWorldStaticShadow, _tk2dSpriteCollection);
		_confLevel.createLevel();
	}

	// ============================================================================
	public void free()
	{
		// The board scale goes back to one even when no level was loaded.
		_gameObjects._goGameBoard.transform.localScale = Vector3.one;
		if (_confLevel == null)
		{
			return;
		}
		// Tears down every per-cell object that createActiveGameWorld made: jewels, blocks,
		// explosion objects and the Block components.
		for (int i = _confLevel._iTOTAL_ROWS - 1; i >= 0; i--)
		{
			for (int j = _confGame._iStartValue; j < _confLevel._iTOTAL_COLS; j++)
			{
				if (_goGameObjs != null)
				{
					Destroy(_goGameObjs[j, i]);
				}
				if (_goGameObjsBlock[j, i] != null)
				{
					Destroy(_goGameObjsBlock[j, i]);
				}
				if (_goGameObjsExpl[j, i] != null)
				{
					Destroy(_goGameObjsExpl[j, i]);
				}
				if (_scrGameTile[j, i] != null)
				{
					Destroy(_scrGameTile[j, i]);
				}
			}
		}
		for (int k = _confGame._iStartValue; k < _alJewelEscapeGenerator.Count; k++)
		{
			Destroy(_alJewelEscapeGenerator[k] as GameObject);
		}
		_alJewelEscapeGenerator.Clear();
		_alJewelEscapeGeneratorscript.Clear();
		_confLevel.clearAllData();
		_scrTmpSelected = null;
		_scrTmpSwapped = null;
		// Bomb animations still running are destroyed, and spineExpl is cleared here directly
		// rather than left for their callbacks.
		for (int l = 0; l < spineBomb.Count; l++)
		{
			Destroy(spineBomb[l] as GameObject);
		}
		spineBomb.Clear();
		spineExpl = false;
		_scrFireballController.FreeFireballs();
		Destroy(_swapEffect[0].gameObject);
		Destroy(_swapEffect[1].gameObject);
		// Disables the game and resets counters and queues so that startGame can build a level
		// again.
		_bEnable = false;
		reserVar();
	}

	// ============================================================================
	// Create world of jewels and modifiers based on loaded settings.
	// World shape and complexity is influenced by static tile map.
	// Dynamic tile map properties are then assigned atop.
	private void createActiveGameWorld()
	{
		// index walks the level's flat arrays in row order, starting at row _iTOTAL_ROWS-1. For
		// example, with 8 columns, index 9 is column 1 of that second processed row.
		int index = _confGame._iStartValue;
		// First pass: copies the world value, creates the explosion object, creates jewels whose
		// colour the level fixes, and adds blocks or escape generators. Jewels whose level colour
		// is above _iTotalColors or is -1 are left for the second pass.
		for (int i = _confLevel._iTOTAL_ROWS - 1; i >= 0; i--)
		{
			for (int j = _confGame._iStartValue; j < _confLevel._iTOTAL_COLS; j++)
			{
				_iWorld[j, i] = _confLevel._iGameWorld[index];
				createJewelExplosion(j, i, _iWorld[j, i], index);
				if (_confLevel._iGameJewels[index] <= _confLevel._iTotalColors && _confLevel._iGameJewels[index] != -1)
				{
					createJewel(j, i, index, _confLevel._iGameJewels[index], _confLevel._iGameJewelBonus[index]);
				}
				if (_confLevel._iGameWorld[index] > _confGame._iStartValue && _confLevel._iGameWorld[index] != 4)
				{
					createBlocks(j, i, _confLevel._iGameWorld[index], index);
				}
				if (_confLevel._iGameWorld[index] == 4)
				{
					createEscapeGenerator(j, i, _confLevel._iGameWorld[index], index);
				}
				index++;
			}
		}
		// The second pass places the random-colour jewels. Running it after every fixed jewel
		// exists lets createJewel reject any colour that matches a neighbour already on the board.
		index = _confGame._iStartValue;
		for (int k = _confLevel._iTOTAL_ROWS - 1; k >= 0; k--)
		{
			for (int l = _confGame._iStartValue; l < _confLevel._iTOTAL_COLS; l++)
			{
				if (_confLevel._iGameJewels[index] > _confLevel._iTotalColors || _confLevel._iGameJewels[index] == -1)
				{
					createJewel(l, k, index, _confLevel._iGameJewels[index], _confLevel._iGameJewelBonus[index]);
				}
				index++;
			}
		}
		// Downfall levels get arrows under the bottom row.
		if (_confLevel._bModeDownfall)
		{
			createDownfallArrow();
		}
	}

	// ============================================================================
	private void restartActiveGameWorld()
	{
		// Jewel and block component references are cleared first, so restartJewel and
		// restartBlocks fetch them again from the existing GameObjects; _goGameObjs and
		// _goGameObjsBlock are kept.
		for (int i = _confLevel._iTOTAL_ROWS - 1; i >= 0; i--)
		{
			for (int j = _confGame._iStartValue; j < _confLevel._iTOTAL_COLS; j++)
			{
				_scrGameObj[j, i] = null;
				_scrGameTile[j, i] = null;
			}
		}
		int index = _confGame._iStartValue;
		for (int k = _confLevel._iTOTAL_ROWS - 1; k >= 0; k--)
		{
			for (int l = _confGame._iStartValue; l < _confLevel._iTOTAL_COLS; l++)
			{
				if (_confLevel._iGameJewels[index] <= _confLevel._iTotalColors && _confLevel._iGameJewels[index] != -1)
				{
					restartJewel(l, k, index, _confLevel._iGameJewels[index], _confLevel._iGameJewelBonus[index]);
				}
				// Unlike createActiveGameWorld, every world value above _iStartValue goes to
				// restartBlocks. It only acts where a block object already exists, so generator
				// cells (value 4), which have none, are passed over.
				if (_confLevel._iGameWorld[index] > _confGame._iStartValue)
				{
					restartBlocks(l, k, _confLevel._iGameWorld[index], index);
				}
				index++;
			}
		}
		index = _confGame._iStartValue;
		for (int m = _confLevel._iTOTAL_ROWS - 1; m >= 0; m--)
		{
			for (int n = _confGame._iStartValue; n < _confLevel._iTOTAL_COLS; n++)
			{
				if (_confLevel._iGameJewels[index] > _confLevel._iTotalColors || _confLevel._iGameJewels[index] == -1)
				{
					restartJewel(n, m, index, _confLevel._iGameJewels[index], _confLevel._iGameJewelBonus[index]);
				}
				index++;
			}
		}
	}

	// ============================================================================
	// Swap effect is a visual effect played on both cells when they are switched.
	private void createSwapEffect()
	{
		// Makes two instances of the same prefab, one per swapped cell; switchBalloons moves them
		// into place before playing them.
		_swapEffect = new ParticleSystem[2];
		GameObject gameObject = (GameObject)Instantiate(_gameObjects._goPrefSwapEffect, Vector3.zero, transform.rotation);
		gameObject.transform.parent = _gameObjects._goUniversalContainer.transform;
		gameObject.transform.position = Vector3.zero;
		gameObject.name = "ps_swipe1";
		_swapEffect[0] = gameObject.GetComponent<ParticleSystem>();
		_swapEffect[0].transform.position = Vector3.zero;
		gameObject = null;
		gameObject = (GameObject)Instantiate(_gameObjects._goPrefSwapEffect, Vector3.zero, transform.rotation);
		gameObject.transform.parent = _gameObjects._goUniversalContainer.transform;
		gameObject.transform.position = Vector3.zero;
		gameObject.name = "ps_swipe2";
		_swapEffect[1] = gameObject.GetComponent<ParticleSystem>();
		_swapEffect[1].transform.position = Vector3.zero;
	}

	// ============================================================================
	private void createDynamicGameWorldOnject(int _iX, int _iY, int _iType, int _iPosition)
	{
	}

	// ============================================================================
	private void createJewel(int _iX, int _iY, int _iPosition, int _iType, int _iBonus)
	{
		// No jewel is created on a cell whose world value is -1, and its grid entry stays null.
		if (_iWorld[_iX, _iY] == -1)
		{
			return;
		}
		_goGameObjs[_iX, _iY] = (GameObject)Instantiate(_gameObjects._goPrefGameObj, _confLevel._v3AllGameObjectPosition[_iX, _iY], transform.rotation);
		_goGameObjs[_iX, _iY].transform.parent = _gameObjects._goGameObjContainer.transform;
		_goGameObjs[_iX, _iY].transform.localScale = Vector3.one;
		_goGameObjs[_iX, _iY].name = "Jewel" + _iPosition;
		_scrGameObj[_iX, _iY] = _goGameObjs[_iX, _iY].GetComponent<Jewel>();
		_scrGameObj[_iX, _iY].createJewel(this, _confGame);
		int type = _iType;
		// Random colour draw. Random.Range with int bounds excludes the upper bound, so colours
		// run from _iStartValue to _iTotalColors - 1. The draw repeats until testGroupObject finds
		// no orthogonal neighbour of that colour; e.g. with colour 2 to the left and colour 5
		// above, both 2 and 5 are rejected.
		if (type > _confLevel._iTotalColors || type == -1)
		{
			do
			{
				type = UnityEngine.Random.Range(_confGame._iStartValue, _confLevel._iTotalColors);
				_alJewelTestGroup.Clear();
				testGroupObject(_alJewelTestGroup, _iX, _iY, type);
			}
			while (_alJewelTestGroup.Count > _confGame._iStartValue);
		}
		// The jewel is counted in _iTotalActiveJewels and activated as a plain jewel; bonus codes
		// above _iStartValue are applied afterwards through setJewelBonus.
		_iTotalActiveJewels++;
		_scrGameObj[_iX, _iY].activateJewel(_iX, _iY, type, 0, _confGame._iStartValue);
		if (_iBonus > _confGame._iStartValue)
		{
			setJewelBonus(_iX, _iY, _iBonus);
		}
	}

	// ============================================================================
	private void restartJewel(int _iX, int _iY, int _iPosition, int _iType, int _iBonus)
	{
		if (_iWorld[_iX, _iY] == -1)
		{
			return;
		}
		// Reuses the jewel object already in the grid and moves it back to its cell's board-scaled
		// position. reset is called before activation, and the touchdown animation plays last.
		_goGameObjs[_iX, _iY].transform.position = GetTargetPosition(_iX, _iY);
		_scrGameObj[_iX, _iY] = _goGameObjs[_iX, _iY].GetComponent<Jewel>();
		_scrGameObj[_iX, _iY].createJewel(this, _confGame);
		int type = _iType;
		if (type > _confLevel._iTotalColors || type == -1)
		{
			do
			{
				type = UnityEngine.Random.Range(_confGame._iStartValue, _confLevel._iTotalColors);
				_alJewelTestGroup.Clear();
				testGroupObject(_alJewelTestGroup, _iX, _iY, type);
			}
			while (_alJewelTestGroup.Count > _confGame._iStartValue);
		}
		_iTotalActiveJewels++;
		_scrGameObj[_iX, _iY].reset();
		_scrGameObj[_iX, _iY].activateJewel(_iX, _iY, type, 0, _confGame._iStartValue);
		if (_iBonus > _confGame._iStartValue)
		{
			setJewelBonus(_iX, _iY, _iBonus);
		}
		_scrGameObj[_iX, _iY].playAnimation(_scrGameObj[_iX, _iY]._animations._Touchdown, false);
	}

	// ============================================================================
	private void setJewelBonus(int _iX, int _iY, int _iBonus)
	{
		// Maps level bonus codes to jewel setups: 1 classic, 7 vertical, 2 horizontal, 3 spectrum,
		// 5 escape object, and 4 downfall object (which also tells the scene that downfall is in
		// use). Codes 0, 80, 90, 100, 110 and any other value leave the jewel plain.
		if (_iBonus != 80 && _iBonus != 90)
		{
			switch (_iBonus)
			{
			case 0:
				break;
			case 1:
				_scrGameObj[_iX, _iY].setClassicBomb(_iBonus, false);
				break;
			default:
				switch (_iBonus)
				{
				case 7:
					_scrGameObj[_iX, _iY].setVerticalBomb(_iBonus, false);
					break;
				case 2:
					_scrGameObj[_iX, _iY].setHorizontalBomb(_iBonus, false);
					break;
				case 3:
					_scrGameObj[_iX, _iY].setSpectrumBomb(_iBonus);
					break;
				case 5:
					_scrGameObj[_iX, _iY].setEscapeObject(_iBonus);
					break;
				case 4:
					_scrGameObj[_iX, _iY].setDownfallObject(_iBonus, false);
					_scrSceneGame.setDownfallProperty();
					break;
				}
				break;
			case 100:
			case 110:
				break;
			}
		}
	}

	// ============================================================================
	// Jewel explosions has its own object for easy jewel and burst independency.
	// Jewel explosions are reused all the time.
	private void createJewelExplosion(int _iX, int _iY, int _iType, int _iPosition)
	{
		// Every cell with a world value other than -1 gets its own explosion object, which is
		// reused for every explosion played on that cell.
		if (_iType == -1)
		{
			return;
		}
		_goGameObjsExpl[_iX, _iY] = (GameObject)Instantiate(_gameObjects._goPrefGameExplosion, _confLevel._v3AllGameObjectPosition[_iX, _iY], transform.rotation);
		_goGameObjsExpl[_iX, _iY].transform.parent = _gameObjects._goGameObjExplosionContainer.transform;
		_goGameObjsExpl[_iX, _iY].name = "Explosion" + _iPosition;
		Vector3 position = _confLevel._v3AllGameObjectPosition[_iX, _iY];
		_goGameObjsExpl[_iX, _iY].transform.position = new Vector3(position.x, position.y, -4.0f);
		_scrGameObjExplosion[_iX, _iY] = _goGameObjsExpl[_iX, _iY].GetComponent<JewelExplosion>();
		_scrGameObjExplosion[_iX, _iY].Init(this, _confGame);
	}

	// ============================================================================
	// Blocks are a game modifier. Blocks are set on cells and they do not move.
	// They are destroyed by jewel bombs, classic and spectrum bombs when jewel
	// cell is centered.
	private void createBlocks(int _iX, int _iY, int _iType, int _iPosition)
	{
		if (_iType == -1)
		{
			return;
		}
		// The Block component is kept in _scrGameTile and activated with the cell's world value as
		// its type.
		_goGameObjsBlock[_iX, _iY] = (GameObject)Instantiate(_gameObjects._goPrefTileObj, _confLevel._v3AllGameObjectPosition[_iX, _iY], transform.rotation);
		_goGameObjsBlock[_iX, _iY].transform.parent = _gameObjects._goTileObjContainer.transform;
		_goGameObjsBlock[_iX, _iY].name = "Block" + _iPosition;
		Vector3 position = _confLevel._v3AllGameObjectPosition[_iX, _iY];
		_goGameObjsBlock[_iX, _iY].transform.position = new Vector3(position.x, position.y, -2.5f);
		_scrGameTile[_iX, _iY] = _goGameObjsBlock[_iX, _iY].GetComponent<Block>();
		_scrGameTile[_iX, _iY].createBlock(this);
		_scrGameTile[_iX, _iY].activeBlock(_iX, _iY, _iType);
	}

	// ============================================================================
	// Restart block is being used per level restart.
	private void restartBlocks(int _iX, int _iY, int _iType, int _iPosition)
	{
		if (_iType == -1)
		{
			return;
		}
		// Only cells that already have a block object are reactivated; no new blocks are created
		// on restart.
		if (_goGameObjsBlock[_iX, _iY] != null)
		{
			_scrGameTile[_iX, _iY] = _goGameObjsBlock[_iX, _iY].GetComponent<Block>();
			_scrGameTile[_iX, _iY].createBlock(this);
			_scrGameTile[_iX, _iY].activeBlock(_iX, _iY, _iType);
		}
	}

	// ============================================================================
	// Escape generator is a part of special modifier - escape of jewels from
	// top to bottom. Original jewels are moved, new ones are created.
	private void createEscapeGenerator(int _iX, int _iY, int _iType, int _iPosition)
	{
		if (_iType == _confGame._iStartValue)
		{
			return;
		}
		GameObject gameObject = (GameObject)Instantiate(_gameObjects._goPrefEscapeGenerator, _confLevel._v3AllGameObjectPosition[_iX, _iY], transform.rotation);
		gameObject.transform.parent = _gameObjects._goTileObjContainer.transform;
		gameObject.name = "Block" + _iPosition;
		Vector3 position = _confLevel._v3AllGameObjectPosition[_iX, _iY];
		gameObject.transform.position = new Vector3(position.x, position.y, -2.5f);
		// The GameObject goes into _alJewelEscapeGenerator and its component into
		// _alJewelEscapeGeneratorscript, in the same order.
		_alJewelEscapeGenerator.Add(gameObject);
		EscapeGenerator escapeGenerator = gameObject.GetComponent<EscapeGenerator>();
		escapeGenerator.activateEscapeGenerator(_iX, _iY);
		_alJewelEscapeGeneratorscript.Add(escapeGenerator);
	}

	// ============================================================================
	// Downfall arrows are placed below each playable cell of the bottom row.
	private void createDownfallArrow()
	{
		for (int i = _confGame._iStartValue; i < _confLevel._iTOTAL_COLS; i++)
		{
			// One arrow goes under each column whose row-0 cell is playable, positioned through
			// getPositionY(-1.3f, 0).
			if (isPossibleGamePosition(i, 0))
			{
				Vector3 v3Position = new Vector3(_confLevel.getPositionX(i), _confLevel.getPositionY(-1.3f, 0), -2.5f);
				GameObject gameObject = (GameObject)Instantiate(_gameObjects._goPrefDownfallArrow, v3Position, transform.rotation);
				gameObject.transform.parent = _gameObjects._goTileObjContainer.transform;
				gameObject.name = "Arrow";
				_alJewelEscapeGenerator.Add(gameObject);
			}
		}
	}

	// ============================================================================
	private void createGameObjects()
	{
	}

	// ============================================================================
	private void inputGameTouch()
	{
		// Only the first touch is read, and only while the input state is free.
		if (_eInputState == InputState.free)
		{
			if (Input.touchCount > _confGame._iStartValue)
			{
				Touch touch = Input.GetTouch(_confGame._iStartValue);
				// A press records the start and end points together and restarts the hint and
				// message counters. A press on nothing or on a disabled jewel leaves the state
				// free.
				if (touch.phase == TouchPhase.Began)
				{
					_v2InputTouchFp = touch.position;
					_v2InputTouchLp = touch.position;
					_bGlobalProtection = false;
					resetAutohint();
					_scrMessageController.resetCounter();
					_scrTmpSelected = getSelectedJewel(touch.position);
					if (_scrTmpSelected == null)
					{
						_eInputState = InputState.free;
						return;
					}
					if (!_scrTmpSelected.isEnable())
					{
						_eInputState = InputState.free;
						return;
					}
					_scrTmpSelected.playAnimation(_scrTmpSelected._animations._Select, false);
					_eInputState = InputState.selected;
				}
				if (touch.phase == TouchPhase.Moved)
				{
					_v2InputTouchLp = touch.position;
				}
				// Nothing is decided until the touch ends.
				if (touch.phase != TouchPhase.Ended)
				{
					return;
				}
				// With the axe armed, a touch that moved less than 5 pixels on both axes uses the
				// axe on the selected jewel. Otherwise the horizontal tests come first: the finger
				// moving left by more than _iDistance swaps left. The finger moving up the screen
				// (a larger end y) maps to Direction.down, which targets row _iY + 1.
				if (_bActiveBonus)
				{
					if (Mathf.Abs(_v2InputTouchFp.x - _v2InputTouchLp.x) < 5.0f && Mathf.Abs(_v2InputTouchFp.y - _v2InputTouchLp.y) < 5.0f)
					{
						GetBonusAxe(_scrTmpSelected._iX, _scrTmpSelected._iY);
					}
					Input.ResetInputAxes();
					_eInputState = InputState.free;
				}
				else if (_v2InputTouchFp.x - _v2InputTouchLp.x > _iDistance)
				{
					swipeJewel(Direction.left, _scrTmpSelected._iX, _scrTmpSelected._iY);
				}
				else if (_v2InputTouchFp.x - _v2InputTouchLp.x < -_iDistance)
				{
					swipeJewel(Direction.right, _scrTmpSelected._iX, _scrTmpSelected._iY);
				}
				else if (_v2InputTouchFp.y - _v2InputTouchLp.y < -_iDistance)
				{
					swipeJewel(Direction.down, _scrTmpSelected._iX, _scrTmpSelected._iY);
				}
				else if (_v2InputTouchFp.y - _v2InputTouchLp.y > _iDistance)
				{
					swipeJewel(Direction.up, _scrTmpSelected._iX, _scrTmpSelected._iY);
				}
			}
			else
			{
				Input.ResetInputAxes();
				_eInputState = InputState.free;
			}
		}
	}

	// ============================================================================
	// Game is played by swapin jewels & getting combos. Jewels are swapped using
	// either touch or mouse simulated touch. Two basic functions are used to get
	// mouse.
	private void inputGameMouse()
	{
		// The mouse button is polled every frame; releasing it returns the state to free and
		// resets the input axes.
		if (Input.GetMouseButton(_confGame._iStartValue))
		{
			if (_eInputState == InputState.free)
			{
				// The press position becomes the drag origin for every later frame while the
				// button stays down.
				_v3InputMouse = Input.mousePosition;
				_bGlobalProtection = false;
				resetAutohint();
				_scrMessageController.resetCounter();
				_scrTmpSelected = getSelectedJewel(Input.mousePosition);
				if (_scrTmpSelected == null)
				{
					Input.ResetInputAxes();
					_eInputState = InputState.free;
				}
				else if (!_scrTmpSelected.isEnable())
				{
					Input.ResetInputAxes();
					_eInputState = InputState.free;
				}
				else
				{
					_scrTmpSelected.playAnimation(_scrTmpSelected._animations._Select, false);
					_eInputState = InputState.selected;
				}
			}
			else if (_eInputState == InputState.selected)
			{
				// The drag is measured from the press position, not from the previous frame.
				float deltaX = Input.mousePosition.x - _v3InputMouse.x;
				float deltaY = Input.mousePosition.y - _v3InputMouse.y;
				if (_scrTmpSelected == null)
				{
					_eInputState = InputState.free;
				}
				else if (_bActiveBonus)
				{
					// With the axe armed, the axe fires on the first held frame after selection in
					// which the pointer is still within 5 pixels of the press on both axes; the
					// state returns to free either way.
					if (Mathf.Abs(deltaX) < 5.0f && Mathf.Abs(deltaY) < 5.0f)
					{
						GetBonusAxe(_scrTmpSelected._iX, _scrTmpSelected._iY);
					}
					Input.ResetInputAxes();
					_eInputState = InputState.free;
				}
				else if (Mathf.Abs(deltaX) > Mathf.Abs(deltaY))
				{
					// The larger axis decides the direction. A drag of (+20, +8) pixels is
					// horizontal and, being above 17, swaps right. A drag of (+10, +12) is
					// vertical but below 17, so nothing happens yet and the state stays selected.
					if (deltaX > _iDistance)
					{
						swipeJewel(Direction.right, _scrTmpSelected._iX, _scrTmpSelected._iY);
					}
					else if (-_iDistance > deltaX)
					{
						swipeJewel(Direction.left, _scrTmpSelected._iX, _scrTmpSelected._iY);
					}
				}
				else if (deltaY > _iDistance)
				{
					// Mouse y grows upward on screen, so dragging up gives a positive deltaY,
					// which maps to Direction.down and so to row _iY + 1 in swipeJewel.
					swipeJewel(Direction.down, _scrTmpSelected._iX, _scrTmpSelected._iY);
				}
				else if (-_iDistance > deltaY)
				{
					swipeJewel(Direction.up, _scrTmpSelected._iX, _scrTmpSelected._iY);
				}
			}
		}
		else
		{
			Input.ResetInputAxes();
			_eInputState = InputState.free;
		}
	}

	// ============================================================================
	// Mouse is used to create a ray and find out if any object was hit.
	// If we want to swap the jewel, we need to later find its neighbour to swap
	// with (up, down, left, right).
	// Mouse intersects with jewel collider, it's game world object.
	// Get object for its type and game world position and work with it.
	private Jewel getSelectedJewel(Vector3 _v3Input)
	{
		// Casts from the main camera through the pointer for up to 100 units. The first collider
		// hit decides, and the result is null when nothing is hit or the hit object has no Jewel.
		Ray ray = Camera.main.ScreenPointToRay(_v3Input);
		RaycastHit hitInfo;
		if (!Physics.Raycast(ray, out hitInfo, 100.0f))
		{
			return null;
		}
		GameObject gameObject = hitInfo.collider.gameObject;
		if (gameObject == null)
		{
			return null;
		}
		return gameObject.GetComponent<Jewel>();
	}

	// ============================================================================
	// Basic game swapping logic & physics.
	private void swipeJewel(Direction _eDirection, int _iX = -1, int _iY = -1)
	{
		// A selection with coordinates outside the grid is ignored.
		if (!isPossiblePosX(_iX) || !isPossiblePosY(_iY))
		{
			return;
		}
		// The play state becomes _eSwap even when the neighbour turns out not to be swappable.
		_ePlayState = GameplayState._eSwap;
		switch (_eDirection)
		{
		case Direction.down:
			// Each direction checks that the neighbour index stays inside the grid, then
			// isPossibleSwitch records that neighbour as _scrTmpSwapped. Only then are the jewels
			// moved and the swap sound played. Direction.down targets row _iY + 1 and Direction.up
			// targets row _iY - 1.
			if (_iY + 1 >= _confLevel._iTOTAL_ROWS)
			{
				break;
			}
			if (isPossibleSwitch(_iX, _iY + _confGame._iDefIntVal))
			{
				switchBalloons();
				playSound(_acSwap);
			}
			break;
		case Direction.left:
			if (_iX - _confGame._iDefIntVal < 0)
			{
				break;
			}
			if (isPossibleSwitch(_iX - _confGame._iDefIntVal, _iY))
			{
				switchBalloons();
				playSound(_acSwap);
			}
			break;
		case Direction.right:
			if (_iX + _confGame._iDefIntVal >= _confLevel._iTOTAL_COLS)
			{
				break;
			}
			if (isPossibleSwitch(_iX + _confGame._iDefIntVal, _iY))
			{
				switchBalloons();
				playSound(_acSwap);
			}
			break;
		case Direction.up:
			if (_iY - _confGame._iDefIntVal < _confGame._iStartValue)
			{
				break;
			}
			if (isPossibleSwitch(_iX, _iY - _confGame._iDefIntVal))
			{
				switchBalloons();
				playSound(_acSwap);
			}
			break;
		}
	}

	// ============================================================================
	// Checks that the target jewel exists and is enabled and keeps it as the
	// swapped one.
	private bool isPossibleSwitch(int _iX, int _iY)
	{
		if (_scrGameObj[_iX, _iY] == null)
		{
			return false;
		}
		if (!_scrGameObj[_iX, _iY].isEnable())
		{
			return false;
		}
		// Storing the neighbour here is what gives destroyGroupedGameObject its second jewel.
		_scrTmpSwapped = _scrGameObj[_iX, _iY];
		return true;
	}

	// ============================================================================
	// Both jewels get each other's position as their target and start moving,
	// swap effects are played on both cells and the matrices are updated.
	public void switchBalloons(bool _bSwapBack = true)
	{
		// Each effect is placed on one jewel's current position, at z -2, before anything moves.
		_swapEffect[0].transform.position = new Vector3(_scrTmpSwapped.transform.position.x, _scrTmpSwapped.transform.position.y, -2f);
		_swapEffect[1].transform.position = new Vector3(_scrTmpSelected.transform.position.x, _scrTmpSelected.transform.position.y, -2f);
		// Both swapProperty calls read the other jewel's transform before startSwap moves either
		// one, so each jewel gets the other's starting position as its target.
		_scrTmpSelected.swapProperty(_scrTmpSwapped.transform.position);
		_scrTmpSwapped.swapProperty(_scrTmpSelected.transform.position);
		_scrTmpSelected.startSwap(_bSwapBack);
		_scrTmpSwapped.startSwap(_bSwapBack);
		_swapEffect[0].Play();
		_swapEffect[1].Play();
		// The grids swap at once, before the move animation finishes, so the group tests in
		// destroyGroupedGameObject see the new layout. Calling this again with the same pair for a
		// swap-back swaps the grids back as well.
		ChangeSwapMatrix(_scrTmpSelected._iX, _scrTmpSelected._iY, _scrTmpSwapped._iX, _scrTmpSwapped._iY);
	}

	// ============================================================================
	// We update posiont and jewel matricies.
	// jewels are objects in the game world
	public void ChangeSwapMatrix(int _iX1, int _iY1, int _iX2, int _iY2)
	{
		// Swaps the two cells in both grids, then rewrites each jewel's _iX and _iY to its new
		// cell. E.g. after swapping (2,3) and (3,3), the jewel that was at (2,3) reports _iX 3.
		GameObject gameObject = _goGameObjs[_iX1, _iY1];
		_goGameObjs[_iX1, _iY1] = _goGameObjs[_iX2, _iY2];
		_goGameObjs[_iX2, _iY2] = gameObject;
		Jewel jewel = _scrGameObj[_iX1, _iY1];
		_scrGameObj[_iX1, _iY1] = _scrGameObj[_iX2, _iY2];
		_scrGameObj[_iX2, _iY2] = jewel;
		_scrGameObj[_iX2, _iY2]._iX = _iX2;
		_scrGameObj[_iX2, _iY2]._iY = _iY2;
		_scrGameObj[_iX1, _iY1]._iX = _iX1;
		_scrGameObj[_iX1, _iY1]._iY = _iY1;
	}

	// ============================================================================
	// Reshuffle balloon
	public void changeReshuffleMatrix(int _iX, int _iY, int _iX2, int _iY2)
	{
		// Copies one way: the target cell gets the source cell's objects, and the jewel's
		// coordinates become the target's. The source cell is not cleared here.
		GameObject gameObject = _goGameObjs[_iX, _iY];
		_goGameObjs[_iX2, _iY2] = gameObject;
		Jewel jewel = _scrGameObj[_iX, _iY];
		_scrGameObj[_iX2, _iY2] = jewel;
		_scrGameObj[_iX2, _iY2]._iX = _iX2;
		_scrGameObj[_iX2, _iY2]._iY = _iY2;
	}

	// ============================================================================
	// Collects same-colored neighbours of a cell horizontally and vertically.
	private bool testGroupObject(ArrayList _alTestGroup, int _iX, int _iY, int _iType)
	{
		// Clears both scratch lists, then collects the runs in all four directions; the start
		// jewel itself is not included.
		_alJewelVertical.Clear();
		_alJewelHorizontal.Clear();
		testOnLeft(_alJewelHorizontal, _iX, _iY, _iType);
		testOnRight(_alJewelHorizontal, _iX, _iY, _iType);
		testOnUp(_alJewelVertical, _iX, _iY, _iType);
		testOnDown(_alJewelVertical, _iX, _iY, _iType);
		_alTestGroup.AddRange(_alJewelHorizontal);
		_alTestGroup.AddRange(_alJewelVertical);
		// True when any orthogonal neighbour shares the colour, even a single one. createJewel
		// uses this to reject colours, not to find matches of three.
		return _alTestGroup.Count > _confGame._iStartValue;
	}

	// ============================================================================
	// Groups of 5 create a spectrum bomb, crossings a classic bomb, lines of 4
	// a vertical or horizontal bomb; lines of 3 are only destroyed.
	private bool finalGroupObject(ArrayList _alTestGroup, int _iX, int _iY, int _iType, bool _bCheckDuplicates = false, bool _bIncMultiplicator = false)
	{
		// Appends to _alJewelToDestroy without clearing it, so a second call in the same pass also
		// returns true when an earlier call already queued jewels. The counts exclude the centre.
		// E.g. for row colours [2,2,5,2,2,2] with the centre at x 3, left stops at the 5 (0) and
		// right finds x 4 and x 5 (2), so left + right = 2 is a line of three.
		_alJewelVertical.Clear();
		_alJewelHorizontal.Clear();
		int left = testOnLeft(_alJewelHorizontal, _iX, _iY, _iType, _bCheckDuplicates);
		int right = testOnRight(_alJewelHorizontal, _iX, _iY, _iType, _bCheckDuplicates);
		int up = testOnUp(_alJewelVertical, _iX, _iY, _iType, _bCheckDuplicates);
		int down = testOnDown(_alJewelVertical, _iX, _iY, _iType, _bCheckDuplicates);
		// Five or more in a line (four neighbours plus the centre): the run is queued, the centre
		// is taken back out, and comboBomb gives it code 3.
		if (left + right >= 4 || up + down >= 4)
		{
			_alJewelToDestroy.AddRange(_alJewelVertical);
			_alJewelToDestroy.AddRange(_alJewelHorizontal);
			_alJewelToDestroy.Remove(_scrGameObj[_iX, _iY]);
			comboBomb(_scrGameObj[_iX, _iY], 3);
			return _alJewelToDestroy.Count > _confGame._iStartValue;
		}
		// Two runs of at least three crossing at the centre (an L, T or plus shape): the centre is
		// taken out of the queue, protected, and given code 1.
		if (left + right >= 2 && up + down >= 2)
		{
			_alJewelToDestroy.AddRange(_alJewelVertical);
			_alJewelToDestroy.AddRange(_alJewelHorizontal);
			_alJewelToDestroy.Remove(_scrGameObj[_iX, _iY]);
			_scrGameObj[_iX, _iY]._bIsProtected = true;
			comboBomb(_scrGameObj[_iX, _iY], 1);
			return _alJewelToDestroy.Count > 0;
		}
		// A horizontal line of four: the vertical neighbours are dropped, the centre gets code 7,
		// and the queued jewels pass through editJewelMultiplicator.
		if (left + right >= 3)
		{
			_alJewelVertical.Clear();
			_alJewelToDestroy.AddRange(_alJewelVertical);
			_alJewelToDestroy.AddRange(_alJewelHorizontal);
			_alJewelToDestroy.Remove(_scrGameObj[_iX, _iY]);
			_scrGameObj[_iX, _iY]._bIsProtected = true;
			comboBomb(_scrGameObj[_iX, _iY], 7);
			editJewelMultiplicator(_alJewelToDestroy);
			return _alJewelToDestroy.Count > 0;
		}
		// A vertical line of four: the horizontal neighbours are dropped and the centre gets code
		// 2.
		if (up + down >= 3)
		{
			_alJewelHorizontal.Clear();
			_alJewelToDestroy.AddRange(_alJewelVertical);
			_alJewelToDestroy.AddRange(_alJewelHorizontal);
			_alJewelToDestroy.Remove(_scrGameObj[_iX, _iY]);
			_scrGameObj[_iX, _iY]._bIsProtected = true;
			comboBomb(_scrGameObj[_iX, _iY], 2);
			editJewelMultiplicator(_alJewelToDestroy);
			return _alJewelToDestroy.Count > 0;
		}
		if (up == 1 && down == 1 && right == 1 && left == 1)
		{
			_alJewelToDestroy.AddRange(_alJewelVertical);
			_alJewelToDestroy.AddRange(_alJewelHorizontal);
			_alJewelToDestroy.Remove(_scrGameObj[_iX, _iY]);
			_scrGameObj[_iX, _iY]._bIsProtected = true;
			comboBomb(_scrGameObj[_iX, _iY], 1);
			editJewelMultiplicator(_alJewelToDestroy);
			return _alJewelToDestroy.Count > 0;
		}
		// A plain line of three: the centre is queued with its two neighbours and no bomb forms.
		if (left + right == 2)
		{
			_alJewelVertical.Clear();
			_alJewelHorizontal.Add(_scrGameObj[_iX, _iY]);
			_alJewelToDestroy.AddRange(_alJewelHorizontal);
			return _alJewelToDestroy.Count > 0;
		}
		if (up + down == 2)
		{
			_alJewelHorizontal.Clear();
			_alJewelVertical.Add(_scrGameObj[_iX, _iY]);
			_alJewelToDestroy.AddRange(_alJewelVertical);
			return _alJewelToDestroy.Count > 0;
		}
		// No match: nothing is added, so the result only reflects jewels queued before this call.
		_alJewelVertical.Clear();
		_alJewelHorizontal.Clear();
		_alJewelToDestroy.AddRange(_alJewelHorizontal);
		_alJewelToDestroy.AddRange(_alJewelVertical);
		return _alJewelToDestroy.Count >= 1;
	}

	// ============================================================================
	// If we use a bomb in combination with another bomb (classic, cross, spectrum)
	// It's behaving according to the real possibilities.
	private void comboBomb(Jewel _tmpJewel, int _iBonus)
	{
		// Marks the board as protected while a bomb forms. The branches look at the bonus the
		// centre jewel already carries, before it receives the new code _iBonus.
		_bGlobalProtection = true;
		// An existing classic, vertical or horizontal bomb stores the new code and starts a spine
		// animation whose Complete callback clears the old bomb's area. The jewel then continues
		// below, where it is protected and set up as the new bomb.
		if (_tmpJewel._iBonus == 1)
		{
			transformBombClassicExplosion(_tmpJewel._iX, _tmpJewel._iY, _iBonus, true);
		}
		else if (_tmpJewel._iBonus == 7)
		{
			transformBombVerticalExplosion(_tmpJewel._iX, _tmpJewel._iY, _iBonus, true);
		}
		else if (_tmpJewel._iBonus == 2)
		{
			transformBombHorizontalExplosion(_tmpJewel._iX, _tmpJewel._iY, _iBonus, true);
		}
		else if (_tmpJewel._iBonus == 3)
		{
			// An existing spectrum jewel has its multiplier zeroed before it takes the new bomb
			// code below.
			_tmpJewel.setMultiplicator(0);
		}
		else if (_tmpJewel._iBonus == 5)
		{
			// An escape object caught in a group counts as escaped: the score and escape count
			// rise and a classic explosion plays on its cell. For new codes 1, 7, 2 or 3, its
			// bonus is cleared and it takes that bomb. It returns before the block check below.
			_scrSceneGame.incScore(_scoreSystem._iScoreEscape);
			_scrSceneGame.updateEscapeCount(_confGame._iDefIntVal);
			_scrGameObjExplosion[_tmpJewel._iX, _tmpJewel._iY].playExplosion(JewelExplosion.ExplosionType.classic, _scrGameObj[_tmpJewel._iX, _tmpJewel._iY]._iType, true, _scoreSystem._iScoreEscape, _tmpJewel._iX % 2 == 0);
			if (_iBonus == 1)
			{
				_tmpJewel._iBonus = 0;
				_tmpJewel.setBombByBonus(_iBonus, false);
			}
			else if (_iBonus == 7)
			{
				_tmpJewel._iBonus = 0;
				_tmpJewel.setBombByBonus(_iBonus, false);
			}
			else if (_iBonus == 2)
			{
				_tmpJewel._iBonus = 0;
				_tmpJewel.setBombByBonus(_iBonus, false);
			}
			else if (_iBonus == 3)
			{
				_tmpJewel._iBonus = 0;
				_tmpJewel.setMultiplicator(0);
				_tmpJewel.setBombByBonus(_iBonus, false);
			}
			_tmpJewel._bIsProtected = true;
			return;
		}
		// Plain jewels and transformed bombs arrive here. The jewel is protected and set up as the
		// new bomb, and in block mode the block under it is destroyed.
		_tmpJewel._bIsProtected = true;
		_tmpJewel.setBombByBonus(_iBonus, false);
		if (_scrSceneGame.IsModeBlock() && _scrGameTile[_tmpJewel._iX, _tmpJewel._iY] != null)
		{
			_scrGameTile[_tmpJewel._iX, _tmpJewel._iY].destroyBlock();
		}
	}

	// ============================================================================
	// Edit multiplicator used for scores when we made a combo.
	private void editJewelMultiplicator(ArrayList _alJewelEdit)
	{
		// Calls incMultiplicator(0) on every jewel in the list, including ones queued by earlier
		// calls.
		for (int i = _confGame._iStartValue; i < _alJewelEdit.Count; i++)
		{
			Jewel j = _alJewelEdit[i] as Jewel;
			j.incMultiplicator(0);
		}
	}

	// ============================================================================
	// Scans the whole board for new groups after jewels have settled, crossings
	// of grouped jewels are turned into classic bombs.
	private void checkForCombo()
	{
		// Scans every enabled jewel to find groups formed after falls, column by column from the
		// left and each column from the top row down. groups collects every queued group of the
		// scan, newBombs holds the jewels turned into crossing bombs, and _alBombTest holds jewels
		// already used by such a crossing.
		ArrayList groups = new ArrayList();
		ArrayList newBombs = new ArrayList();
		_alBombTest.Clear();
		newBombs.Clear();
		for (int i = _confGame._iStartValue; i < _confLevel._iTOTAL_COLS; i++)
		{
			for (int row = _confLevel._iTOTAL_ROWS - 1; row >= _confGame._iStartValue; row--)
			{
				if (_scrGameObj[i, row] != null)
				{
					if (_scrGameObj[i, row].isEnable())
					{
						// A jewel in the latest queued group is tested as a crossing point. Two
						// runs of three or more through it make it a classic bomb (code 1) instead
						// of being destroyed.
						if (isJewelOnGroup(_scrGameObj[i, row]))
						{
							if (_alBombTest.Contains(_scrGameObj[i, row]))
							{
								continue;
							}
							ArrayList horizontal = new ArrayList();
							ArrayList vertical = new ArrayList();
							int left = testOnLeft(horizontal, i, row, _scrGameObj[i, row]._iType);
							int right = testOnRight(horizontal, i, row, _scrGameObj[i, row]._iType);
							int up = testOnUp(vertical, i, row, _scrGameObj[i, row]._iType);
							int down = testOnDown(vertical, i, row, _scrGameObj[i, row]._iType);
							if (left + right >= 2 && up + down >= 2)
							{
								_alBombTest.AddRange(horizontal);
								_alBombTest.AddRange(vertical);
								_alJewelToDestroy.Remove(_scrGameObj[i, row]);
								_scrGameObj[i, row]._bIsProtected = true;
								comboBomb(_scrGameObj[i, row], 1);
								newBombs.Add(_scrGameObj[i, row]);
							}
							else if (up == 1 && down == 1 && right == 1 && left == 1)
							{
								_alBombTest.AddRange(horizontal);
								_alBombTest.AddRange(vertical);
								_alJewelToDestroy.Remove(_scrGameObj[i, row]);
								_scrGameObj[i, row]._bIsProtected = true;
								comboBomb(_scrGameObj[i, row], 1);
								newBombs.Add(_scrGameObj[i, row]);
							}
						}
						else
						{
							// The destroy list is rebuilt per jewel. Groups found so far are kept
							// in groups and restored by eliminateDuplicates.
							_alJewelToDestroy.Clear();
							_alJewelTestGroup.Clear();
							// A jewel already in an earlier group of this scan gets the same
							// crossing test; any other jewel is treated as the start of a new
							// group.
							if (isJewelOnComboGroup(groups, _scrGameObj[i, row]))
							{
								if (!_alBombTest.Contains(_scrGameObj[i, row]))
								{
									ArrayList horizontal = new ArrayList();
									ArrayList vertical = new ArrayList();
									int left = testOnLeft(horizontal, i, row, _scrGameObj[i, row]._iType);
									int right = testOnRight(horizontal, i, row, _scrGameObj[i, row]._iType);
									int up = testOnUp(vertical, i, row, _scrGameObj[i, row]._iType);
									int down = testOnDown(vertical, i, row, _scrGameObj[i, row]._iType);
									if (left + right >= 2 && up + down >= 2)
									{
										_alBombTest.AddRange(horizontal);
										_alBombTest.AddRange(vertical);
										_alJewelToDestroy.Remove(_scrGameObj[i, row]);
										_scrGameObj[i, row]._bIsProtected = true;
										comboBomb(_scrGameObj[i, row], 1);
										newBombs.Add(_scrGameObj[i, row]);
									}
									else if (up == 1 && down == 1 && right == 1 && left == 1)
									{
										_alBombTest.AddRange(horizontal);
										_alBombTest.AddRange(vertical);
										_alJewelToDestroy.Remove(_scrGameObj[i, row]);
										_scrGameObj[i, row]._bIsProtected = true;
										comboBomb(_scrGameObj[i, row], 1);
										newBombs.Add(_scrGameObj[i, row]);
									}
								}
							}
							else
							{
								finalGroupObject(_alJewelTestGroup, i, row, _scrGameObj[i, row]._iType, true, true);
								// A group of at least three is added to groups and counted for the
								// combo message. Every member is tagged with the current
								// multiplier, which then rises by one: with _iGlobalMultiplicator
								// 2 after a swap, the first cascade group is tagged 2 and the next
								// one 3.
								if (_alJewelToDestroy.Count >= 3)
								{
									groups.AddRange(_alJewelToDestroy);
									_scrMessageController.updateCounter();
									for (int j = _confGame._iStartValue; j < _alJewelToDestroy.Count; j++)
									{
										(_alJewelToDestroy[j] as Jewel).setMultiplicator(_iGlobalMultiplicator);
									}
									if (_alJewelToDestroy.Count > 0)
									{
										_iGlobalMultiplicator++;
									}
								}
							}
						}
					}
				}
			}
		}
		// Jewels that became bombs are taken out of groups. k steps back after each removal
		// because ArrayList.Remove shifts the later entries left.
		for (int k = _confGame._iStartValue; k < groups.Count; k++)
		{
			if (newBombs.Contains(groups[k] as Jewel))
			{
				_alJewelToDestroy.Remove(groups[k] as Jewel);
				groups.Remove(groups[k] as Jewel);
				k--;
			}
		}
		// Rebuilds the destroy queue from groups and sets or clears the combo and protection
		// flags.
		eliminateDuplicates(groups);
	}

	// ============================================================================
	private void eliminateDuplicates(ArrayList _alNeedEdit)
	{
		// Keeps the first occurrence of each jewel and drops nulls, in order: [A, B, B, null, C]
		// becomes [A, B, C]. The destroy queue is then replaced by this list.
		ArrayList unique = new ArrayList();
		foreach (object item in _alNeedEdit)
		{
			if (!unique.Contains(item) && item != null)
			{
				unique.Add(item);
			}
		}
		_alJewelToDestroy.Clear();
		_alJewelToDestroy.AddRange(unique);
		setCheckCombo(false);
		if (_alJewelToDestroy.Count > 0)
		{
			_bGlobalProtection = true;
		}
		else
		{
			_bGlobalProtection = false;
		}
		// This assignment decides the flag and overwrites the setCheckCombo(false) above, so
		// another scan follows only if this one queued jewels.
		_bCheckForCombo = _alJewelToDestroy.Count > 0 ? true : false;
	}

	// ============================================================================
	private bool isJewelOnGroup(Jewel _scrTmpJewel)
	{
		// True when the jewel is anywhere in _alJewelToDestroy; an empty queue gives false.
		for (int i = _confGame._iStartValue; i < _alJewelToDestroy.Count; i++)
		{
			if (_alJewelToDestroy.Contains(_scrTmpJewel))
			{
				return true;
			}
		}
		return false;
	}

	// ============================================================================
	private bool isJewelOnComboGroup(ArrayList _alTargetGroup, Jewel _scrTmpJewel)
	{
		// True when the jewel is anywhere in the given list; an empty list gives false.
		for (int i = _confGame._iStartValue; i < _alTargetGroup.Count; i++)
		{
			if (_alTargetGroup.Contains(_scrTmpJewel))
			{
				return true;
			}
		}
		return false;
	}

	// ============================================================================
	// Resolves the player's swap: spectrum and bomb combinations, groups on
	// both swapped jewels, or a swap back when nothing matches.
	private bool destroyGroupedGameObject(Jewel _jSelected, Jewel _jSwaped)
	{
		// Called on every gameplay frame. It acts only after swipeJewel and isPossibleSwitch have
		// left both jewels of a swap.
		if (_jSelected == null)
		{
			return false;
		}
		if (_jSwaped == null)
		{
			return false;
		}
		// Two spectrum jewels swapped together: both lose their code and every destroyable jewel
		// on the board gets a fireball. Like each resolved move below, this spends a move (or uses
		// up an armed bonus move instead), raises both escape flags in escape mode, and clears the
		// pair.
		if (_jSelected._iBonus == 3 && _jSwaped._iBonus == 3)
		{
			_jSelected._iBonus = 0;
			_jSwaped._iBonus = 0;
			bombDoubleSpectum(_jSelected._iX, _jSelected._iY);
			if (_bBonusMove)
			{
				_scrSceneGame._components._goBonusMoveSelector.SetActive(false);
				_scrSceneGame._components._goBonusMovePS.SetActive(false);
				_bBonusMove = false;
			}
			else
			{
				_scrSceneGame.updateMoves();
			}
			if (_scrSceneGame.IsModeEscape())
			{
				_bEnableRise = _bEnableRiseAdd = true;
			}
			_scrTmpSelected = null;
			_scrTmpSwapped = null;
			return false;
		}
		// One spectrum jewel: it fires at every jewel of the other jewel's colour, passing the
		// other's bonus code on to the fireballs. A swap with a downfall object (code 4) skips
		// this and goes on to the checks below.
		if (_jSelected._iBonus == 3 || _jSwaped._iBonus == 3)
		{
			if (_jSelected._iBonus == 3)
			{
				if (_jSwaped._iBonus != 4)
				{
					_jSelected._iBonus = 0;
					bombSpectrumExplosion(_jSelected._iX, _jSelected._iY, _jSwaped._iType, _jSwaped._iBonus);
					if (_bBonusMove)
					{
						_scrSceneGame._components._goBonusMoveSelector.SetActive(false);
						_scrSceneGame._components._goBonusMovePS.SetActive(false);
						_bBonusMove = false;
					}
					else
					{
						_scrSceneGame.updateMoves();
					}
					if (_scrSceneGame.IsModeEscape())
					{
						_bEnableRise = _bEnableRiseAdd = true;
					}
					_scrTmpSelected = null;
					_scrTmpSwapped = null;
					return false;
				}
			}
			else if (_jSwaped._iBonus == 3 && _jSelected._iBonus != 4)
			{
				_jSwaped._iBonus = 0;
				bombSpectrumExplosion(_jSwaped._iX, _jSwaped._iY, _jSelected._iType, _jSelected._iBonus);
				if (_bBonusMove)
				{
					_scrSceneGame._components._goBonusMoveSelector.SetActive(false);
					_scrSceneGame._components._goBonusMovePS.SetActive(false);
					_bBonusMove = false;
				}
				else
				{
					_scrSceneGame.updateMoves();
				}
				if (_scrSceneGame.IsModeEscape())
				{
					_bEnableRise = _bEnableRiseAdd = true;
				}
				_scrTmpSelected = null;
				_scrTmpSwapped = null;
				return false;
			}
		}
		// Two jewels with nonzero codes other than 4: prepareBonusCombination acts only on two
		// classic bombs, with a 5×5 blast. Any other pair falls through to the group test.
		if (_jSelected._iBonus != 0 && _jSwaped._iBonus != 0 && _jSelected._iBonus != 4 && _jSwaped._iBonus != 4 && prepareBonusCombination(_jSelected, _jSwaped))
		{
			if (_bBonusMove)
			{
				_scrSceneGame._components._goBonusMoveSelector.SetActive(false);
				_scrSceneGame._components._goBonusMovePS.SetActive(false);
				_bBonusMove = false;
			}
			else
			{
				_scrSceneGame.updateMoves();
			}
			if (_scrSceneGame.IsModeEscape())
			{
				_bEnableRise = _bEnableRiseAdd = true;
			}
			_scrTmpSelected = null;
			_scrTmpSwapped = null;
			return false;
		}
		ArrayList selectedGroup = new ArrayList();
		ArrayList swappedGroup = new ArrayList();
		// Empties the queue so that both group tests start clean.
		_alJewelToDestroy.Clear();
		_ePlayState = GameplayState._eGroup;
		bool selectedMatched = finalGroupObject(selectedGroup, _jSelected._iX, _jSelected._iY, _jSelected._iType, false, false);
		// Restarts the multiplier for this move. If the selected jewel matched, its queued group
		// is tagged 1 and the multiplier becomes 2.
		_iGlobalMultiplicator = 1;
		if (selectedMatched)
		{
			for (int i = _confGame._iStartValue; i < _alJewelToDestroy.Count; i++)
			{
				(_alJewelToDestroy[i] as Jewel).setMultiplicator(_iGlobalMultiplicator);
			}
			_iGlobalMultiplicator++;
		}
		// Because finalGroupObject appends, this is also true when only the selected jewel
		// matched. Entries whose multiplier reads 0 are tagged with the running multiplier, or
		// with 2 when the selected jewel also matched, and the multiplier rises once.
		bool swappedMatched = finalGroupObject(swappedGroup, _jSwaped._iX, _jSwaped._iY, _jSwaped._iType, selectedMatched, false);
		if (swappedMatched)
		{
			bool newlyTagged = false;
			for (int j = _confGame._iStartValue; j < _alJewelToDestroy.Count; j++)
			{
				Jewel jewel = _alJewelToDestroy[j] as Jewel;
				if (jewel.getMultiplicator() == 0)
				{
					newlyTagged = true;
					if (!selectedMatched)
					{
						jewel.setMultiplicator(_iGlobalMultiplicator);
					}
					else
					{
						jewel.setMultiplicator(2);
					}
				}
			}
			if (newlyTagged)
			{
				_iGlobalMultiplicator++;
			}
		}
		// No match on either side: the jewels are swapped back with the swap-back sound and no
		// move is spent. With a bonus move armed, the swap is kept instead and the bonus move is
		// used up.
		if (!selectedMatched && !swappedMatched)
		{
			_ePlayState = GameplayState._eSwapback;
			if (_bBonusMove)
			{
				_scrSceneGame._components._goBonusMoveSelector.SetActive(false);
				_scrSceneGame._components._goBonusMovePS.SetActive(false);
				_bBonusMove = false;
			}
			else
			{
				switchBalloons();
				playSound(_acSwapBack);
			}
			_scrTmpSelected = null;
			_scrTmpSwapped = null;
			return false;
		}
		// A match on either side spends a move, or the armed bonus move. The queued jewels are
		// destroyed on the next gameplay frame.
		if (selectedMatched || swappedMatched)
		{
			if (_bBonusMove)
			{
				_scrSceneGame._components._goBonusMoveSelector.SetActive(false);
				_scrSceneGame._components._goBonusMovePS.SetActive(false);
				_bBonusMove = false;
			}
			else
			{
				_scrSceneGame.updateMoves();
			}
			if (_scrSceneGame.IsModeEscape())
			{
				_bEnableRise = _bEnableRiseAdd = true;
			}
			_scrTmpSelected = null;
			_scrTmpSwapped = null;
			return false;
		}
		_ePlayState = GameplayState._eDestroy;
		_scrTmpSelected = null;
		_scrTmpSwapped = null;
		_bGlobalProtection = false;
		return true;
	}

	// ============================================================================
	// Two classic bombs swapped together explode in a larger area.
	private bool prepareBonusCombination(Jewel _jSelected, Jewel _jSwaped)
	{
		// Two classic bombs clear the 5×5 square around the selected one at once. Two spectrum
		// jewels only return true here.
		if (_jSelected._iBonus == 1 && _jSwaped._iBonus == 1)
		{
			bombCombClassic2x(_jSelected._iX, _jSelected._iY, _jSwaped._iX, _jSwaped._iY);
			return true;
		}
		if (_jSelected._iBonus == 3 && _jSwaped._iBonus == 3)
		{
			return true;
		}
		return false;
	}

	// ============================================================================
	// Updading autohint controller, time based on settings.
	// AI is checked if there is a possible hint based on matrix combination.
	// Reshuffle is called is such combination is lost.
	private bool updateAutohint()
	{
		// While the timer runs, an idle board with no cached hint asks the hint controller for
		// one; idle means nothing moving, waiting, exploding or respawning. If none is found, a
		// reshuffle starts and the timer restarts. The controller is asked only while the cache is
		// empty, because isPossibleAutohint fills it.
		if (_fTimeToShowHint > 0.0f)
		{
			if (_alJewelHintArray.Count == 0 && !isPossibleAutohint() && !IsMovingSomeJewel() && !IsWaitingSomeJewel() && !IsRuningExplosion() && _iTotalJewelWaitingToRespawn == 0)
			{
				playReshuffle();
				resetAutohint();
			}
			_fTimeToShowHint -= Time.deltaTime;
		}
		else if (_fTimeToShowHint != -100.0f)
		{
			// Timer expired: the hint plays once, and -100 marks it as played until resetAutohint
			// restarts the countdown.
			playAutohint();
			_fTimeToShowHint = -100.0f;
		}
		return true;
	}

	// ============================================================================
	private void playAutohint()
	{
		for (int i = _confGame._iStartValue; i < _alJewelHintArray.Count; i++)
		{
			(_alJewelHintArray[i] as Jewel).playAutohint();
		}
	}

	// ============================================================================
	// Hint system use controller to get hind possibilities.
	private bool isPossibleAutohint()
	{
		// Appends rather than replaces; updateAutohint calls it only while the list is empty.
		_alJewelHintArray.AddRange(_scrHintController.getHintConmbination());
		return _alJewelHintArray.Count > 0;
	}

	// ============================================================================
	// Used within jewel controller.
	public void resetAutohint()
	{
		// Puts the hint jewels back to their touchdown animation, then clears the list and
		// restarts the countdown from _fHintDelay. Both press handlers call this on every press.
		for (int i = _confGame._iStartValue; i < _alJewelHintArray.Count; i++)
		{
			(_alJewelHintArray[i] as Jewel).playAnimation((_alJewelHintArray[i] as Jewel)._animations._Touchdown, false);
		}
		_alJewelHintArray.Clear();
		_fTimeToShowHint = _confGame._fHintDelay;
	}

	// ============================================================================
	// Call no possible moves message and play reshuffle animation.
	private void playReshuffle()
	{
		// Skipped during a running reshuffle or the happy moment. The combo check is raised so
		// that groups the shuffle creates are cleared afterwards.
		if (!_scrReshuffleController.isProgress() && _iActualGameState != _STATE_HAPPY)
		{
			_scrMessageController.PlayMessage(MessageController.M_NO_MORE_MOVES);
			_scrReshuffleController.PlayReshuffle();
			_bCheckForCombo = true;
		}
	}

	// ============================================================================
	// The recursive functions get intial points, tests them if they are valid, and then
	// performs another test at another position until invalid test are encountered.
	// Contents of arrays are returned just to get size of the Jewel list and to
	// change their state.
	// check if there is someting on the left (left.tag==currentJewel.tag) and if so increment X index etc.
	private int testOnLeft(ArrayList _alTestGroup, int _iX, int _iY, int _iType, bool _bExists = false)
	{
		// Counts same-colour jewels to the left of the start cell, without the start cell, and
		// adds each to the list. The recursion stops at column 0, at a null cell or at another
		// colour; colours [1,1,1,4] searched from x 3 for colour 1 give 3.
		if (_iX == 0)
		{
			return 0;
		}
		Jewel jewel = _scrGameObj[_iX - 1, _iY];
		if (!test(jewel, _iType))
		{
			return 0;
		}
		_alTestGroup.Add(jewel);
		return 1 + testOnLeft(_alTestGroup, _iX - 1, _iY, _iType, false);
	}

	// ============================================================================
	private int testOnRight(ArrayList _alTestGroup, int _iX, int _iY, int _iType, bool _bExists = false)
	{
		// Mirror of testOnLeft towards higher columns, stopping at the last column.
		if (_iX == _confLevel._iTOTAL_COLS - 1)
		{
			return 0;
		}
		Jewel jewel = _scrGameObj[_iX + 1, _iY];
		if (!test(jewel, _iType))
		{
			return 0;
		}
		_alTestGroup.Add(jewel);
		return 1 + testOnRight(_alTestGroup, _iX + 1, _iY, _iType, false);
	}

	// ============================================================================
	// Same for Y as for X values.
	private int testOnUp(ArrayList _alTestGroup, int _iX, int _iY, int _iType, bool _bExists = false)
	{
		// Counts towards higher row indices, stopping at the last row.
		if (_iY == _confLevel._iTOTAL_ROWS - 1)
		{
			return 0;
		}
		Jewel jewel = _scrGameObj[_iX, _iY + 1];
		if (!test(jewel, _iType))
		{
			return 0;
		}
		_alTestGroup.Add(jewel);
		return 1 + testOnUp(_alTestGroup, _iX, _iY + 1, _iType, false);
	}

	// ============================================================================
	private int testOnDown(ArrayList _alTestGroup, int _iX, int _iY, int _iType, bool _bExists = false)
	{
		// Counts towards lower row indices, stopping at row 0.
		if (_iY == 0)
		{
			return 0;
		}
		Jewel jewel = _scrGameObj[_iX, _iY - 1];
		if (!test(jewel, _iType))
		{
			return 0;
		}
		_alTestGroup.Add(jewel);
		return 1 + testOnDown(_alTestGroup, _iX, _iY - 1, _iType, false);
	}

	// ============================================================================
	// Object tested for the same color - type of jewel.
	private bool test(Jewel _testedJewel, int _iType)
	{
		if (_testedJewel == null)
		{
			return false;
		}
		if (_iType != _testedJewel._iType)
		{
			return false;
		}
		return true;
	}

	// ============================================================================
	// Destroys every jewel of the list and empties it.
	private bool destroyJewels(ArrayList _alJewelToDestroy)
	{
		bool result = false;
		if (_alJewelToDestroy.Count == 0)
		{
			return result;
		}
		// Each entry is removed as it is handled and i steps back, so the loop always works on the
		// first entry until the list is empty. Count is read on every iteration, so entries added
		// while it runs are handled in the same pass; a spectrum bomb adds its own cell, for
		// example. Returns true if any non-null jewel was handled.
		for (int i = 0; i < _alJewelToDestroy.Count; i++)
		{
			Jewel jewel = _alJewelToDestroy[i] as Jewel;
			if (jewel == null)
			{
				_alJewelToDestroy.Remove(jewel);
				i--;
			}
			else
			{
				destroyJewel(jewel._iX, jewel._iY);
				_alJewelToDestroy.Remove(jewel);
				i--;
				result = true;
			}
		}
		return result;
	}

	// ============================================================================
	public bool isSpineExpl()
	{
		return spineExpl;
	}

	// ============================================================================
	// Create spine bomb properties - settings, skins etc.
	// Runs through spine animation of bomb activation and then
	// something explodes accroding to bomb settings.
	private void createSpineBomb(int _iX, int _iY, bool trans, bool play, JewelExplosion.ExplosionType explType)
	{
		// Sets spineExpl so gameplay waits until every bomb animation has finished.
		spineExpl = true;
		string skin = string.Empty;
		// The skin name is a shape prefix plus a colour name; a classic bomb (code 1) of type 2
		// gets "round_orange". Ordinary bombs take the prefix from the jewel's current code.
		// Transformed bombs take it from explType, because the jewel already carries its new code.
		if (!trans)
		{
			switch (_scrGameObj[_iX, _iY]._iBonus)
			{
			case 1:
				skin += "round_";
				break;
			case 7:
				skin += "vertical_";
				break;
			case 2:
				skin += "horizontal_";
				break;
			}
		}
		else
		{
			switch (explType)
			{
			case JewelExplosion.ExplosionType.around:
				skin += "round_";
				break;
			case JewelExplosion.ExplosionType.horizontal:
				skin += "horizontal_";
				break;
			case JewelExplosion.ExplosionType.vertical:
				skin += "vertical_";
				break;
			}
		}
		switch (_scrGameObj[_iX, _iY]._iType)
		{
		case 0:
			skin += "blue";
			break;
		case 1:
			skin += "pink";
			break;
		case 2:
			skin += "orange";
			break;
		case 3:
			skin += "yellow";
			break;
		case 4:
			skin += "brown";
			break;
		case 5:
			skin += "green";
			break;
		case 6:
			skin += "violet";
			break;
		case 7:
			skin += "mushroom";
			break;
		}
		GameObject tmpBomb = (GameObject)Instantiate(_gameObjects._goPrefBombs);
		tmpBomb.GetComponentInChildren<Spine.Unity.SkeletonAnimation>().skeleton.SetSkin(skin);
		tmpBomb.transform.parent = _scrGameObj[_iX, _iY].transform.parent;
		tmpBomb.transform.localScale = Vector3.one * 0.175f;
		tmpBomb.transform.position = new Vector3(_scrGameObj[_iX, _iY].transform.position.x, _scrGameObj[_iX, _iY].transform.position.y, -6.0f);
		// Happy-moment bombs animate at 2× speed and all others at 0.7×.
		if (_iActualGameState == _STATE_HAPPY)
		{
			tmpBomb.GetComponentInChildren<Spine.Unity.SkeletonAnimation>().timeScale = 2.0f;
		}
		else
		{
			tmpBomb.GetComponentInChildren<Spine.Unity.SkeletonAnimation>().timeScale = 0.7f;
		}
		// The jewel is pushed to z 7 while the bomb plays over its cell at z -6. The transformed
		// path puts it back at local z 0 when the animation completes.
		_scrGameObj[_iX, _iY].transform.position = new Vector3(_scrGameObj[_iX, _iY].transform.position.x, _scrGameObj[_iX, _iY].transform.position.y, 7.0f);
		// The raised pitch stays on the shared audio source until BoosterAC sets it back to 1.
		_audioSource.pitch = 1.15f;
		if (_scrGameObj[_iX, _iY]._iBonus == 7 || _scrGameObj[_iX, _iY]._iBonus == 2 || _scrGameObj[_iX, _iY]._iBonus == 1)
		{
			if (_iActualGameState != _STATE_HAPPY)
			{
				playSound(_scrSceneGame._sounds._acBombCross);
			}
		}
		// Tracked so the callback can tell when the last running bomb finishes, and so free can
		// destroy any left over.
		spineBomb.Add(tmpBomb);
		if ((bool)tmpBomb.GetComponentInChildren<Spine.Unity.SkeletonAnimation>())
		{
			// On completion, the instance destroys itself and clears spineExpl if it was the last
			// one, and only then runs the blast. The cells the blast queues are destroyed on a
			// later gameplay frame.
			tmpBomb.GetComponentInChildren<Spine.Unity.SkeletonAnimation>().state.Complete += delegate {
				Destroy(tmpBomb);
				spineBomb.Remove(tmpBomb);
				if (spineBomb.Count == 0)
				{
					spineExpl = false;
				}
				// Ordinary bombs read the jewel's code again at completion time and explode by
				// that code.
				if (!trans)
				{
					switch (_scrGameObj[_iX, _iY]._iBonus)
					{
					case 1:
						bombClassicExplosion(_iX, _iY, true, false);
						break;
					case 7:
						bombVerticalExplosion(_iX, _iY);
						break;
					case 2:
						bombHorizontalExplosion(_iX, _iY);
						break;
					}
				}
				else
				{
					// Transformed bombs clear the old bomb's area: a 3×3 square for around,
					// skipping protected jewels such as the centre, or the full row or column.
					_scrGameObj[_iX, _iY].transform.localPosition = new Vector3(_scrGameObj[_iX, _iY].transform.localPosition.x, _scrGameObj[_iX, _iY].transform.localPosition.y, 0f);
					switch (explType)
					{
					case JewelExplosion.ExplosionType.around:
						if (play)
						{
							_scrGameObjExplosion[_iX, _iY].playExplosion(explType, _scrGameObj[_iX, _iY]._iType, true, 720, _iX % 2 == 0);
						}
						for (int i = _iX - 1; i < _iX + 2; i++)
						{
							for (int j = _iY - 1; j < _iY + 2; j++)
							{
								if (isPossiblePosX(i) && isPossiblePosY(j) && isPossibleToDestroy(i, j) && !_scrGameObj[i, j]._bIsProtected)
								{
									_scrGameObj[i, j].setMultiplicator(0);
									_alJewelToDestroy.Add(_scrGameObj[i, j]);
								}
							}
						}
						break;
					case JewelExplosion.ExplosionType.horizontal:
						if (play)
						{
							_scrGameObjExplosion[_iX, _iY].playExplosion(explType, _scrGameObj[_iX, _iY]._iType, true, 1350, _iX % 2 == 0);
							_scrSceneGame.incScore(1350);
						}
						crossRowLeft(_iX, _iY);
						crossRowRight(_iX, _iY);
						break;
					case JewelExplosion.ExplosionType.vertical:
						if (play)
						{
							_scrGameObjExplosion[_iX, _iY].playExplosion(explType, _scrGameObj[_iX, _iY]._iType, true, 1350, _iX % 2 == 0);
							_scrSceneGame.incScore(1350);
						}
						crossColUp(_iX, _iY);
						crossColDown(_iX, _iY);
						break;
					}
				}
			};
		}
	}

	// ============================================================================
	// Destroy current jewel.
	private void destroyJewel(int _iX, int _iY)
	{
		// Out-of-range, disabled or protected jewels are skipped.
		if (!isPossiblePosX(_iX) || !isPossiblePosY(_iY))
		{
			return;
		}
		if (!_scrGameObj[_iX, _iY].isEnable())
		{
			return;
		}
		if (_scrGameObj[_iX, _iY].isProtected())
		{
			return;
		}
		// Plain jewels and escape objects are destroyed directly. Bombs 1, 7 and 2 start a spine
		// animation that queues their area later, and a spectrum jewel fires at a random colour.
		// Any other code, such as a downfall object (4), is not destroyed here.
		switch (_scrGameObj[_iX, _iY]._iBonus)
		{
		case 0:
			destroyOnlyOne(_iX, _iY);
			break;
		case 1:
			createSpineBomb(_iX, _iY, false, false, JewelExplosion.ExplosionType.around);
			break;
		case 7:
			createSpineBomb(_iX, _iY, false, false, JewelExplosion.ExplosionType.vertical);
			break;
		case 2:
			createSpineBomb(_iX, _iY, false, false, JewelExplosion.ExplosionType.horizontal);
			break;
		case 3:
			bombSpectrumExplosion(_iX, _iY, UnityEngine.Random.Range(0, _confLevel._iTotalColors), 0);
			break;
		case 5:
			destroyOnlyOne(_iX, _iY);
			break;
		}
	}

	// ============================================================================
	private void destroyOnlyOne(int _iX, int _iY)
	{
		// The score is the jewel's multiplier times _iScoreJewel; multiplier 3 with _iScoreJewel
		// 20 gives 60. In block mode, a block destroyed under the jewel adds _iScoreBlock. In
		// escape mode, an escape object scores _iScoreEscape and raises the escape count instead.
		// The explosion shows the same figure.
		if (_scrSceneGame.IsModeBlock())
		{
			if (_scrGameTile[_iX, _iY] != null && _scrGameTile[_iX, _iY].destroyBlock())
			{
				_scrSceneGame.incScore(_scrGameObj[_iX, _iY].getMultiplicator() * _scoreSystem._iScoreJewel + _scoreSystem._iScoreBlock);
				_scrGameObjExplosion[_iX, _iY].playExplosion(JewelExplosion.ExplosionType.classic, _scrGameObj[_iX, _iY]._iType, true, _scrGameObj[_iX, _iY].getMultiplicator() * _scoreSystem._iScoreJewel + _scoreSystem._iScoreBlock, _iX % 2 == 0);
			}
			else
			{
				_scrSceneGame.incScore(_scrGameObj[_iX, _iY].getMultiplicator() * _scoreSystem._iScoreJewel);
				_scrGameObjExplosion[_iX, _iY].playExplosion(JewelExplosion.ExplosionType.classic, _scrGameObj[_iX, _iY]._iType, true, _scrGameObj[_iX, _iY].getMultiplicator() * _scoreSystem._iScoreJewel, _iX % 2 == 0);
			}
		}
		else if (_scrSceneGame.IsModeEscape())
		{
			if (_scrGameObj[_iX, _iY]._iBonus == 5)
			{
				_scrSceneGame.incScore(_scoreSystem._iScoreEscape);
				_scrSceneGame.updateEscapeCount(_confGame._iDefIntVal);
				_scrGameObjExplosion[_iX, _iY].playExplosion(JewelExplosion.ExplosionType.classic, _scrGameObj[_iX, _iY]._iType, true, _scoreSystem._iScoreEscape, _iX % 2 == 0);
			}
			else
			{
				_scrSceneGame.incScore(_scrGameObj[_iX, _iY].getMultiplicator() * _scoreSystem._iScoreJewel);
				_scrGameObjExplosion[_iX, _iY].playExplosion(JewelExplosion.ExplosionType.classic, _scrGameObj[_iX, _iY]._iType, true, _scrGameObj[_iX, _iY].getMultiplicator() * _scoreSystem._iScoreJewel, _iX % 2 == 0);
			}
		}
		else
		{
			_scrSceneGame.incScore(_scrGameObj[_iX, _iY].getMultiplicator() * _scoreSystem._iScoreJewel);
			_scrGameObjExplosion[_iX, _iY].playExplosion(JewelExplosion.ExplosionType.classic, _scrGameObj[_iX, _iY]._iType, true, _scrGameObj[_iX, _iY].getMultiplicator() * _scoreSystem._iScoreJewel, _iX % 2 == 0);
		}
		_scrGameObj[_iX, _iY].destroyJewel();
	}

	// ============================================================================
	// Types of explosions:
	// 1. classic
	// 2. cross (vertical, horisontal)
	// 3. double classic (around, around)
	// 4. cross x2 (explode vertical and horisontal at once)
	// 5. cross/classic (explodevertical, horisontal, classic in once)
	// 6. spectrum single color
	// 7. spectrum x2 (destroy all the game field)
	// 8. spectrum/bombs (more spectrum fireballs, explode at hit)
	// 9. colored booms - multiplicator is editted (multiplicator defines how much points player gets).
	// 10. vertical
	// 11. horisontal
	// ============================================================================
	public void bombClassicExplosion(int _iX, int _iY, bool _bPlayExplosion = true, bool _bCombine = false)
	{
		// The code is cleared first, so when the centre itself is destroyed, destroyJewel treats
		// it as a plain jewel.
		_scrGameObj[_iX, _iY]._iBonus = 0;
		if (_bPlayExplosion)
		{
			if (!_bCombine)
			{
				_scrGameObjExplosion[_iX, _iY].playExplosion(JewelExplosion.ExplosionType.around, _scrGameObj[_iX, _iY]._iType, true, 720, _iX % 2 == 0);
				_scrSceneGame.incScore(720);
			}
			else
			{
				_scrGameObjExplosion[_iX, _iY].playExplosion(JewelExplosion.ExplosionType.cross_classic, _scrGameObj[_iX, _iY]._iType, true, 2100, _iX % 2 == 0);
				_scrSceneGame.incScore(2100);
			}
		}
		// Queues the 3×3 square around the centre, clipped to the grid; at (0,0) only (0,0),
		// (1,0), (0,1) and (1,1) are tested. Protected jewels and those isPossibleToDestroy
		// rejects are skipped, and queued jewels get multiplier 0.
		for (int i = _iX - 1; i < _iX + 2; i++)
		{
			for (int j = _iY - 1; j < _iY + 2; j++)
			{
				if (isPossiblePosX(i) && isPossiblePosY(j) && isPossibleToDestroy(i, j) && !_scrGameObj[i, j]._bIsProtected)
				{
					_scrGameObj[i, j].setMultiplicator(0);
					_alJewelToDestroy.Add(_scrGameObj[i, j]);
				}
			}
		}
	}

	// ============================================================================
	public void transformBombClassicExplosion(int _iX, int _iY, int _iNewBonus, bool _bPlayExplosion = true)
	{
		_scrGameObj[_iX, _iY]._iBonus = _iNewBonus;
		createSpineBomb(_iX, _iY, true, _bPlayExplosion, JewelExplosion.ExplosionType.around);
	}

	// ============================================================================
	// Create bomb explosion around selected jewel.
	public void bombCombClassic2x(int _iX, int _iY, int _iX2, int _iY2)
	{
		_scrGameObj[_iX, _iY]._iBonus = 0;
		_scrGameObj[_iX2, _iY2]._iBonus = 0;
		_scrGameObjExplosion[_iX, _iY].playExplosion(JewelExplosion.ExplosionType.around, _scrGameObj[_iX, _iY]._iType, true, 2100, _iX % 2 == 0);
		_scrSceneGame.incScore(2100);
		// Covers the 5×5 square from -2 to +2 on each axis around the selected bomb, and destroys
		// each cell at once through destroyJewel instead of queuing it. At (3,3) that is columns
		// 1–5 and rows 1–5.
		for (int i = _iX - 2; i < _iX + 3; i++)
		{
			for (int j = _iY - 2; j < _iY + 3; j++)
			{
				if (isPossiblePosX(i) && isPossiblePosY(j) && isPossibleToDestroy(i, j) && !_scrGameObj[i, j]._bIsProtected)
				{
					_scrGameObj[i, j].setMultiplicator(0);
					destroyJewel(i, j);
				}
			}
		}
	}

	// ============================================================================
	// Bomb explodes left, right, up and down
	// Private functions to cross the line only
	public void bombCrossExplosion(int _iX, int _iY, bool _bPlayExplosion = true)
	{
		// Clears the full row and column through the four cross helpers, each of which starts at
		// the centre cell.
		_scrGameObj[_iX, _iY]._iBonus = 0;
		if (_bPlayExplosion)
		{
			_scrGameObjExplosion[_iX, _iY].playExplosion(JewelExplosion.ExplosionType.cross, _scrGameObj[_iX, _iY]._iType, true, 1350, _iX % 2 == 0);
			_scrSceneGame.incScore(1350);
		}
		crossRowLeft(_iX, _iY);
		crossRowRight(_iX, _iY);
		crossColUp(_iX, _iY);
		crossColDown(_iX, _iY);
	}

	// ============================================================================
	public void bombVerticalExplosion(int _iX, int _iY, bool _bPlayExplosion = true)
	{
		_scrGameObj[_iX, _iY]._iBonus = 0;
		if (_bPlayExplosion)
		{
			_scrGameObjExplosion[_iX, _iY].playExplosion(JewelExplosion.ExplosionType.vertical, _scrGameObj[_iX, _iY]._iType, true, 1350, _iX % 2 == 0);
			_scrSceneGame.incScore(1350);
		}
		crossColUp(_iX, _iY);
		crossColDown(_iX, _iY);
	}

	// ============================================================================
	public void bombHorizontalExplosion(int _iX, int _iY, bool _bPlayExplosion = true)
	{
		_scrGameObj[_iX, _iY]._iBonus = 0;
		if (_bPlayExplosion)
		{
			_scrGameObjExplosion[_iX, _iY].playExplosion(JewelExplosion.ExplosionType.horizontal, _scrGameObj[_iX, _iY]._iType, true, 1350, _iX % 2 == 0);
			_scrSceneGame.incScore(1350);
		}
		crossRowLeft(_iX, _iY);
		crossRowRight(_iX, _iY);
	}

	// ============================================================================
	public void transformBombVerticalExplosion(int _iX, int _iY, int _iNewBonus, bool _bPlayExplosion = true)
	{
		_scrGameObj[_iX, _iY]._iBonus = _iNewBonus;
		createSpineBomb(_iX, _iY, true, _bPlayExplosion, JewelExplosion.ExplosionType.vertical);
	}

	// ============================================================================
	public void transformBombHorizontalExplosion(int _iX, int _iY, int _iNewBonus, bool _bPlayExplosion = true)
	{
		_scrGameObj[_iX, _iY]._iBonus = _iNewBonus;
		createSpineBomb(_iX, _iY, true, _bPlayExplosion, JewelExplosion.ExplosionType.horizontal);
	}

	// ============================================================================
	public void transformBombCrossExplosion(int _iX, int _iY, int _iNewBonus, bool _bPlayExplosion = true)
	{
		// Stores the new code and queues the full row and column at once, without a spine
		// animation.
		_scrGameObj[_iX, _iY]._iBonus = _iNewBonus;
		if (_bPlayExplosion)
		{
			_scrGameObjExplosion[_iX, _iY].playExplosion(JewelExplosion.ExplosionType.cross, _scrGameObj[_iX, _iY]._iType, true, 1350, _iX % 2 == 0);
			_scrSceneGame.incScore(1350);
		}
		crossRowLeft(_iX, _iY);
		crossRowRight(_iX, _iY);
		crossColUp(_iX, _iY);
		crossColDown(_iX, _iY);
		_alJewelToDestroy.Remove(_scrGameObj[_iX, _iY]);
	}

	// ============================================================================
	// Double cross is setup to destory jewels in positions from current Y/X coordinates.
	public void bombCombCross2x(int _iX, int _iY)
	{
		// Clears three full rows and three full columns centred on the cell. The cross helpers
		// take row _iY and column _iX, and the loops below take rows _iY ± 1 and columns _iX ± 1,
		// skipping out-of-range lines and protected jewels.
		_scrGameObjExplosion[_iX, _iY].playExplosion(JewelExplosion.ExplosionType.cross_cross, _scrGameObj[_iX, _iY]._iType, true, 2100, _iX % 2 == 0);
		_scrSceneGame.incScore(2100);
		crossRowLeft(_iX, _iY);
		crossRowRight(_iX, _iY);
		crossColUp(_iX, _iY);
		crossColDown(_iX, _iY);
		int row = _iY - 1;
		for (int i = 0; i < _confLevel._iTOTAL_COLS; i++)
		{
			if (isPossiblePosX(i) && isPossiblePosY(row) && isPossibleToDestroy(i, row) && !_scrGameObj[i, row]._bIsProtected)
			{
				_scrGameObj[i, row].setMultiplicator(0);
				_alJewelToDestroy.Add(_scrGameObj[i, row]);
			}
		}
		row = _iY + 1;
		for (int j = 0; j < _confLevel._iTOTAL_COLS; j++)
		{
			if (isPossiblePosX(j) && isPossiblePosY(row) && isPossibleToDestroy(j, row) && !_scrGameObj[j, row]._bIsProtected)
			{
				_scrGameObj[j, row].setMultiplicator(0);
				_alJewelToDestroy.Add(_scrGameObj[j, row]);
			}
		}
		int col = _iX - 1;
		for (int k = _confLevel._iTOTAL_ROWS - 1; k >= 0; k--)
		{
			if (isPossiblePosX(col) && isPossiblePosY(k) && isPossibleToDestroy(col, k) && !_scrGameObj[col, k]._bIsProtected)
			{
				_scrGameObj[col, k].setMultiplicator(0);
				_alJewelToDestroy.Add(_scrGameObj[col, k]);
			}
		}
		col = _iX + 1;
		for (int l = _confLevel._iTOTAL_ROWS - 1; l >= 0; l--)
		{
			if (isPossiblePosX(col) && isPossiblePosY(l) && isPossibleToDestroy(col, l) && !_scrGameObj[col, l]._bIsProtected)
			{
				_scrGameObj[col, l].setMultiplicator(0);
				_alJewelToDestroy.Add(_scrGameObj[col, l]);
			}
		}
	}

	// ============================================================================
	private void crossRowLeft(int _iX, int _iY)
	{
		// Queues every destroyable jewel from the start column down to column 0, the start column
		// included, with multiplier 0.
		for (int i = _iX; i >= 0; i--)
		{
			if (isPossiblePosX(i) && isPossibleToDestroy(i, _iY))
			{
				_scrGameObj[i, _iY].setMultiplicator(0);
				_alJewelToDestroy.Add(_scrGameObj[i, _iY]);
			}
		}
	}

	// ============================================================================
	private void crossRowRight(int _iX, int _iY)
	{
		for (int i = _iX; i < _confLevel._iTOTAL_COLS; i++)
		{
			if (isPossiblePosX(i) && isPossibleToDestroy(i, _iY))
			{
				_scrGameObj[i, _iY].setMultiplicator(0);
				_alJewelToDestroy.Add(_scrGameObj[i, _iY]);
			}
		}
	}

	// ============================================================================
	private void crossColUp(int _iX, int _iY)
	{
		for (int i = _iY; i < _confLevel._iTOTAL_ROWS; i++)
		{
			if (isPossiblePosY(i) && isPossibleToDestroy(_iX, i))
			{
				_scrGameObj[_iX, i].setMultiplicator(0);
				_alJewelToDestroy.Add(_scrGameObj[_iX, i]);
			}
		}
	}

	// ============================================================================
	private void crossColDown(int _iX, int _iY)
	{
		for (int i = _iY; i >= 0; i--)
		{
			if (isPossiblePosY(i) && isPossibleToDestroy(_iX, i))
			{
				_scrGameObj[_iX, i].setMultiplicator(0);
				_alJewelToDestroy.Add(_scrGameObj[_iX, i]);
			}
		}
	}

	// ============================================================================
	public void bombSpectrumExplosion(int _iX, int _iY, int _iType, int _iBonus)
	{
		// The spectrum jewel's code is cleared and its own cell queued, so it is then destroyed as
		// a plain jewel.
		playSound(_scrSceneGame._sounds._acBombSpectrum);
		_scrGameObj[_iX, _iY]._iBonus = 0;
		if (!camController)
		{
			camController = Camera.main.transform.parent.GetComponent<CameraController>();
		}
		camController.ShakeCamera(1, 3, 3);
		_scrGameObjExplosion[_iX, _iY].playExplosion(JewelExplosion.ExplosionType.spectrum, _scrGameObj[_iX, _iY]._iType, true, 0, _iX % 2 == 0);
		addJewelToDestroy(_iX, _iY);
		// A negative colour means any colour: a random one is drawn from [0, _iTotalColors).
		int type = ((_iType >= 0) ? _iType : UnityEngine.Random.Range(0, _confLevel._iTotalColors));
		for (int i = 0; i < _confLevel._iTOTAL_COLS; i++)
		{
			for (int j = 0; j < _confLevel._iTOTAL_ROWS; j++)
			{
				// Every destroyable jewel of that colour gets multiplier _iDefIntVal and a
				// fireball from the spectrum jewel's cell; isPossibleToDestroy leaves out other
				// spectrum jewels and downfall objects. The fireball controller receives _iBonus
				// with each target.
				if (isPossibleToDestroy(i, j))
				{
					if (_scrGameObj[i, j]._iType == type)
					{
						_scrGameObj[i, j].setMultiplicator(_confGame._iDefIntVal);
						Vector3 v3Source = new Vector3(_scrGameObj[_iX, _iY].transform.position.x, _scrGameObj[_iX, _iY].transform.position.y, -3.0f);
						Vector3 v3Destination = new Vector3(_scrGameObj[i, j].transform.position.x, _scrGameObj[i, j].transform.position.y, -3.0f);
						_scrFireballController.PlayFireball(i, j, _iBonus, v3Source, v3Destination);
					}
				}
			}
		}
	}

	// ============================================================================
	// Bomb jewel explodes only one row of jewels - vertical, horisontal.
	// classic and cross bombs are exploded next to them.
	public void bombCombClassicCross(int _iX, int _iY, int _iX2, int _iY2, bool _bFirstCross)
	{
		if (_bFirstCross)
		{
			// Clears the row and column without their own explosion effect, then the 3×3 square
			// with the combined effect and a score of 2100. The second bomb's code is cleared so
			// it does not go off again.
			bombCrossExplosion(_iX, _iY, false);
			_scrGameObj[_iX2, _iY2]._iBonus = 0;
			bombClassicExplosion(_iX, _iY, true, true);
		}
		else
		{
			bombCrossExplosion(_iX, _iY, false);
			_scrGameObj[_iX2, _iY2]._iBonus = 0;
			bombClassicExplosion(_iX, _iY, true, true);
		}
	}

	// ============================================================================
	// Double spectrum sends a fireball to every jewel that can be destroyed.
	public void bombDoubleSpectum(int _iX, int _iY)
	{
		if (!camController)
		{
			camController = Camera.main.transform.parent.GetComponent<CameraController>();
		}
		camController.ShakeCamera(1, 3, 3);
		_scrGameObj[_iX, _iY]._iBonus = 0;
		// Every destroyable jewel on the board gets a fireball from this cell with bonus 0; the
		// jewel here is not queued directly.
		for (int col = 0; col < _confLevel._iTOTAL_COLS; col++)
		{
			for (int i = 0; i < _confLevel._iTOTAL_ROWS; i++)
			{
				if (isPossibleToDestroy(col, i))
				{
					_scrGameObj[col, i].setMultiplicator(_confGame._iDefIntVal);
					Vector3 v3Source = new Vector3(_scrGameObj[_iX, _iY].transform.position.x, _scrGameObj[_iX, _iY].transform.position.y, -3.0f);
					Vector3 v3Destination = new Vector3(_scrGameObj[col, i].transform.position.x, _scrGameObj[col, i].transform.position.y, -3.0f);
					_scrFireballController.PlayFireball(col, i, 0, v3Source, v3Destination);
				}
			}
		}
	}

	// ============================================================================
	// Collects a downfall object that has reached the bottom row.
	public bool checkGetDownfall()
	{
		if (!_scrSceneGame.IsModeDownfall())
		{
			return false;
		}
		// The bottom row is row _iStartValue, scanned left to right. Only the first enabled
		// downfall object found is sent to the target and scored, so several reaching the bottom
		// together are collected one per frame.
		int bottomRow = _confGame._iStartValue;
		for (int i = _confGame._iStartValue; i < _confLevel._iTOTAL_COLS; i++)
		{
			if (_scrGameObj[i, bottomRow] != null && _scrGameObj[i, bottomRow].isEnable() && _scrGameObj[i, bottomRow]._iBonus == 4)
			{
				_scrGameObj[i, bottomRow].isReadyDownfall();
				_scrGameObj[i, bottomRow].downfallReceiveProperty(_scrSceneGame._components._goDowngfallTarget.transform.position);
				_scrGameObj[i, bottomRow].startDownfallRecevive();
				_scrSceneGame.incScore(_scoreSystem._iScoreDownFall);
				_scrGameObjExplosion[i, bottomRow].playExplosion(JewelExplosion.ExplosionType.downfall, 4, true, _scoreSystem._iScoreDownFall, i % 2 == 0);
				return true;
			}
		}
		return false;
	}

	// ============================================================================
	// Escape generator swaps jewels upwards.
	private void checkRiseEscaper()
	{
		// The end check runs first. If the state is then the happy moment, or no moves remain,
		// nothing rises.
		isGameOver();
		if (_iActualGameState == _STATE_HAPPY)
		{
			return;
		}
		if (!_scrSceneGame.IsPossibleMoves())
		{
			return;
		}
		// Calls swapEscaperUp on every enabled jewel on a playable cell, from the top row down and
		// right to left.
		for (int row = _confLevel._iTOTAL_ROWS; row >= _confGame._iStartValue; row--)
		{
			for (int i = _confLevel._iTOTAL_COLS; i >= _confGame._iStartValue; i--)
			{
				if (isPossiblePosX(i) && isPossiblePosY(row) && isPossibleGamePosition(i, row) && _scrGameObj[i, row] != null && _scrGameObj[i, row].isEnable())
				{
					_scrGameObj[i, row].swapEscaperUp();
				}
			}
		}
	}

	// ============================================================================
	public void checkAddEscaper()
	{
		_alJewelEscaperTested.Clear();
		// Collects generators whose cell holds an enabled jewel with no bomb or escape code, then
		// turns one of them, picked at random, into an escape object. With no candidate, nothing
		// happens.
		for (int i = _confGame._iStartValue; i < _alJewelEscapeGeneratorscript.Count; i++)
		{
			EscapeGenerator escapeGenerator = _alJewelEscapeGeneratorscript[i] as EscapeGenerator;
			if (isPossibleToAddEscaper(escapeGenerator._iX, escapeGenerator._iY))
			{
				_alJewelEscaperTested.Add(escapeGenerator);
			}
		}
		if (_alJewelEscaperTested.Count == _confGame._iStartValue)
		{
			return;
		}
		int index = UnityEngine.Random.Range(_confGame._iStartValue, _alJewelEscaperTested.Count);
		EscapeGenerator generator = _alJewelEscaperTested[index] as EscapeGenerator;
		_scrGameObj[generator._iX, generator._iY].setEscapeObject(5);
	}

	// ============================================================================
	private bool isPossibleToAddEscaper(int _iX, int _iY)
	{
		if (!_scrGameObj[_iX, _iY].isEnable())
		{
			return false;
		}
		if (_scrGameObj[_iX, _iY]._iBonus == 1)
		{
			return false;
		}
		if (_scrGameObj[_iX, _iY]._iBonus == 7)
		{
			return false;
		}
		if (_scrGameObj[_iX, _iY]._iBonus == 2)
		{
			return false;
		}
		if (_scrGameObj[_iX, _iY]._iBonus == 3)
		{
			return false;
		}
		if (_scrGameObj[_iX, _iY]._iBonus == 5)
		{
			return false;
		}
		return true;
	}

	// ============================================================================
	public void playHappyMoment(int _iMoves)
	{
		_scrMessageController.PlayMessage(MessageController.M_HAPPY_MOMENT);
		_iActualGameState = _STATE_HAPPY;
		// Fireball flight time starts at 0.7 s, shrinks by 0.03 s per remaining move and is
		// floored at 0.3 s: 1 move gives 0.7, 5 moves 0.58, 14 moves 0.31, and from 15 moves on it
		// stays at 0.3.
		float journeyTime = 0.7f - 0.03f * (_iMoves - 1);
		if (journeyTime < 0.3f)
		{
			journeyTime = 0.3f;
		}
		_scrFireballController.SetJourneyTime(journeyTime);
	}

	// ============================================================================
	private void happyMomentFireball()
	{
		int col = UnityEngine.Random.Range(0, _confLevel._iTOTAL_COLS);
		int row = UnityEngine.Random.Range(0, _confLevel._iTOTAL_ROWS);
		// Draws random cells until one holds an enabled plain jewel on a playable cell. After 1000
		// failed redraws the loop stops and the last drawn cell is used.
		int triesLeft = 1000;
		while (!isPossiblePosX(col) || !isPossiblePosY(row) || !isPossibleGamePosition(col, row) || !isPossibleToHappy(col, row))
		{
			col = UnityEngine.Random.Range(0, _confLevel._iTOTAL_COLS);
			row = UnityEngine.Random.Range(0, _confLevel._iTOTAL_ROWS);
			triesLeft--;
			if (triesLeft == 0)
			{
				break;
			}
		}
		_scrFireballController.PlayFireBallHappyMoment(col, row, 1, _scrSceneGame._components._goHappyMoment.transform.position, _scrGameObj[col, row].transform.position);
		// Calls updateMoves once per fireball; updateHappyMoment keeps firing while the scene
		// still reports moves.
		_scrSceneGame.updateMoves();
	}

	// ============================================================================
	public bool happyMomentBombExists()
	{
		for (int i = 0; i < _confLevel._iTOTAL_COLS; i++)
		{
			for (int j = 0; j < _confLevel._iTOTAL_ROWS; j++)
			{
				if (isPossibleToHappyBomb(i, j))
				{
					return true;
				}
			}
		}
		return false;
	}

	// ============================================================================
	private bool happyMomemtOverBomb()
	{
		bool result = false;
		for (int i = 0; i < _confLevel._iTOTAL_COLS; i++)
		{
			for (int j = 0; j < _confLevel._iTOTAL_ROWS; j++)
			{
				if (isPossibleToHappyBomb(i, j))
				{
					// Handles only the first remaining bomb in column order per call. A spectrum
					// jewel fires at a random colour; any other bomb is parked in
					// _alJewelHappyMoment with multiplier 1 for updateHappyMoment to queue.
					if (_scrGameObj[i, j]._iBonus == 3)
					{
						bombSpectrumExplosion(i, j, UnityEngine.Random.Range(0, _confLevel._iTotalColors), 0);
					}
					else
					{
						_scrGameObj[i, j].setMultiplicator(1);
						_alJewelHappyMoment.Add(_scrGameObj[i, j]);
					}
					result = true;
					return result;
				}
			}
		}
		return result;
	}

	// ============================================================================
	// Happy moment is a state where game awards points for remaining moves: each
	// remaining move sends a fireball, then the remaining bombs are exploded.
	private bool updateHappyMoment()
	{
		// Runs in phases, advancing only on idle frames. It fires one fireball per remaining move,
		// runs normal gameplay until the board is still, releases parked jewels one at a time,
		// sets off remaining bombs one at a time, and finally tests for the end.
		if (_scrFireballController.isFireballsInProgress())
		{
			return false;
		}
		if (_scrSceneGame.IsPossibleMoves())
		{
			happyMomentFireball();
			return false;
		}
		// updateGameplay drains the queue and cascades here. Returning until it reports true keeps
		// the later phases from starting on a busy board.
		if (!updateGameplay())
		{
			return false;
		}
		if (spineExpl)
		{
			return false;
		}
		if (_alJewelToDestroy.Count > 0)
		{
			return false;
		}
		if (IsRuningExplosion())
		{
			return false;
		}
		if (IsMovingSomeJewel())
		{
			return false;
		}
		if (IsWaitingSomeJewel())
		{
			return false;
		}
		// One parked jewel per frame goes into the destroy queue, so each bomb's blast finishes
		// before the next begins.
		if (_alJewelHappyMoment.Count > 0)
		{
			_alJewelToDestroy.Add(_alJewelHappyMoment[0]);
			_alJewelHappyMoment.Remove(_alJewelHappyMoment[0]);
			return false;
		}
		if (IsRuningExplosion())
		{
			return false;
		}
		if (_alJewelToDestroy.Count > 0)
		{
			return false;
		}
		if (happyMomemtOverBomb())
		{
			return false;
		}
		// No fireballs, moves, bombs or queued jewels remain, so the end check runs.
		isGameOver();
		return true;
	}

	// ============================================================================
	// Simple game logic check.
	private bool isPossibleUpdateGamePlay()
	{
		if (_scrFireballController.isFireballsInProgress())
		{
			return false;
		}
		if (IsMovingSomeJewel())
		{
			return false;
		}
		return true;
	}

	// ============================================================================
	// Can we destroy the current jewel? Disabled or protected jewels and
	// downfall objects can't be destroyed.
	public bool isPossibleToDestroy(int _iX, int _iY, bool _bIgnoreSpectrum = false)
	{
		bool result = false;
		if (_scrGameObj[_iX, _iY] == null)
		{
			return result;
		}
		if (!_scrGameObj[_iX, _iY].isEnable())
		{
			return result;
		}
		if (_scrGameObj[_iX, _iY].isProtected())
		{
			return result;
		}
		if (_scrGameObj[_iX, _iY]._iBonus == 4)
		{
			return result;
		}
		// Spectrum jewels are excluded unless _bIgnoreSpectrum is set, so area and colour blasts
		// leave them in place.
		if (!_bIgnoreSpectrum && _scrGameObj[_iX, _iY]._iBonus == 3)
		{
			return result;
		}
		return !result;
	}

	// ============================================================================
	// Is possible to influcene by happy moment?
	public bool isPossibleToHappy(int _iX, int _iY)
	{
		bool result = false;
		if (_scrGameObj[_iX, _iY] == null)
		{
			return result;
		}
		if (!_scrGameObj[_iX, _iY].isEnable())
		{
			return result;
		}
		if (_scrGameObj[_iX, _iY].isProtected())
		{
			return result;
		}
		if (_scrGameObj[_iX, _iY]._iBonus == 4)
		{
			return result;
		}
		// Only ordinary targets pass: bombs, downfall objects and protected jewels are excluded,
		// while escape objects (code 5) still pass.
		if (_scrGameObj[_iX, _iY]._iBonus == 1)
		{
			return result;
		}
		if (_scrGameObj[_iX, _iY]._iBonus == 7)
		{
			return result;
		}
		if (_scrGameObj[_iX, _iY]._iBonus == 2)
		{
			return result;
		}
		if (_scrGameObj[_iX, _iY]._iBonus == 3)
		{
			return result;
		}
		return !result;
	}

	// ============================================================================
	// Special types influence by bonus (such as classic bomb, etc.)
	public bool isPossibleToHappyBomb(int _iX, int _iY)
	{
		bool result = false;
		if (_scrGameObj[_iX, _iY] == null)
		{
			return result;
		}
		if (!_scrGameObj[_iX, _iY].isEnable())
		{
			return result;
		}
		if (_scrGameObj[_iX, _iY].isProtected())
		{
			return result;
		}
		// True for enabled, unprotected jewels carrying code 3, 1, 7 or 2.
		if (_scrGameObj[_iX, _iY]._iBonus == 3)
		{
			return !result;
		}
		if (_scrGameObj[_iX, _iY]._iBonus == 1)
		{
			return !result;
		}
		if (_scrGameObj[_iX, _iY]._iBonus == 7)
		{
			return !result;
		}
		if (_scrGameObj[_iX, _iY]._iBonus == 2)
		{
			return !result;
		}
		if (_scrGameObj[_iX, _iY]._iBonus == 3)
		{
			return !result;
		}
		return result;
	}

	// ============================================================================
	// Is there an enabled jewel on a playable cell?
	public bool isPossibleToReshuffle(int _iX, int _iY)
	{
		bool result = false;
		if (!isPossiblePosX(_iX))
		{
			return result;
		}
		if (!isPossiblePosY(_iY))
		{
			return result;
		}
		if (!isPossiblePosY(_iY))
		{
			return result;
		}
		if (!isPossibleGamePosition(_iX, _iY))
		{
			return result;
		}
		if (_scrGameObj[_iX, _iY] == null)
		{
			return result;
		}
		if (!_scrGameObj[_iX, _iY].isEnable())
		{
			return result;
		}
		return !result;
	}

	// ============================================================================
	// Reshuffle check.
	public bool isSpecialObjectToReshuffle(int _iX, int _iY)
	{
		bool result = true;
		// True only for an enabled escape object (5) or downfall object (4); empty or disabled
		// cells give false.
		if (_scrGameObj[_iX, _iY] != null && _scrGameObj[_iX, _iY].isEnable() && (_scrGameObj[_iX, _iY]._iBonus == 5 || _scrGameObj[_iX, _iY]._iBonus == 4))
		{
			return result;
		}
		return !result;
	}

	// ============================================================================
	// Array coordinate checks.
	public bool isPossiblePosX(int _iX)
	{
		if (_iX < 0)
		{
			return false;
		}
		if (_iX >= _confLevel._iTOTAL_COLS)
		{
			return false;
		}
		return true;
	}

	// ============================================================================
	public bool isPossiblePosY(int _iY)
	{
		if (_iY < 0)
		{
			return false;
		}
		if (_iY >= _confLevel._iTOTAL_ROWS)
		{
			return false;
		}
		return true;
	}

	// ============================================================================
	public bool isPossibleGamePosition(int _iX, int _iY)
	{
		// Does not check bounds; isPossibleHintGamePosition is the variant that adds them.
		return _iWorld[_iX, _iY] >= 0;
	}

	// ============================================================================
	public bool isPossibleHintGamePosition(int _iX, int _iY)
	{
		if (!isPossiblePosX(_iX))
		{
			return false;
		}
		if (!isPossiblePosY(_iY))
		{
			return false;
		}
		return _iWorld[_iX, _iY] >= 0;
	}

	// ============================================================================
	// True when no jewel is waiting to be respawned.
	private bool isJewelRespawnInProgress()
	{
		return !IsWaitingSomeJewel();
	}

	// ============================================================================
	// Connectors
	public bool enableWrap()
	{
		return _confLevel._bGameWrap;
	}

	// ============================================================================
	public Jewel[,] getAllJewels()
	{
		return _scrGameObj;
	}

	// ============================================================================
	public JewelExplosion[,] getAllExplosions()
	{
		return _scrGameObjExplosion;
	}

	// ============================================================================
	public ScoreSystem getScoreSystem()
	{
		return _scoreSystem;
	}

	// ============================================================================
	public SceneGame GetSceneGame()
	{
		return _scrSceneGame;
	}

	// ============================================================================
	public LevelConfig getLevelProp()
	{
		return _confLevel;
	}

	// ============================================================================
	public GameConfig getGameProp()
	{
		return _confGame;
	}

	// ============================================================================
	public void setEnableDownfall(bool _bEnable)
	{
		_bEnableDownfall = _bEnable;
	}

	// ============================================================================
	public bool isEnableAddDownfall()
	{
		return _bEnableDownfall;
	}

	// ============================================================================
	public bool isEnableHappyMoment()
	{
		return _iActualGameState == _STATE_HAPPY;
	}

	// ============================================================================
	public bool isExplosionsInProgress()
	{
		// True when explosions need not be waited for or none is running. It is false only while
		// the config waits for explosions and one is running.
		if (_confGame._bWaitForExplosion)
		{
			return !IsRuningExplosion();
		}
		return true;
	}

	// ============================================================================
	public void setCheckCombo(bool _bEnable = true)
	{
		_bCheckForCombo = _bEnable;
	}

	// ============================================================================
	public void addJewelToDestroy(int _iX, int _iY)
	{
		_alJewelToDestroy.Add(_scrGameObj[_iX, _iY]);
	}

	// ============================================================================
	public void addJewelToHappyMoment(int _iX, int _iY)
	{
		_alJewelHappyMoment.Add(_scrGameObj[_iX, _iY]);
	}

	// ============================================================================
	// Jewels may fall when nothing is left to destroy (and, if configured, no
	// explosion is running).
	public bool EnableFall()
	{
		if (_confGame._bWaitForExplosion)
		{
			if (_alJewelToDestroy.Count == 0 && !IsRuningExplosion())
			{
				return true;
			}
		}
		else if (_alJewelToDestroy.Count == 0)
		{
			return true;
		}
		return false;
	}

	// ============================================================================
	// Side fall is allowed only when no enabled jewel is falling down or
	// waiting to be respawned.
	public bool EnableSideFall()
	{
		for (int col = 0; col < _confLevel._iTOTAL_COLS; col++)
		{
			for (int i = 0; i < _confLevel._iTOTAL_ROWS; i++)
			{
				// Any enabled jewel that reports falling or respawned blocks side falls for the
				// whole board.
				if (_scrGameObj[col, i] != null && _scrGameObj[col, i].isEnable())
				{
					if (_scrGameObj[col, i].fallDown())
					{
						return false;
					}
					if (_scrGameObj[col, i].isRespawned())
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	// ============================================================================
	public Vector3 GetTargetPosition(int _iX, int _iY)
	{
		// Component-wise product with the board scale: level position (2, 3, 0) with scale (0.8,
		// 0.8, 1) gives (1.6, 2.4, 0).
		return Vector3.Scale(_confLevel._v3AllGameObjectPosition[_iX, _iY], _gameObjects._goGameBoard.transform.localScale);
	}

	// ============================================================================
	// Vector used to returning active jewel.
	public Vector3 getActivatePosition(int _iX, int _iY)
	{
		return Vector3.Scale(_confLevel.getActivateVector(_iX, _iY), _gameObjects._goGameBoard.transform.localScale);
	}

	// ============================================================================
	// Small utility functions for blocks.
	public int getAllActiveBlocks()
	{
		return _iTotalActiveBlocks;
	}

	// ============================================================================
	public bool isAllBlocksDestroyed()
	{
		return _iTotalActiveBlocks == 0;
	}

	// ============================================================================
	public void incAllBlockDestroy()
	{
		_iTotalActiveBlocks++;
		_scrSceneGame.updateBlocksCount(_iTotalActiveBlocks);
	}

	// ============================================================================
	public void intDownfalls()
	{
		_scrSceneGame.updateDownfallsCount(1);
	}

	// ============================================================================
	public int getAllDownfall()
	{
		return _iTotalGetDownfall;
	}

	// ============================================================================
	public int getAllEscaper()
	{
		return _iTotalGetEscaper;
	}

	// ============================================================================
	public void pauseGame()
	{
		_bPauseGame = true;
	}

	// ============================================================================
	public void playGame()
	{
		_bPauseGame = false;
	}

	// ============================================================================
	public void isGameOver()
	{
		if (isEnd())
		{
			_scrSceneGame.CheckGameOver();
		}
	}

	// ============================================================================
	// Check condition for end game, sit on each return in update functions.
	public bool isEnd()
	{
		if (IsWaitingSomeJewel())
		{
			return false;
		}
		if (IsMovingSomeJewel())
		{
			return false;
		}
		if (IsRuningExplosion())
		{
			return false;
		}
		if (_scrReshuffleController.isProgress())
		{
			return false;
		}
		if (_bPauseGame)
		{
			return false;
		}
		if (_alJewelToDestroy.Count != 0)
		{
			return false;
		}
		// Finally, every jewel must have stopped its animation; a single playing jewel delays the
		// end.
		for (int col = _confGame._iStartValue; col < _confLevel._iTOTAL_COLS; col++)
		{
			for (int i = _confGame._iStartValue; i < _confLevel._iTOTAL_ROWS; i++)
			{
				if (_scrGameObj[col, i] != null && _scrGameObj[col, i].isPlaying())
				{
					return false;
				}
			}
		}
		return true;
	}

	// ============================================================================
	public void callGameOver()
	{
		_scrSceneGame.setGameOver();
	}

	// ============================================================================
	public void resetMessage()
	{
		if (_scrMessageController != null)
		{
			_scrMessageController.resetCounter();
		}
	}

	// ============================================================================
	public bool isAnimated()
	{
		return _scrSceneGame.ShowInProgress();
	}

	// ============================================================================
	// ============================================================================
	// Sound and counters of moving jewels, running explosions and jewels
	// waiting to respawn.
	private void playSound(AudioClip _clip)
	{
		// Sounds play only while the "music" preference is 0, which is also what GetInt returns
		// when the key is missing. All sounds share one AudioSource, so a new clip cuts off the
		// one before.
		if (PlayerPrefs.GetInt("music") != 0)
		{
			return;
		}
		_audioSource.clip = _clip;
		_audioSource.Play();
	}

	// ============================================================================
	public void AddMovingJewel()
	{
		_iTotalMovingJewels++;
	}

	// ============================================================================
	public void RemoveMovingJewel()
	{
		_iTotalMovingJewels--;
	}

	// ============================================================================
	public bool IsMovingSomeJewel()
	{
		// Any nonzero count reads as moving, negative values included.
		return 0 != _iTotalMovingJewels;
	}

	// ============================================================================
	public void AddRunningExplosion()
	{
		_iTotalRunningExplosion++;
	}

	// ============================================================================
	public void RemoveRunningExplosion()
	{
		_iTotalRunningExplosion--;
	}

	// ============================================================================
	public void AddRespawnWaitingJewel()
	{
		_iTotalJewelWaitingToRespawn++;
	}

	// ============================================================================
	public void RemoveRespawnWaitingJewel()
	{
		_iTotalJewelWaitingToRespawn--;
	}

	// ============================================================================
	public bool IsWaitingSomeJewel()
	{
		return 0 != _iTotalJewelWaitingToRespawn;
	}

	// ============================================================================
	public bool IsRuningExplosion()
	{
		return _iTotalRunningExplosion != 0;
	}

	// ============================================================================
	public void CheckLastAnimation()
	{
		Debug.Log("CHECKING LAST ANIM");
		for (int i = 0; i < _confLevel._iTOTAL_COLS; i++)
		{
			for (int j = 0; j < _confLevel._iTOTAL_ROWS; j++)
			{
				if (_scrGameObj[i, j] != null)
				{
					_scrGameObj[i, j].CheckLastAnimationClip();
				}
			}
		}
	}

	// ============================================================================
	public void PlayLastAnimation()
	{
		Debug.Log("PLAY LAST ANIM");
		for (int i = 0; i < _confLevel._iTOTAL_COLS; i++)
		{
			for (int j = 0; j < _confLevel._iTOTAL_ROWS; j++)
			{
				if (_scrGameObj[i, j] != null)
				{
					_scrGameObj[i, j].PlayLastAnimationClip();
				}
			}
		}
	}

	// ============================================================================
	// Arms the axe booster; the next tap on a jewel destroys it.
	public void SetBonusActive(bool active)
	{
		// Runs a full updateGameplay step as its readiness test, so pressing the button also
		// advances the board one step. Arming needs a charge and no other booster active, and the
		// charge is spent and saved at once, before the axe is used.
		if (updateGameplay() && _iBonusAxe > 0 && !_bActiveBonus && !_bBonusMove && !_bBonusRandom)
		{
			_scrSceneGame._components._goBonusAxeSelector.SetActive(true);
			_bActiveBonus = active;
			_iBonusAxe--;
			PlayerPrefs.SetInt("bonusAxe", _iBonusAxe);
			playSound(_scrSceneGame._sounds._acBooster);
			_scrSceneGame.SetBonusTexts();
		}
	}

	// ============================================================================
	// Bonus move makes the next move free of charge.
	public void GetBonusMove()
	{
		// Same gate as the axe. While it is armed, destroyGroupedGameObject skips the move count
		// for the next resolved swap, and keeps an unmatched swap instead of swapping it back.
		if (updateGameplay() && _iBonusMove > 0 && !_bBonusMove && !_bActiveBonus && !_bBonusRandom)
		{
			_scrSceneGame._components._goBonusMoveSelector.SetActive(true);
			_scrSceneGame._components._goBonusMovePS.SetActive(true);
			_bBonusMove = true;
			_iBonusMove--;
			PlayerPrefs.SetInt("bonusMove", _iBonusMove);
			StartCoroutine(BoosterAC(_scrSceneGame._sounds._acExtraMoveBooster));
			_scrSceneGame.SetBonusTexts();
		}
	}

	// ============================================================================
	// Axe bonus destroys one jewel after playing the axe swing animation.
	public void GetBonusAxe(int _iX, int _iY)
	{
		// Refuses disabled or protected jewels, downfall objects and escape objects. On success
		// the axe is disarmed, and axeAnim holds gameplay until AxeAnim finishes.
		if (isPossiblePosX(_iX) && isPossiblePosY(_iY) && _scrGameObj[_iX, _iY].isEnable() && !_scrGameObj[_iX, _iY].isProtected() && _scrGameObj[_iX, _iY]._iBonus != 4 && _scrGameObj[_iX, _iY]._iBonus != 5)
		{
			GameObject gameObject = Instantiate(_gameObjects._goPrefAxe);
			gameObject.transform.parent = _gameObjects._goGameObjContainer.transform;
			// The axe is placed 1.4 units right of the jewel at z -5 and scaled with the board.
			gameObject.transform.localPosition = new Vector3(_scrGameObj[_iX, _iY].transform.localPosition.x + 1.4f, _scrGameObj[_iX, _iY].transform.localPosition.y, -5.0f);
			gameObject.transform.localScale = new Vector3(2.0f * _gameObjects._goGameBoard.transform.localScale.x, 2.0f * _gameObjects._goGameBoard.transform.localScale.y, 1.0f);
			gameObject.GetComponent<Animation>().Play();
			_bActiveBonus = false;
			axeAnim = true;
			// Every other jewel is dimmed to half alpha during the swing, and AxeAnim restores
			// them.
			for (int row = _confLevel._iTOTAL_ROWS - 1; row >= 0; row--)
			{
				for (int i = _confGame._iStartValue; i < _confLevel._iTOTAL_COLS; i++)
				{
					if (_scrGameObj[i, row] != null && (i != _iX || row != _iY))
					{
						_scrGameObj[i, row].SetSpriteAlpha(0.5f);
					}
				}
			}
			playSound(_scrSceneGame._sounds._acAxeBooster);
			StartCoroutine(AxeAnim(gameObject, gameObject.GetComponent<Animation>().clip, _iX, _iY));
		}
	}

	// ============================================================================
	private IEnumerator AxeAnim(GameObject axe, AnimationClip clip, int _iX, int _iY)
	{
		// Waits for the axe clip to end before anything is destroyed.
		yield return new WaitForSeconds(clip.length);

		for (int i = _confLevel._iTOTAL_ROWS - 1; i >= 0; i--)
		{
			for (int j = _confGame._iStartValue; j < _confLevel._iTOTAL_COLS; j++)
			{
				if (_scrGameObj[j, i] != null && (j != _iX || i != _iY))
				{
					_scrGameObj[j, i].SetSpriteAlpha(1f);
				}
			}
		}
		_scrSceneGame._components._goBonusAxeSelector.SetActive(false);
		Destroy(axe);
		// destroyJewel handles the target like any other jewel, so a bomb target goes off by its
		// code. axeAnim is cleared last, so gameplay resumes only after the jewel has been
		// handled.
		destroyJewel(_iX, _iY);
		axeAnim = false;
		yield break;
	}

	// ============================================================================
	// Party bonus destroys 6 random jewels on the board.
	public void GetBonusRandom()
	{
		// Same gate as the other boosters, including the updateGameplay step.
		if (updateGameplay() && _iBonusRandom > 0 && !_bBonusMove && !_bActiveBonus && !_bBonusRandom)
		{
			_scrSceneGame._components._goBonusRandomSelector.SetActive(true);
			_bBonusRandom = true;
			ArrayList picked = new ArrayList();
			for (int i = 0; i < 6; i++)
			{
				int col = UnityEngine.Random.Range(0, _confLevel._iTOTAL_COLS);
				int row = UnityEngine.Random.Range(0, _confLevel._iTOTAL_ROWS);
				// Redraws until the cell holds an enabled, unprotected plain jewel not already
				// picked, so the six targets are distinct.
				while (!isPossiblePosX(col) || !isPossiblePosY(row) || !isPossibleGamePosition(col, row) || !isPossibleToHappy(col, row) || _scrGameObj[col, row].isProtected() || !_scrGameObj[col, row].isEnable() || picked.Contains(_scrGameObj[col, row].gameObject))
				{
					col = UnityEngine.Random.Range(0, _confLevel._iTOTAL_COLS);
					row = UnityEngine.Random.Range(0, _confLevel._iTOTAL_ROWS);
				}
				picked.Add(_scrGameObj[col, row].gameObject);
				GameObject gameObject = Instantiate(_gameObjects._goPrefRandomScarab);
				gameObject.transform.parent = _gameObjects._goGameObjContainer.transform;
				gameObject.transform.localScale = Vector3.one * 0.175f;
				gameObject.GetComponent<RandomScarab>().SetDestination(_scrGameObj[col, row].gameObject.transform.localPosition);
				// Targets are queued at once, but _bBonusRandom holds gameplay until RandomAnim
				// clears it after 1.7 s, so they are destroyed only after that delay.
				addJewelToDestroy(col, row);
			}
			StartCoroutine(BoosterAC(_scrSceneGame._sounds._acRandomBooster));
			StartCoroutine(RandomAnim());
			_iBonusRandom--;
			PlayerPrefs.SetInt("bonusRandom", _iBonusRandom);
			_scrSceneGame.SetBonusTexts();
		}
	}

	// ============================================================================
	private IEnumerator RandomAnim()
	{
		yield return new WaitForSeconds(1.7f);
		_scrSceneGame._components._goBonusRandomSelector.SetActive(false);
		_bBonusRandom = false;
		yield break;
	}

	// ============================================================================
	private IEnumerator BoosterAC(AudioClip newClip)
	{
		// Sets the pitch back to 1, undoing the 1.15 set by createSpineBomb.
		_audioSource.pitch = 1f;
		playSound(_scrSceneGame._sounds._acBooster);
		// The booster chime is cut off a third of the way through by the specific booster sound on
		// the same source.
		yield return new WaitForSeconds(_scrSceneGame._sounds._acBooster.length / 3f);
		playSound(newClip);
		yield break;
	}

	// ============================================================================
	// ============================================================================
}
