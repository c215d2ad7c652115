using UnityEngine;

/// <summary>
/// One piece of the board. Game keeps it in its [column, row] matrix and drives it; the jewel moves
/// itself in Update (swap, fall, side fall, respawn, escaper rise, reshuffle and downfall flights)
/// and keeps Game's counters in step: every move is one AddMovingJewel/RemoveMovingJewel pair, and a
/// destroyed jewel is a respawn-waiting jewel until it re-enters from above the board.
/// A destroyed jewel stays in the matrix, disabled: it swaps places with the jewels above it (they
/// fall into its cell) until nothing is above, then respawns with a new colour.
/// </summary>
public class Jewel : MonoBehaviour
{
	private enum State {
		idle,
		swap,
		fall,
		hide,
		empty,
		bagIn,
		bag,
		bagOut,
		downfall
	}

	/// <summary>
	/// Seconds to move one cell in a fall and in a swap, and to fly to or from the chest or the
	/// downfall target.
	/// </summary>
	private const float _fFallTime = 0.1f;

	private const float _fSwapTime = 0.15f;

	private const float _fFlightTime = 0.5f;

	/// <summary>
	/// Downfall objects get a type of their own, from here up, so they never line up with anything.
	/// </summary>
	private static int _iDownfallType = 100;

	public JewelComponents _components;

	public AnimInfo _animations;

	public JewelSounds _sounds;

	/// <summary>
	/// Cell, colour (0 to the level's colours - 1) and bonus: 0 none, 1 classic bomb, 2 horizontal,
	/// 3 spectrum, 4 downfall object, 5 escape object, 7 vertical.
	/// </summary>
	public int _iX, _iY, _iType, _iBonus;

	/// <summary>
	/// Set by Game on a jewel that becomes a bomb inside its own group; cleared once Game's global
	/// protection and the bomb animations are over.
	/// </summary>
	public bool _bIsProtected = false;

	private Game _game;

	private GameConfig _confGame;

	private LevelConfig _confLevel;

	private Animation _animation;

	private AudioSource _audioSource;

	private tk2dSprite _tk2dJewel;

	private State _eState = State.idle;

	private bool _bEnable = false;

	private bool _bMoving = false;

	private bool _bFallDown = false;

	private bool _bRespawned = false;

	private bool _bLastPlaying = false;

	private int _iMultiplicator = 0;

	private int _iReshuffleX, _iReshuffleY;

	private float _fSpeed;

	private Vector3 _v3Target, _v3Swap, _v3Bag, _v3Reshuffle;

	private AnimationClip _acLast, _acNext;

	// ============================================================================
	public void createJewel(Game _scrGame, GameConfig _config)
	{
		_game = _scrGame;
		_confGame = _config;
		_confLevel = _game.getLevelProp();
		_animation = GetComponent<Animation>();
		_audioSource = GetComponent<AudioSource>();
		_tk2dJewel = _components._goSprJewel.GetComponent<tk2dSprite>();
		_components._goSprIce.SetActive(false);
	}

	// ============================================================================
	public void activateJewel(int _iPosX, int _iPosY, int _iColor, int _iBonusValue, int _iMultiplicatorValue)
	{
		_iX = _iPosX;
		_iY = _iPosY;
		_iType = _iColor;
		_iBonus = _iBonusValue;
		_iMultiplicator = _iMultiplicatorValue;
		_bEnable = true;
		_bIsProtected = false;
		_eState = State.idle;
		setSprites(true);
		playAnimation(_animations._Create, false);
	}

	// ============================================================================
	// Used by a level restart, after Game has zeroed its counters, so nothing is taken off them.
	public void reset()
	{
		_eState = State.idle;
		_bMoving = _bFallDown = _bRespawned = false;
		_acNext = null;
		SetSpriteAlpha(1f);
	}

