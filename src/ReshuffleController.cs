/*
 * Runs a board reshuffle. A chest scales up, each movable jewel is sent into the bag and given a
 * new random cell, the bag plays a shake, the jewels come out to their cells and the chest scales
 * down. After enableReshuffle, Update runs a state machine. PlayReshuffle moves wait to scaleUp,
 * which becomes open when the scale animation stops. open first goes to close, close goes to shake
 * once every jewel is in the bag, shake returns to open when the Spine animation completes, and
 * open then goes to scaleDown, which returns to wait. A rune sprite fades in first, then fades out
 * while growing after the shake. Init must run before PlayReshuffle.
 */
using UnityEngine;
using System.Collections;

public class ReshuffleController : MonoBehaviour
{
    public GameObject _goBag, _goTarget, _goMessage, _goRune, _goLight, _goChest;
    public bool _bEnable = false;
    /// <summary>
    /// _bEnd marks the shake as done, so the next open step finishes instead of closing again. The
    /// other two latch the bag checks once they pass.
    /// </summary>
    private bool _bEnd = false, _bAllisInBag = false, _bAllisOutBag = false;
    /// <summary>
    /// animationRunning stays true from the start of the shake until the Spine Complete handler
    /// clears it.
    /// </summary>
    private bool animationRunning = false, _bCompleteAdded = false;
    /// <summary>
    /// 0 means no rune animation, 1 fade in, 2 fade out with growth. runeTimer is the time spent in
    /// the current phase.
    /// </summary>
    private int runeAnimation = 0;
    private float runeTimer = 0f;
    private Color alphaColor, _cDefaultColor;
    private int _iActualBagFrame;
    /// <summary>
    /// Marks target cells already taken during one reshuffle; 1 means taken. Indexed [column, row].
    /// </summary>
    private int[,] _iMap;