	// ============================================================================
	private void Update()
	{
		if (_game == null)
		{
			return;
		}
		if (_acNext != null && !_animation.isPlaying)
		{
			playAnimation(_acNext, false);
			_acNext = null;
		}
		// A new bomb outlives its own group: Game protects it while that group resolves (global
		// protection) and while bomb animations run, whose explosions still read the flag.
		if (_bIsProtected && !_game._bGlobalProtection && !_game.isSpineExpl())
		{
			_bIsProtected = false;
		}
		switch (_eState)
		{
		case State.hide:
			if (!_animation.isPlaying && _acNext == null)
			{
				toEmpty();
			}
			break;
		case State.empty:
			fill();
			break;
		case State.bag:
			// The chest opens again once its shake is over; then every jewel leaves for its cell.
			if (_game._bReshuffleIsEnd)
			{
				startMove(State.bagOut, _v3Reshuffle, Vector3.Distance(transform.position, _v3Reshuffle) / _fFlightTime);
			}
			break;
		case State.bagOut:
			// The new cells form a permutation of the old ones. Game's matrix is rearranged by swaps
			// (changeReshuffleMatrix copies one way and cannot rotate a cycle of cells), each putting
			// one jewel on its new cell for good; a jewel moved off its new cell by another's swap
			// returns on its next frame.
			if (_iX != _iReshuffleX || _iY != _iReshuffleY)
			{
				_game.ChangeSwapMatrix(_iX, _iY, _iReshuffleX, _iReshuffleY);
			}
			move();
			break;
		case State.fall:
			_v3Target = _game.GetTargetPosition(_iX, _iY);
			move();
			break;
		case State.swap:
		case State.bagIn:
		case State.downfall:
			move();
			break;
		}
	}

	// ============================================================================
	private void move()
	{
		transform.position = Vector3.MoveTowards(transform.position, _v3Target, _fSpeed * Time.deltaTime);
		if (transform.position == _v3Target)
		{
			land();
		}
	}

	// ============================================================================
	private void startMove(State _eMove, Vector3 _v3To, float _fUnitsPerSecond)
	{
		if (!_bMoving)
		{
			_bMoving = true;
			_game.AddMovingJewel();
		}
		_eState = _eMove;
		_v3Target = _v3To;
		_fSpeed = _fUnitsPerSecond;
	}

	// ============================================================================
	// A landing after anything but a swap arms Game's combo scan; Game resolves a swap itself.
	private void land()
	{
		_bMoving = false;
		_game.RemoveMovingJewel();
		switch (_eState)
		{
		case State.bagIn:
			_eState = State.bag;
			break;
		case State.downfall:
			_game.intDownfalls();
			toEmpty();
			break;
		case State.swap:
			_eState = State.idle;
			break;
		default:
			_eState = State.idle;
			_bFallDown = _bRespawned = false;
			_game.setCheckCombo();
			playAnimation(_animations._Touchdown, false);
			break;
		}
	}

	// ============================================================================
	private float getCellSize()
	{
		return Vector3.Distance(_game.GetTargetPosition(_iX, 1), _game.GetTargetPosition(_iX, 0));
	}

	// ============================================================================
	private void startFall(bool _bVertical)
	{
		startMove(State.fall, _game.GetTargetPosition(_iX, _iY), getCellSize() / _fFallTime);
		_bFallDown = _bVertical;
		playAnimation(_animations._Fall, false);
	}

	// ============================================================================
	// The empty jewel takes the cell of _scrJewel, which falls into this one.
	private void pull(Jewel _scrJewel, bool _bVertical)
	{
		_game.ChangeSwapMatrix(_iX, _iY, _scrJewel._iX, _scrJewel._iY);
		_scrJewel.startFall(_bVertical);
	}

	// ============================================================================
	// An empty jewel pulls down every jewel above it in its column, up to a hole. At the top of its
	// column (only holes above) it respawns. Under a hole it takes a resting jewel from a diagonal
	// cell above once nothing falls on the board, or respawns when both diagonals are holes.
	private void fill()
	{
		if (!_game.EnableFall() || _game.isSpineExpl())
		{
			return;
		}
		Jewel[,] scrJewels = _game.getAllJewels();
		int y = _iY + 1;
		for (; y < _confLevel._iTOTAL_ROWS && _game.isPossibleGamePosition(_iX, y); y++)
		{
			Jewel jewel = scrJewels[_iX, y];
			if (jewel._bEnable)
			{
				if (jewel._eState != State.idle && jewel._eState != State.fall)
				{
					return;
				}
				pull(jewel, true);
			}
		}
		bool bRoof = false;
		for (; y < _confLevel._iTOTAL_ROWS; y++)
		{
			bRoof |= _game.isPossibleGamePosition(_iX, y);
		}
		if (!bRoof)
		{
			respawn();
			return;
		}
		if (!_game.EnableSideFall())
		{
			return;
		}
		bool bDiagonal = false;
		for (int x = _iX - 1; x <= _iX + 1; x += 2)
		{
			if (_game.isPossiblePosX(x) && _game.isPossibleGamePosition(x, _iY + 1))
			{
				bDiagonal = true;
				Jewel jewel = scrJewels[x, _iY + 1];
				if (jewel._bEnable && jewel._eState == State.idle)
				{
					pull(jewel, false);
					return;
				}
			}
		}
		if (!bDiagonal)
		{
			respawn();
		}
	}

	// ============================================================================
	// Enters from the board height above its cell, and above any jewel still falling in its column.
	private void respawn()
	{
		Vector3 v3Start = _game.getActivatePosition(_iX, _iY);
		float fCell = getCellSize();
		Jewel[,] scrJewels = _game.getAllJewels();
		for (int y = 0; y < _confLevel._iTOTAL_ROWS; y++)
		{
			Jewel jewel = scrJewels[_iX, y];
			if (jewel != null && jewel != this && jewel._bEnable && jewel._eState == State.fall)
			{
				v3Start.y = Mathf.Max(v3Start.y, jewel.transform.position.y + fCell);
			}
		}
		transform.position = v3Start;
		_iType = Random.Range(_confGame._iStartValue, _confLevel._iTotalColors);
		_iBonus = 0;
		_iMultiplicator = 0;
		_bEnable = true;
		setSprites(true);
		_game.RemoveRespawnWaitingJewel();
		startFall(true);
		_bRespawned = true;
	}

	// ============================================================================
	// Hidden and waiting in the matrix for the cells above to fall into it.
	private void toEmpty()
	{
		_eState = State.empty;
		_iBonus = 0;
		_iMultiplicator = 0;
		_bIsProtected = false;
		setSprites(false);
	}

	// ============================================================================
	/// <summary>
	/// Plays the hide (an escape object's two-step explosion) and waits to respawn.
	/// </summary>
	public void destroyJewel()
	{
		if (!_bEnable)
		{
			return;
		}
		_bEnable = false;
		_game.AddRespawnWaitingJewel();
		_eState = State.hide;
		if (_iBonus == 5)
		{
			playAnimation(_animations._EscapeStep1, false);
			playAnimation(_animations._EscapeStep2, true);
		}
		else
		{
			playAnimation(_animations._Hide, false);
		}
		playSound(_sounds._destroyJewel);
	}

	// ============================================================================
	public bool isEnable()
	{
		return _bEnable;
	}

	// ============================================================================
	public bool isProtected()
	{
		return _bIsProtected;
	}

	// ============================================================================
	/// <summary>
	/// True while falling down a column (also after a respawn), which holds side falls back.
	/// </summary>
	public bool fallDown()
	{
		return _eState == State.fall && _bFallDown;
	}

	// ============================================================================
	/// <summary>
	/// True from a respawn until the new jewel lands.
	/// </summary>
	public bool isRespawned()
	{
		return _bRespawned;
	}