    public enum State
    {
        wait,
        open,
        close,
        shake,
        scaleUp,
        scaleDown
    }
    public State _eActualState;
    private Game _game;
    private GameConfig _confGame;
    private LevelConfig _conflevel;
    private tk2dSprite _tk2dSpriteBag, _tk2dSpriteRune, _tk2dSpriteMessage;
    private Animation _animation;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!_bEnable)
            return;
        
        // Phase 1: alpha goes from 0 to 1 over 2 s, e.g. 0.5 at 1 s. The colour is applied before
        // alpha is updated, so the sprite shows the previous frame's value. The timer is clamped
        // so the end value holds.
        if(runeAnimation == 1)
        {
            _tk2dSpriteRune.color = alphaColor;
            alphaColor.a = Mathf.Lerp(0f, 1f, runeTimer / 2.0f);
            runeTimer += Time.deltaTime;

            if (runeTimer > 2.0f)
                runeTimer = 2.0f;

        }

        else if(runeAnimation == 2)
        { 
            // Phase 2: over 1 s alpha goes from 1 to 0 and scale from 0.9 to 3, e.g. alpha 0.5 and
            // scale 1.95 at 0.5 s.
            _tk2dSpriteRune.color = alphaColor;
            alphaColor.a = Mathf.Lerp(1f, 0f, runeTimer / 1.0f);
            float newScale = Mathf.Lerp(0.9f, 3f, runeTimer / 1.0f);
            _goRune.transform.localScale = new Vector3(newScale, newScale, 1f);
            runeTimer += Time.deltaTime;

            if (runeTimer > 1.0f)
                runeTimer = 1.0f;
        }
      
        switch (_eActualState)
        {
            case State.scaleUp:

                if(_animation.isPlaying)
                    return;
                _eActualState = State.open;

                break;

            // Waits until every jewel has left the bag, then until the current animation stops,
            // before scaling down.
            case State.scaleDown:

                if (!_bAllisOutBag)
                {
                    if (!isAllJewelOutBag())
                        return;
                    else
                        _bAllisOutBag = true; 
                }

                if(!_animation.isPlaying)
                {
                    _animation.Play("chestScaleDOWN");

                    _eActualState = State.wait;

                    // The game's autohint is reset and combo checks are turned back on as the
                    // chest starts scaling down.
                    _game.resetAutohint();

                    _game._bCheckForCombo = true;
                }

                break;
     
            // Leaves only after the Complete handler clears animationRunning. Setting _bEnd sends
            // the next open step to scaleDown.
            case State.shake:

                if (animationRunning)
                    return;
                else
                {
                    _eActualState = State.open;
                    _bEnd = true;
                }

                break;

            case State.open:
                updateOpenBag();
                break;

            case State.close:
                updateCloseBag();              
                break;
            default:
                break;
        }
        
    }

    /// <summary>
    /// Needs the Game for its configs and jewels, a tk2dSprite on the rune, and an Animation on a
    /// child holding the chestScaleUP and chestScaleDOWN clips.
    /// </summary>
    public void Init(Game game)
    {
        _eActualState = State.wait;
        _game = game;
        

        _confGame = _game.getGameProp();
        _conflevel = _game.getLevelProp();

        _tk2dSpriteBag = _goBag.GetComponent<tk2dSprite>();
        _tk2dSpriteRune = _goRune.GetComponent<tk2dSprite>();

        alphaColor = new Color(1, 1, 1, 0);

        _animation = GetComponentInChildren<Animation>();

        _iMap = new int[_conflevel._iTOTAL_COLS, _conflevel._iTOTAL_ROWS];

       

    }

    /// <summary>
    /// One-way: no shown code turns it off again.
    /// </summary>
    public void enableReshuffle()
    {
        if (_bEnable)
            return;

        _bEnable = true;

    }

    /// <summary>
    /// Ignored unless idle. Clears all latches, returns the rune to alpha 0 and scale 0.9, and
    /// reallocates _iMap so no cell is marked taken. _game._bReshuffleIsEnd stays false until the
    /// shake has finished.
    /// </summary>
    public void PlayReshuffle()
    {  
        if (_eActualState != State.wait)
            return;

        _game._bReshuffleIsEnd = false;

        _bEnd = false;
        _bAllisInBag = false;
        _bAllisOutBag = false;
        runeAnimation = 0;
        runeTimer = 0;

        animationRunning = false;

        alphaColor = new Color(1, 1, 1, 0);
        _tk2dSpriteRune.color = alphaColor;
        _goRune.transform.localScale = new Vector3(0.9f, 0.9f, 1f);

        _iMap = new int[_conflevel._iTOTAL_COLS, _conflevel._iTOTAL_ROWS];

        openBag();
    }

    void playMessage()
    {
        Hashtable endRotation = null;
        endRotation = new Hashtable();
        endRotation.Add("from", -180f);
        endRotation.Add("to", 0f);
        endRotation.Add("time", 0.9f);
        endRotation.Add("easetype", iTween.EaseType.spring);
        endRotation.Add("looptype", iTween.LoopType.none);
        endRotation.Add("onupdate", "OnUpdateRotation");
        iTween.ValueTo(_goMessage, endRotation);
        endRotation = new Hashtable();

        endRotation.Add("amount", new Vector3(0f, 7f, 0f));
        endRotation.Add("delay", 0.6f);
       
            endRotation.Add("time", 1f);
    

        endRotation.Add("easetype", iTween.EaseType.easeOutSine);
        endRotation.Add("looptype", iTween.LoopType.none);
        iTween.MoveBy(_goMessage, endRotation);

        endRotation = new Hashtable();

        endRotation.Add("from", new Color(1, 1, 1, 1));
        endRotation.Add("to", new Color(1, 1, 1, 0));
        endRotation.Add("delay", 0.6f);

        
             endRotation.Add("time", 0.4f);
        

        endRotation.Add("easetype", iTween.EaseType.easeOutSine);
        endRotation.Add("looptype", iTween.LoopType.none);
        endRotation.Add("onupdate", "OnUpdateAlpha");
        iTween.ValueTo(_goMessage, endRotation);

    }

    void OnUpdateRotation(float updatedValue)
    {
        _goMessage.transform.eulerAngles = new Vector3(0, 0, updatedValue);
    }

    void OnUpdateAlpha(Color updatedColor)
    {
        _tk2dSpriteMessage.color= updatedColor;
    }

    void showBag()
    {
        
    }

    void hideBag()
    {
        
    }

    void openBag()
    {
        _animation.Play("chestScaleUP");
        _eActualState = State.scaleUp;

        runeTimer = 0f;
        runeAnimation = 1;
    }

    /// <summary>
    /// The state is set to close before the jewel moves start, so the next Update waits for them to
    /// reach the bag.
    /// </summary>
    void closeBag()
    {
        _eActualState = State.close;
        prepareNewPositions();

    }

    void shakeBag()
    {
        
    }

    void updateOpenBag()
    {
        if (_bEnd)
        {
            _game._bReshuffleIsEnd = true;
            _eActualState = State.scaleDown;
          
        }

        else
            closeBag();
    }

    /// <summary>
    /// Once all jewels are in the bag, the latch skips the check on later frames. The shake is
    /// "animation2" on track 1 without looping. Its sound starts 0.75 s later through DelayAudio
    /// when the "music" pref is 0.
    /// </summary>
    void updateCloseBag()
    {
        if (!_bAllisInBag)
        {
            if (!isAllJewelOnBag())
            {
                return;
            }
            else
                _bAllisInBag = true;
        }

        _goBag.GetComponentInChildren<Spine.Unity.SkeletonAnimation>().AnimationState.SetAnimation(1, "animation2", false);
        if (PlayerPrefs.GetInt("music") == 0)
        StartCoroutine(DelayAudio());

        animationRunning = true;
        // The handler is added on the first reshuffle only; later shakes raise the same one.
        if (!_bCompleteAdded)
        _goBag.GetComponentInChildren<Spine.Unity.SkeletonAnimation>().state.Complete += (trackEntry) => {
            animationRunning = false;

            runeAnimation = 2;
            runeTimer = 0f;

            _goLight.GetComponent<ParticleSystem>().Play();
            if (PlayerPrefs.GetInt("music") == 0)
            _goLight.GetComponent<AudioSource>().Play();
            
        };
        _bCompleteAdded = true;
        _eActualState = State.shake;
    }

    IEnumerator DelayAudio()
    {
        yield return new WaitForSeconds(0.75f);

        _goBag.GetComponentInChildren<AudioSource>().Play();
    }

    void setSprite(int _iFrame)
    {
        _tk2dSpriteBag.SetSprite("SPR_chest/" + _iFrame);
    }

    /// <summary>
    /// Scans cells from _iStartValue up to the column and row counts. Special objects mark their
    /// own cell as taken so they stay put; other reshufflable jewels get a new cell.
    /// </summary>
    void prepareNewPositions()
    {
        for (int _xx = _confGame._iStartValue; _xx < _conflevel._iTOTAL_COLS; _xx++)
        {
            for (int _yy = _confGame._iStartValue; _yy < _conflevel._iTOTAL_ROWS; _yy++)
            {
                if (!_game.isPossibleGamePosition(_xx, _yy))
                    continue;

              

                if (!_game.isPossibleToReshuffle(_xx, _yy))
                    continue;

                if (_game.isSpecialObjectToReshuffle(_xx, _yy))
                    _iMap[_xx, _yy] = 1;

                else
                    setNewPosition(_xx, _yy);
            }
        }
    }

    /// <summary>
    /// Picks random cells until one is untaken, reshufflable and not special; Random.Range on ints
    /// excludes the upper bound. Every source cell also passes these tests and each source takes
    /// one distinct cell, so a free cell always remains and the loop ends. The cell is marked taken
    /// even when the jewel is not moved.
    /// </summary>
    void setNewPosition(int _iIdx, int _iIdy)
    {
        int _xx = Random.Range(_confGame._iStartValue, _conflevel._iTOTAL_COLS);
        int _yy = Random.Range(_confGame._iStartValue, _conflevel._iTOTAL_ROWS);

        while (_iMap[_xx, _yy] == 1 || !_game.isPossibleToReshuffle(_xx, _yy) || _game.isSpecialObjectToReshuffle(_xx, _yy))
        {
            _xx = Random.Range(_confGame._iStartValue, _conflevel._iTOTAL_COLS);
            _yy = Random.Range(_confGame._iStartValue, _conflevel._iTOTAL_ROWS);
        }

        _iMap[_xx, _yy] = 1;

        // The jewel moves only when both the source and the chosen cell hold a jewel.
        if (_game.getAllJewels()[_iIdx, _iIdy] != null && _game.getAllJewels()[_xx, _yy] != null)
        {
            _game.getAllJewels()[_iIdx, _iIdy].reshuffleProperty(_goTarget.transform.position, _game.GetTargetPosition(_xx, _yy));
            _game.getAllJewels()[_iIdx, _iIdy].startReshuffle(_xx, _yy);
        }
    }

    /// <summary>
    /// Uses the same cell filter as prepareNewPositions and dereferences the jewel in each such
    /// cell. With no such cells it returns true.
    /// </summary>
    bool isAllJewelOnBag()
    {
        for (int _xx = _confGame._iStartValue; _xx < _conflevel._iTOTAL_COLS; _xx++)
        {
            for (int _yy = _confGame._iStartValue; _yy < _conflevel._iTOTAL_ROWS; _yy++)
            {
                if (!_game.isPossibleGamePosition(_xx, _yy))
                    continue;

                if (!_game.isPossibleToReshuffle(_xx, _yy))
                    continue;

                if (_game.isSpecialObjectToReshuffle(_xx, _yy))
                    continue;

                if (!_game.getAllJewels()[_xx, _yy].isJewelOnBag())
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Mirror of isAllJewelOnBag: false while any filtered jewel is still in the bag.
    /// </summary>
    bool isAllJewelOutBag()
    {
        for (int _xx = _confGame._iStartValue; _xx < _conflevel._iTOTAL_COLS; _xx++)
        {
            for (int _yy = _confGame._iStartValue; _yy < _conflevel._iTOTAL_ROWS; _yy++)
            {
                if (!_game.isPossibleGamePosition(_xx, _yy))
                    continue;
             
                if (!_game.isPossibleToReshuffle(_xx, _yy))
                    continue;

                if (_game.isSpecialObjectToReshuffle(_xx, _yy))
                    continue;

                if (_game.getAllJewels()[_xx, _yy].isJewelOnBag())
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// True from PlayReshuffle until scaleDown starts the chest's closing animation.
    /// </summary>
    public bool isProgress()
    {
        return _eActualState != State.wait;
    }
}