	// ============================================================================
	// Swap: Game hands each jewel the other's position, starts both and swaps its matrix cells.
	public void swapProperty(Vector3 _v3Position)
	{
		_v3Swap = _v3Position;
	}

	// ============================================================================
	public void startSwap(bool _bSwapBack)
	{
		Vector3 v3Delta = _v3Swap - transform.position;
		startMove(State.swap, _v3Swap, v3Delta.magnitude / _fSwapTime);
		playAnimation(Mathf.Abs(v3Delta.x) > Mathf.Abs(v3Delta.y) ? _animations._SwapHor : _animations._SwapVer, false);
	}

	// ============================================================================
	/// <summary>
	/// An escape object climbs one cell by swapping with the plain jewel above it.
	/// </summary>
	public void swapEscaperUp()
	{
		if (_iBonus != 5 || !_game.isPossiblePosY(_iY + 1) || !_game.isPossibleGamePosition(_iX, _iY + 1))
		{
			return;
		}
		Jewel jewel = _game.getAllJewels()[_iX, _iY + 1];
		if (!jewel._bEnable || jewel._iBonus == 4 || jewel._iBonus == 5)
		{
			return;
		}
		_game.ChangeSwapMatrix(_iX, _iY, _iX, _iY + 1);
		startFall(true);
		jewel.startFall(true);
	}

	// ============================================================================
	// Reshuffle: the ReshuffleController gives the chest and the new cell, the jewel flies into the
	// chest, waits there for the shake (Game._bReshuffleIsEnd) and flies to the new cell.
	public void reshuffleProperty(Vector3 _v3BagPosition, Vector3 _v3NewPosition)
	{
		_v3Bag = _v3BagPosition;
		_v3Reshuffle = _v3NewPosition;
	}

	// ============================================================================
	public void startReshuffle(int _iNewX, int _iNewY)
	{
		_iReshuffleX = _iNewX;
		_iReshuffleY = _iNewY;
		startMove(State.bagIn, _v3Bag, Vector3.Distance(transform.position, _v3Bag) / _fFlightTime);
	}

	// ============================================================================
	public bool isJewelOnBag()
	{
		return _eState == State.bag;
	}

	// ============================================================================
	// Downfall: Game collects a downfall object from the bottom row; it flies to the target, counts
	// on arrival and then refills like a destroyed jewel.
	public bool isReadyDownfall()
	{
		return _bEnable && _iBonus == 4 && _iY == 0;
	}

	// ============================================================================
	public void downfallReceiveProperty(Vector3 _v3Position)
	{
		_v3Target = _v3Position;
	}

	// ============================================================================
	public void startDownfallRecevive()
	{
		_bEnable = false;
		_game.AddRespawnWaitingJewel();
		startMove(State.downfall, _v3Target, Vector3.Distance(transform.position, _v3Target) / _fFlightTime);
	}

	// ============================================================================
	// Bonus setters. The flag silences the bomb sound, which plays only during play anyway.
	public void setClassicBomb(int _iValue, bool _bSilent)
	{
		setBombByBonus(_iValue, _bSilent);
	}

	// ============================================================================
	public void setVerticalBomb(int _iValue, bool _bSilent)
	{
		setBombByBonus(_iValue, _bSilent);
	}

	// ============================================================================
	public void setHorizontalBomb(int _iValue, bool _bSilent)
	{
		setBombByBonus(_iValue, _bSilent);
	}

	// ============================================================================
	public void setSpectrumBomb(int _iValue)
	{
		setBombByBonus(_iValue, false);
	}

	// ============================================================================
	public void setEscapeObject(int _iValue)
	{
		setBombByBonus(_iValue, true);
	}

	// ============================================================================
	public void setDownfallObject(int _iValue, bool _bSilent)
	{
		_iType = _iDownfallType++;
		setBombByBonus(_iValue, true);
	}

	// ============================================================================
	public void setBombByBonus(int _iValue, bool _bSilent)
	{
		_iBonus = _iValue;
		setSprites(true);
		if (!_bSilent && _iValue != 0 && _game._iActualGameState == Game._STATE_PLAY)
		{
			playSound(_sounds._createBomb);
		}
	}

	// ============================================================================
	// Score multiplier of the jewel: Game scores a destroyed jewel as multiplier * jewel score.
	public void setMultiplicator(int _iValue)
	{
		_iMultiplicator = _iValue;
	}

	// ============================================================================
	public int getMultiplicator()
	{
		return _iMultiplicator;
	}

	// ============================================================================
	// Raises the multiplier by one; Game passes 0.
	public void incMultiplicator(int _iValue)
	{
		_iMultiplicator++;
	}

	// ============================================================================
	// Sprites: "SPR_characters/<type>" for a plain jewel, the bomb, escape and downfall sprites of
	// the level preview for the others; glows on bombs, ropes on escape objects.
	private void setSprites(bool _bShow)
	{
		bool bBomb = _iBonus == 1 || _iBonus == 2 || _iBonus == 3 || _iBonus == 7;
		string sSprite;
		switch (_iBonus)
		{
		case 1:
			sSprite = "SPR_bombsaround/" + _iType;
			break;
		case 2:
			sSprite = "SPR_bombshorizontal/" + _iType;
			break;
		case 3:
			sSprite = "IMG_bombsSpectrum";
			break;
		case 4:
			sSprite = "IMG_pearl";
			break;
		case 5:
			sSprite = "SPR_flacons/" + _iType;
			break;
		case 7:
			sSprite = "SPR_bombsvertical/" + _iType;
			break;
		default:
			sSprite = "SPR_characters/" + _iType;
			break;
		}
		_tk2dJewel.SetSprite(sSprite);
		_components._goSprJewel.SetActive(_bShow);
		_components._goSprGlow.SetActive(_bShow && bBomb);
		_components._goSprGlow2.SetActive(_bShow && _iBonus == 3);
		_components._goSprRopeBackground.SetActive(_bShow && _iBonus == 5);
		_components._goSprRopeForground.SetActive(_bShow && _iBonus == 5);
	}

	// ============================================================================
	public void SetSpriteAlpha(float _fAlpha)
	{
		Color color = _tk2dJewel.color;
		color.a = _fAlpha;
		_tk2dJewel.color = color;
	}

	// ============================================================================
	/// <summary>
	/// Plays a clip of _animations; a queued clip waits until the running one ends.
	/// </summary>
	public void playAnimation(AnimationClip _clip, bool _bQueued)
	{
		if (_clip == null)
		{
			return;
		}
		if (_bQueued && _animation.isPlaying)
		{
			_acNext = _clip;
			return;
		}
		_acLast = _clip;
		_animation.Play(_clip.name);
	}

	// ============================================================================
	public void playAutohint()
	{
		playAnimation(_animations._Hint, false);
	}

	// ============================================================================
	public bool isPlaying()
	{
		return _animation.isPlaying;
	}

	// ============================================================================
	// Remembers whether a clip is running, to replay the last clip later (Game.CheckLastAnimation,
	// Game.PlayLastAnimation).
	public void CheckLastAnimationClip()
	{
		_bLastPlaying = _animation.isPlaying;
	}

	// ============================================================================
	public void PlayLastAnimationClip()
	{
		if (_bLastPlaying)
		{
			playAnimation(_acLast, false);
		}
	}

	// ============================================================================
	// Sounds play when the "music" preference is 0 or unset, as Game's do.
	private void playSound(AudioClip[] _clips)
	{
		if (_clips == null || _clips.Length == 0 || PlayerPrefs.GetInt("music") != 0)
		{
			return;
		}
		// Picked by colour, not by Random, so sounds never change the board's random sequence.
		_audioSource.clip = _clips[Mathf.Abs(_iType) % _clips.Length];
		_audioSource.Play();
	}
}
