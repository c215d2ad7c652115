/*
 * Runs the end-of-level screen: SetGameOverProperties records the result, updates stored best
 * score and next-level unlock, and fills the labels, and Show or ShowWithDealey then plays the win
 * or lose sound and, 1.2 s later, sets _bPlayScore so that Update drives updateScore every frame.
 * updateScore counts the shown score up from 0 to the earned score over two seconds. setScoreText
 * fills three clipped star backgrounds against the level's thresholds and pops each star as its
 * threshold is passed. When the count ends, a reward popup or a rating popup may open over a
 * dimming mask that Update fades. Init must run before SetGameOverProperties, and
 * SetGameOverProperties before the count starts, because setScoreText reads the LevelConfig loaded
 * there.
 */
using UnityEngine;
using System.Collections;
using System;
using TMPro;
using UnityEngine.UI;

public class SceneGameOver : Scene
{
    public SceneGameOverComponents _components;

	private int _iTmpScoreDelimiter = 2;
	
	private Animation _animationStar1;
	private Animation _animationStar2;
	private Animation _animationStar3;
	private AudioSource _audioStar1;
	private AudioSource _audioStar2;
	private AudioSource _audioStar3;

	private ButtonFuncion _scrBtnLevels;
	private ButtonFuncion _scrBtnNextOrRestart;
	private ButtonFuncion _scrBtnRestartOrHome;
	
	private TextMeshPro _fntLevel;
	private TextMeshPro _fntScore;
	private TextMeshPro _fntScoreLabel;
	private TextMeshPro _fntBestScore;
	private TextMeshPro _fntBestScoreLabel;
	private TextMeshPro _fntTitle;
    private TextMeshPro _fntMovesCounter;
    private TextMeshPro _fntScoreBeforeHappy;

    private tk2dSprite _tk2dSprBtnNextOrRestartButton;
    private tk2dSprite _tk2dSprBtnNextOrRestart;
    private tk2dSprite _tk2dSprBtnRestartOrHome;
    private tk2dSprite _tk2dSprStar1;
	private tk2dSprite _tk2dSprStar1Bg;
	private tk2dClippedSprite _tk2dSprStar1Clipped;
    private tk2dSprite _tk2dSprStar2;
	private tk2dSprite _tk2dSprStar2Bg;
	private tk2dClippedSprite _tk2dSprStar2Clipped;
    private tk2dSprite _tk2dSprStar3;
	private tk2dSprite _tk2dSprStar3Bg;
	private tk2dClippedSprite _tk2dSprStar3Clipped;
    private tk2dSprite _tk2dSprLabel;
	private tk2dSprite _tk2dSprGlowScore;
	private tk2dSprite _tk2dSprGlowBestScore;
    private tk2dSprite _sprMask;
    private tk2dSprite _sprBooster;
    private Color maskColor;
    private TextMeshPro _txtRewardTopLabel;
    private TextMeshPro _txtRewardCount;
    private TextMeshPro _txtRewardDesc;
    private ParticleSystem _psStar1;
	private ParticleSystem _psStar2;
	private ParticleSystem _psStar3;
	private ParticleSystem _psScore;
	
	private AudioSource _audioSource;
	
	private bool _bWinLevel;
	
	private int _iLevelEarnedStars;
	
	/// <summary>
	/// Score currently displayed; it starts at 0 and is driven up by the counting lerp in
	/// updateScore.
	/// </summary>
	private int _iScore;
	/// <summary>
	/// Stored best score for the level, read once per game-over in SetGameOverProperties; a stored
	/// value of 1 is read as 0.
	/// </summary>
	private int _iScoreBest;
	/// <summary>
	/// How many stars have already popped during this count (0 to 3), so that each showStar call in
	/// setScoreText happens only once.
	/// </summary>
	private int _iStarsShown;
	/// <summary>
	/// Target score for the count; it is set to 0 when the count ends, and that 0 is what tells
	/// updateScore the count is finished.
	/// </summary>
	private int _iTmpScore;

    /// <summary>
    /// True from SetGameOverProperties on a first three-star result until HideReward, so it means
    /// pending or open rather than visible.
    /// </summary>
    private bool showReward;
	
	private float glow = 1f; 
	private float bgGlow = 1f; 
	private Color glowColor;
	
	/// <summary>
	/// Set 1.2 s after showing; while true, Update calls updateScore every frame.
	/// </summary>
	private bool _bPlayScore;
	/// <summary>
	/// Set when the earned score beat the stored best; after the count, the best label switches to
	/// a new-best message.
	/// </summary>
	private bool _bPlayBest;
	
	/// <summary>
	/// Elapsed counting time, reset to 0 in OnEnable; the count runs until it exceeds duration.
	/// </summary>
	private float timer = 0f;
	private float duration = 2f; // number of seconds for the lerp

    /// <summary>
    /// Set false in Hide; nothing here reads it.
    /// </summary>
    private bool _bSet = false;
    /// <summary>
    /// True when OnEnable sent this screen on to the lucky wheel scene instead of showing the
    /// buttons.
    /// </summary>
    private bool bWaitForLuckyWheel;

    /// <summary>
    /// Progress of the current mask fade in seconds, from 0 up to 0.5; Update stops fading once it
    /// reaches 0.5.
    /// </summary>
    private float maskTimer = 0.5f;
    /// <summary>
    /// Direction of the mask fade: true fades in to 0.6 alpha, false fades out and then deactivates
    /// the mask.
    /// </summary>
    private bool maskShown = false;

    /// <summary>
    /// Level config whose minimum, medium and maximum scores set the star thresholds in
    /// setScoreText.
    /// </summary>
    private LevelConfig _configLevel;

    /// <summary>
    /// Guards the best-score read so it happens once per game-over; cleared when the count ends and
    /// in Hide.
    /// </summary>
    private bool bestScoreLoaded;

    //store
    private TextMeshPro _fntStoreHeader;
    private TextMeshPro _fntStoreText;
    private TextMeshPro _fntStoreThanks;
    private ButtonFuncion _scrStoreButton;
    /// <summary>
    /// True while the rating popup is pending or open; it starts true in SetGameOverProperties
    /// whenever the "rated" pref is still 0.
    /// </summary>
    private bool showRate;
    /// <summary>
    /// Star buttons in the rating popup; RateAnim walks the same count of entries in
    /// _components._goStoreStarsRated.
    /// </summary>
    private ButtonFuncion[] _scrStoreStars;
    private UniversalAVComponents _scrUnvWindow;
    /// <summary>
    /// Set by the first Rate call; blocks further ratings and any RateHide call without force while
    /// the rating animation runs.
    /// </summary>
    private bool rated;
    private float ratedTimer;
    private int ratedStars;

    /// <summary>
    /// Base init runs first so that _appController is available; components are fetched before
    /// initscripts uses them, and the texts are set last because their fields are filled in
    /// initComponents.
    /// </summary>
    public override void Init(AppController _controller)
	{
		base.Init(_controller);
		initVars();
		initComponents();
		initscripts();

        _txtRewardTopLabel.text = _appController.GetConfigTexts().getString(46);
        _fntStoreHeader.text = _appController.GetConfigTexts().getString(52);
        _fntStoreText.text = _appController.GetConfigTexts().getString(53);
        _fntStoreThanks.text = _appController.GetConfigTexts().getString(54);
    }

	/// <summary>
	/// Reverse animation is turned off here so that IsReverse in initscripts reads false when the
	/// hide delays are set.
	/// </summary>
	private void initVars()
	{
		SetReverseAnimation(false);
	}

	/// <summary>
	/// Caches every component once, so later code needs _components filled in the inspector with
	/// objects that carry these component types.
	/// </summary>
	private void initComponents()
	{
		_audioSource = GetComponent<AudioSource>();
		
		_scrBtnLevels = _components._goBtnLevels.GetComponent<ButtonFuncion>();
        _scrBtnNextOrRestart = _components._goBtnNextOrRestart.GetComponent<ButtonFuncion>();
        _scrBtnRestartOrHome = _components._goBtnRestartOrHome.GetComponent<ButtonFuncion>();

        _fntTitle = _components._goFntTitle.GetComponent<TextMeshPro>();
        _fntLevel = _components._goFntLevel.GetComponent<TextMeshPro>();
		_fntScore = _components._goFntScore.GetComponent<TextMeshPro>();
		_fntScoreLabel = _components._goFntScoreLabel.GetComponent<TextMeshPro>();
		_fntBestScore = _components._goFntBestScore.GetComponent<TextMeshPro>();
		_fntBestScoreLabel = _components._goFntBestScoreLabel.GetComponent<TextMeshPro>();
        _txtRewardTopLabel = _components._goTopLabel.GetComponent<TextMeshPro>();
        _txtRewardCount = _components._goCount.GetComponent<TextMeshPro>();
        _txtRewardDesc = _components._goDesc.GetComponent<TextMeshPro>();
        _fntMovesCounter = _components._goFntMovesCounter.GetComponent<TextMeshPro>();
        _fntScoreBeforeHappy = _components._goFntScoreBeforeHappy.GetComponent<TextMeshPro>();

        _tk2dSprBtnNextOrRestartButton = _components._goSprBtnNextOrRestartButton.GetComponent<tk2dSprite>();
        _tk2dSprBtnNextOrRestart = _components._goSprBtnNextOrRestart.GetComponent<tk2dSprite>();
        _tk2dSprBtnRestartOrHome = _components._goSprBtnRestartOrHome.GetComponent<tk2dSprite>();
        _tk2dSprStar1 = _components._goSprStar1.GetComponent<tk2dSprite>();
		_tk2dSprStar1Bg = _components._goSprStar1Bg.GetComponent<tk2dSprite>();
		_tk2dSprStar1Clipped = _components._goSprStar1Clipped.GetComponent<tk2dClippedSprite>();
        _tk2dSprStar2 = _components._goSprStar2.GetComponent<tk2dSprite>();
		_tk2dSprStar2Bg = _components._goSprStar2Bg.GetComponent<tk2dSprite>();
		_tk2dSprStar2Clipped = _components._goSprStar2Clipped.GetComponent<tk2dClippedSprite>();
        _tk2dSprStar3 = _components._goSprStar3.GetComponent<tk2dSprite>();
		_tk2dSprStar3Bg = _components._goSprStar3Bg.GetComponent<tk2dSprite>();
		_tk2dSprStar3Clipped = _components._goSprStar3Clipped.GetComponent<tk2dClippedSprite>();
        _tk2dSprLabel = _components._goSprLabel.GetComponent<tk2dSprite>();
        _tk2dSprGlowScore = _components._goSprGlowScore.GetComponent<tk2dSprite>();
		_tk2dSprGlowBestScore = _components._goSprGlowBestScore.GetComponent<tk2dSprite>();
        _sprBooster = _components._goBooster.GetComponent<tk2dSprite>();

        _sprMask = _components._goMask.GetComponent<tk2dSprite>();
        // The mask's inspector color is kept so that fades change only its alpha.
        maskColor = _sprMask.color;

        _psStar1 = _components._goPsStar1.GetComponent<ParticleSystem>();
		_psStar2 = _components._goPsStar2.GetComponent<ParticleSystem>();
		_psStar3 = _components._goPsStar3.GetComponent<ParticleSystem>();
		_psScore = _components._goPsScore.GetComponent<ParticleSystem>();

        _scrUnvWindow = _components._goUnvWindow.GetComponent<UniversalAVComponents>();

        // The star animation and sound are taken from the same objects as the star sprites.
        _animationStar1 = _components._goSprStar1.GetComponent<Animation>();
		_animationStar2 = _components._goSprStar2.GetComponent<Animation>();
		_animationStar3 = _components._goSprStar3.GetComponent<Animation>();
		
		_audioStar1 = _components._goSprStar1.GetComponent<AudioSource>();
		_audioStar2 = _components._goSprStar2.GetComponent<AudioSource>();
		_audioStar3 = _components._goSprStar3.GetComponent<AudioSource>();

        //store
        _fntStoreHeader = _components._goStoreHeader.GetComponent<TextMeshPro>();
        _fntStoreText = _components._goStoreText.GetComponent<TextMeshPro>();
        _fntStoreThanks = _components._goStoreThanks.GetComponent<TextMeshPro>();
        _scrStoreButton = _components._goStoreBtn.GetComponent<ButtonFuncion>();
        // The array is sized from the inspector list, so any number of rating stars works here.
        _scrStoreStars = new ButtonFuncion[_components._goStoreStars.Length];
        for (int i = 0; i < _components._goStoreStars.Length; i++)
        {
            _scrStoreStars[i] = _components._goStoreStars[i].GetComponent<ButtonFuncion>();
        }
    }

    /// <summary>
    /// Button scripts and the shared window are initialized and registered with the base scene so
    /// that they animate on show and hide with delays the base class computes.
    /// </summary>
    private void initscripts()
    {
        _scrUnvWindow.Init();
        _scrBtnNextOrRestart.Init();
        _scrBtnRestartOrHome.Init();
        _scrBtnLevels.Init();

        //store
        _scrStoreButton.Init();
        for (int i = 0; i < _scrStoreStars.Length; i++)
        {
            _scrStoreStars[i].Init();
        }

        RegisterAnimationElement(_scrUnvWindow);
        RegisterAnimationElement(_scrBtnNextOrRestart);
        RegisterAnimationElement(_scrBtnRestartOrHome);
        RegisterAnimationElement(_scrBtnLevels);

        AutoSetShowElementsDelay();
        AutoSetHideElementsDelay(IsReverse());
    }

    /// <summary>
    /// Stores the level result, updates persisted progress and fills the texts and button sprites.
    /// It must run before the counting starts, since setScoreText divides by the config thresholds
    /// loaded here.
    /// </summary>
    public void SetGameOverProperties(eGameMode _mode, bool _bWin, int _iEarnedScore, int _iEarnedStars, int movesCounter, int scoreBeforeHappy)
	{        
        // Reloads the level config from the current path, so the star thresholds match the level
        // just played.
        _configLevel = _appController.GetConfigManager().loadLevelWithPath(TmpData._sLevelPath, false);

        _bWinLevel = _bWin;

		// The display starts at zero and the earned score becomes the lerp target.
		_iScore = 0;
		_iTmpScore = _iEarnedScore;

        // Only the first call after a finished count or a Hide reads the best; a repeat call keeps
        // the old best rather than the score this method may have just saved, so the new-best
        // check still holds.
        if(!bestScoreLoaded)
        {
            _iScoreBest = Data.LoadLevelScore(TmpData._iLevelId);
            // A stored 1 is the marker written when a level is unlocked (see the unlock below), so
            // it means no real score yet.
            if (_iScoreBest == 1)
                _iScoreBest = 0;

            bestScoreLoaded = true;
        }

        _iLevelEarnedStars = _iEarnedStars;
        // Stored stars are read before SaveLevelScore below runs, so the reward fires only the
        // first time a level reaches three stars.
        if (_iEarnedStars == 3 && Data.LoadLevelEarnedStars(TmpData._iLevelId) != 3)
            showReward = true;
        else
            showReward = false;
        // The rating popup stays pending until the player has rated once, which sets "rated" to 1.
        showRate = PlayerPrefs.GetInt("rated", 0) == 0;

        // Example: best 4200, earned 5000, so the score and stars are saved and _bPlayBest is set;
        // with earned 4200 nothing is saved.
        if (_iEarnedScore > _iScoreBest) {
			Data.SaveLevelScore(TmpData._iLevelId, ""+_iEarnedScore, _iEarnedStars);
			_bPlayBest = true;
		}

        // On a win that is not the last level, the next level is unlocked by writing the score 1
        // with 0 stars if it has no stored score yet.
        if (_bWin && TmpData._iLevelId + 1 <= TmpData._iTotalLevels)
        {
            if(Data.LoadLevelScore(TmpData._iLevelId + 1) <= 0)
            {
                Data.SaveLevelScore(TmpData._iLevelId + 1, "" + 1, 0);

                // Unlocking level 4 for the first time by winning level 3 sets the flag that
                // OnEnable reads to open the lucky wheel.
                if (PlayerPrefs.GetInt("firstLuckyWheel", 0) == 0 && TmpData._iLevelId == 3)
                    PlayerPrefs.SetInt("firstLuckyWheel", 1);
            }
        }

        // ciselnik
        _fntLevel.text = _appController.GetConfigTexts().getString(5) + " " + TmpData._iLevelId;

        // The title text and the label sprite both follow the win flag set above.
        if (IsWinLevel()) {
			_fntTitle.text = _appController.GetConfigTexts().getString(12);
            _tk2dSprLabel.SetSprite("IMG_winlabel");
		} else {
			_fntTitle.text = _appController.GetConfigTexts().getString(13);
            _tk2dSprLabel.SetSprite("IMG_loselabel");
        }

		_fntScoreLabel.text = _appController.GetConfigTexts().getString(7);
		_fntScore.text = _iScore.ToString();
		// Sets the outer glow of the score text; Update drives its glow power.
		_fntScore.fontMaterial.SetFloat(ShaderUtilities.ID_GlowOuter, 1f);
		
		// Resets the best label color, since updateScore changes it when a new best was set.
		_fntBestScoreLabel.color = new Color32(156, 191, 135, 255);
		_fntBestScoreLabel.text = _appController.GetConfigTexts().getString(15);
		_fntBestScore.text = _iScoreBest.ToString();

		// The button sprites depend on the win flag and the level id, so this runs after both are
		// known.
		setButtonSprites();

        _fntMovesCounter.text = "Moves Counter: " + movesCounter;
        _fntScoreBeforeHappy.text = "Score Before Happy: " + scoreBeforeHappy;
    }

	/// <summary>
	/// Plays the result sound at once, then waits 1.2 s before the score count begins.
	/// </summary>
	IEnumerator WaitForDelay()
	{
		PlayAudio(_bWinLevel ? _components._auxWin : _components._auxLose);
		yield return new WaitForSeconds(1.2f);
		startWithDelay();
	}
	
	private void startWithDelay()
	{
        _bPlayScore = true;
	}
	
	/// <summary>
	/// Waits 1.5 s, then sets the star sprites and pops 1 to 3 stars in the order star 1, star 3,
	/// star 2, staggered by showStarWithDelay; counts other than 1, 2 or 3 show nothing.
	/// </summary>
	IEnumerator starsAnim(int _iCount)
	{
		yield return new WaitForSeconds(1.5f);
		
		if (_iCount == 1) {
			_tk2dSprStar1.SetSprite("SPR_stars/0");
            StartCoroutine(showStarWithDelay(1, _psStar1, _animationStar1, _audioStar1, _tk2dSprStar1Bg, _tk2dSprStar1Clipped));
        } else if (_iCount == 2) {
			_tk2dSprStar1.SetSprite("SPR_stars/0");
			_tk2dSprStar3.SetSprite("SPR_stars/0");
            StartCoroutine(showStarWithDelay(1, _psStar1, _animationStar1, _audioStar1, _tk2dSprStar1Bg, _tk2dSprStar1Clipped));
            StartCoroutine(showStarWithDelay(2, _psStar3, _animationStar3, _audioStar3, _tk2dSprStar3Bg, _tk2dSprStar3Clipped));
        } else if (_iCount == 3) {
			_tk2dSprStar1.SetSprite("SPR_stars/0");
			_tk2dSprStar3.SetSprite("SPR_stars/0");
			_tk2dSprStar2.SetSprite("SPR_stars/0");
            StartCoroutine(showStarWithDelay(1, _psStar1, _animationStar1, _audioStar1, _tk2dSprStar1Bg, _tk2dSprStar1Clipped));
            StartCoroutine(showStarWithDelay(2, _psStar3, _animationStar3, _audioStar3, _tk2dSprStar3Bg, _tk2dSprStar3Clipped));
            StartCoroutine(showStarWithDelay(3, _psStar2, _animationStar2, _audioStar2, _tk2dSprStar2Bg, _tk2dSprStar2Clipped));
        }
    }

    /// <summary>
    /// Resets the stars before a count: backgrounds at full scale, clipped fills at zero height,
    /// star sprites at zero scale, and no stars shown; the count argument is not used.
    /// </summary>
    private void setStarsSprites(int _iCount)
	{
        _tk2dSprStar1Bg.transform.localScale = Vector3.one;
        _tk2dSprStar2Bg.transform.localScale = Vector3.one;
        _tk2dSprStar3Bg.transform.localScale = Vector3.one;
        _tk2dSprStar1Clipped.transform.localScale = Vector3.one;
        _tk2dSprStar2Clipped.transform.localScale = Vector3.one;
        _tk2dSprStar3Clipped.transform.localScale = Vector3.one;

        _tk2dSprStar1.SetSprite("SPR_stars/0");
        _tk2dSprStar2.SetSprite("SPR_stars/0");
        _tk2dSprStar3.SetSprite("SPR_stars/0");

        _tk2dSprStar1.transform.localScale = Vector3.zero;
        _tk2dSprStar2.transform.localScale = Vector3.zero;
        _tk2dSprStar3.transform.localScale = Vector3.zero;
        // A clip rect of height 0 hides the whole clipped fill; setScoreText raises the height as
        // the score grows.
        _tk2dSprStar1Clipped.ClipRect = new Rect(0f, 0f, 1f, 0f);
        _tk2dSprStar2Clipped.ClipRect = new Rect(0f, 0f, 1f, 0f);
        _tk2dSprStar3Clipped.ClipRect = new Rect(0f, 0f, 1f, 0f);

        _iStarsShown = 0;
    }

    /// <summary>
    /// Waits 0.65 s times the order, so orders 1, 2 and 3 pop at 0.65, 1.3 and 1.95 s.
    /// </summary>
    private IEnumerator showStarWithDelay(int _iOrder, ParticleSystem _ps, Animation anim, AudioSource audio, tk2dSprite bg, tk2dClippedSprite clippedBg)
    {
        yield return new WaitForSeconds(_iOrder * 0.65f);
        showStar(_ps, anim, audio, bg, clippedBg);
    }

    /// <summary>
    /// If a reward or rating popup is pending, it waits until both are closed and then 0.5 s more;
    /// otherwise it waits the base show time plus 1.5 s. After that the game is freed and the lucky
    /// wheel scene is loaded.
    /// </summary>
    private IEnumerator showLuckyWheel()
    {
        if (IsRewardShown() || IsRateShown())
        {
            yield return new WaitWhile(() => IsRewardShown() || IsRateShown());
            yield return new WaitForSeconds(0.5f);
        }
        else
            yield return new WaitForSeconds(1.5f + GetShowTime());

        _appController.GetSceneController().FreeGame();
        _appController.GetSceneController().SetSceneLuckyWheel();
    }
	
	/// <summary>
	/// Plays the star animation, hides the star background once that clip ends, plays the star
	/// sound only if music is on and the sound is not already playing, and starts the particles
	/// 0.25 s later.
	/// </summary>
	private void showStar(ParticleSystem _ps, Animation anim, AudioSource audio, tk2dSprite bg, tk2dClippedSprite clippedBg)
	{
        anim.Play();
        // The wait comes from the length of the component's default clip, so the background
        // disappears when the pop finishes.
        StartCoroutine(hideStarBg(anim.GetClip(anim.clip.name).length, bg, clippedBg));
        if (_appController.IsEnableMusic() && !audio.isPlaying)
		{
			audio.Play();			
		}
        StartCoroutine(WaitForParticle(_ps));
    }

    /// <summary>
    /// Hides both the plain and the clipped background so that only the popped star stays visible.
    /// </summary>
    private IEnumerator hideStarBg(float length, tk2dSprite bg, tk2dClippedSprite clippedBg)
    {
        yield return new WaitForSeconds(length);
        bg.transform.localScale = Vector3.zero;
        clippedBg.transform.localScale = Vector3.zero;
    }
	
	IEnumerator WaitForParticle(ParticleSystem _ps)
	{
		yield return new WaitForSeconds(0.25f);
		_ps.Play();
	}

    /// <summary>
    /// A win on any level before the last shows a forward icon with a forward-offset position; a
    /// win on the last level or a loss shows the restart icon. The second button's sprite changes
    /// along with it.
    /// </summary>
    private void setButtonSprites()
    {
        if (IsWinLevel())
        {
            if (TmpData._iLevelId < TmpData._iTotalLevels)
            {
                _tk2dSprBtnNextOrRestart.SetSprite("IMG_iconforward");
                _components._goSprBtnNextOrRestart.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
                _components._goSprBtnNextOrRestart.transform.localPosition = new Vector3(0.05f, 0f, -0.1f);
                _tk2dSprBtnRestartOrHome.SetSprite("SPR_buttons/12");
            }
            else
            {
                _tk2dSprBtnNextOrRestart.SetSprite("IMG_buttonrestart");
                _components._goSprBtnNextOrRestart.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
                _components._goSprBtnNextOrRestart.transform.localPosition = new Vector3(0f, 0.05f, -0.1f);
                _tk2dSprBtnRestartOrHome.SetSprite("SPR_buttons/6");
            }
        }
        else
        {
            _tk2dSprBtnNextOrRestart.SetSprite("IMG_buttonrestart");
            _components._goSprBtnNextOrRestart.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
            _components._goSprBtnNextOrRestart.transform.localPosition = new Vector3(0f, 0.05f, -0.1f);
            _tk2dSprBtnRestartOrHome.SetSprite("SPR_buttons/6");
        }
    }

    IEnumerator scoreAnim()
	{
		yield return new WaitForSeconds(1.5f);
		updateScore();
	}
	
	/// <summary>
	/// Runs every frame: it pulses the glow, advances any mask fade, and, while the count is
	/// active, calls updateScore.
	/// </summary>
	void Update () 
	{
		// PingPong on time gives a value that goes 0 to 1 and back each second; it drives both the
		// text glow power and the glow sprites' alpha.
		glow = Mathf.PingPong(Time.time, 1f);
		_fntScore.fontMaterial.SetFloat(ShaderUtilities.ID_GlowPower, glow);

		bgGlow = Mathf.PingPong( Time.time, 1f );
		glowColor = _tk2dSprGlowScore.color;
		glowColor.a = bgGlow;
		_tk2dSprGlowScore.color = glowColor;
		_tk2dSprGlowBestScore.color = glowColor;

        // Fades run only while the mask is active and the timer is under 0.5, so a finished fade
        // costs nothing until RewardDelay, RateShow or a hide resets maskTimer.
        if (_components._goMask.activeInHierarchy && maskTimer < 0.5)
        {
            maskTimer += Time.deltaTime;
            if (maskTimer > 0.5) maskTimer = 0.5f;

            // Doubling maps 0 to 0.5 s onto 0 to 1; for example, maskTimer 0.25 gives 0.5 and an
            // alpha of 0.3 on a fade-in.
            float normalized = maskTimer * 2;

            if(maskShown)
            {
                maskColor.a = Mathf.Lerp(0, 0.6f, normalized);
                _sprMask.color = maskColor;
            }
            else
            {
                maskColor.a = Mathf.Lerp(0.6f, 0f, normalized);
                _sprMask.color = maskColor;
                // The clamp above makes the timer exactly 0.5 on the last step, so this equality
                // check is reached and the mask turns off.
                if (maskTimer == 0.5f) _components._goMask.SetActive(false);
            }
        }

		
		if (!_bPlayScore)
		{
			return;
		}

        updateScore();
    }

	/// <summary>
	/// Counts the displayed score toward the target and, once the target is cleared to 0, finishes:
	/// it stops the per-frame calls, plays the score particles and shows the new-best label if one
	/// was set.
	/// </summary>
	void updateScore()
    {
        // A target of 0 also covers an earned score of 0: no counting happens and the finish
        // branch runs on the first call.
        if (_iTmpScore == 0)
        {
			if (_bPlayScore)
			{
				_bPlayScore = false;
				_psScore.Play();
			}
			
			if (_bPlayBest)
			{
				_fntBestScoreLabel.text = _appController.GetConfigTexts().getString(11);
				_fntBestScoreLabel.color = new Color32(159, 255, 254, 255);
				_fntBestScore.text = string.Empty;
				_bPlayBest = false;
			}

            // The count is done, so the next SetGameOverProperties reads the best score again.
            bestScoreLoaded = false;            
			return;
        }

		if (timer < duration) {
            // The looping counting sound starts only when the "music" pref is 0 and the sound is
            // not already playing.
            if (!_components._goFntScore.GetComponent<AudioSource>().isPlaying && UnityEngine.PlayerPrefs.GetInt("music") == 0)
            {
                _components._goFntScore.GetComponent<AudioSource>().loop = true;
                _components._goFntScore.GetComponent<AudioSource>().clip = _components._auxScoreCounting;
                _components._goFntScore.GetComponent<AudioSource>().Play();
            }

            timer += Time.deltaTime;

			// Example: target 5000, timer 1.0 of 2.0 gives normalized 0.5 and a shown score of
			// 2500.
			float normalized = timer/duration;
			_iScore = (int)Mathf.Lerp( 0f , _iTmpScore, normalized);

			// On the frame the timer passes duration, the exact target is shown and the target is
			// set to 0, which makes the next call take the finish branch; then the reward popup
			// opens if pending, else the rating popup if pending.
			if (timer > duration)
			{
				timer = duration;
				_iScore = _iTmpScore;
				_iTmpScore = 0;
                if (UnityEngine.PlayerPrefs.GetInt("music") == 0) 
                    StartCoroutine(FinishCountingAudio());

                if (IsRewardShown())
                    ShowReward();
                else if (IsRateShown())
                    RateShow();
            }
			
			setScoreText();
		}
    }

    /// <summary>
    /// Turning off the loop lets the counting clip end on its own; only then is the finish clip
    /// played.
    /// </summary>
    private IEnumerator FinishCountingAudio()
    {
        _components._goFntScore.GetComponent<AudioSource>().loop = false;
        yield return new WaitWhile(() => _components._goFntScore.GetComponent<AudioSource>().isPlaying);
        _components._goFntScore.GetComponent<AudioSource>().clip = _components._auxScoreFinish;
        _components._goFntScore.GetComponent<AudioSource>().Play();
    }
    
    private void incScoreLocal(int _iValue)
	{
		_iScore += _iValue;
		setScoreText();	
	}

	/// <summary>
	/// Writes the score and, on a win, fills the clipped star fills in the order star 1, star 3,
	/// star 2 against the minimum, medium and maximum thresholds, popping each star the first time
	/// its threshold is reached. Example: thresholds 1000, 2000 and 3000 with score 1500 give a
	/// full star 1 (popped if not yet) and star 3 at height 0.5.
	/// </summary>
	private void setScoreText()
	{
		_fntScore.text = ""+_iScore;
		
		if (_bWinLevel) {
			// Below the minimum, star 1 fills in proportion, such as 500 of 1000 giving a height
			// of 0.5.
			if (_iScore < _configLevel._iScoreMinimum) {
				_tk2dSprStar1Clipped.ClipRect = new Rect( 0f, 0f, 1f, ((float)_iScore/(float)_configLevel._iScoreMinimum));
			} else {
                if (_iStarsShown == 0)
                {
                    showStar(_psStar1, _animationStar1, _audioStar1, _tk2dSprStar1Bg, _tk2dSprStar1Clipped);
                    _iStarsShown = 1;
                }
                _tk2dSprStar1Clipped.ClipRect = new Rect( 0f, 0f, 1f, 1f);
			}
			
			// Star 3 fills over the range from the minimum to the medium, so it starts only after
			// star 1 is full.
			if (_iScore >= _configLevel._iScoreMinimum) {
				if (_iScore < _configLevel._iScoreMedium) {
					_tk2dSprStar3Clipped.ClipRect = new Rect( 0f, 0f, 1f, ((float)(_iScore - _configLevel._iScoreMinimum)/(float)(_configLevel._iScoreMedium - _configLevel._iScoreMinimum)));
				} else {
                    // _iStarsShown stepping 0, 1, 2 keeps the pops in order and once each, even
                    // though this runs every frame.
                    if (_iStarsShown == 1)
                    {
                        showStar(_psStar3, _animationStar3, _audioStar3, _tk2dSprStar3Bg, _tk2dSprStar3Clipped);
                        _iStarsShown = 2;
                    }
                    _tk2dSprStar3Clipped.ClipRect = new Rect( 0f, 0f, 1f, 1f);
				}
			}
			
			// Star 2 fills over the range from the medium to the maximum.
			if (_iScore >= _configLevel._iScoreMedium) {
				if (_iScore < _configLevel._iScoreMaximum) {
					_tk2dSprStar2Clipped.ClipRect = new Rect( 0f, 0f, 1f, ((float)(_iScore - _configLevel._iScoreMedium)/(float)(_configLevel._iScoreMaximum - _configLevel._iScoreMedium)));
				}	else {
                    if (_iStarsShown == 2)
                    {
                        showStar(_psStar2, _animationStar2, _audioStar2, _tk2dSprStar2Bg, _tk2dSprStar2Clipped);
                        _iStarsShown = 3;
                    }
                    _tk2dSprStar2Clipped.ClipRect = new Rect( 0f, 0f, 1f, 1f);
				}
			}
		}
		
		playAnimScoreInc();
	}

    private void playAnimScoreInc()
    {
    }
	
	public bool IsWinLevel()
	{
		return _bWinLevel;
	}
	
	/// <summary>
	/// Starts the delayed count as Show does and resets the stars; it does not call ShowAllElements
	/// or Activate.
	/// </summary>
	public override void ShowWithDealey(float _fDelay)
	{
        base.ShowWithDealey(_fDelay);

		StartCoroutine(WaitForDelay());
		
		setStarsSprites(_iLevelEarnedStars);
	}
	
	/// <summary>
	/// Plays a clip on the scene's own audio source, or does nothing when music is disabled.
	/// </summary>
	public void PlayAudio(AudioClip _clip)
	{
		if(!_appController.IsEnableMusic())
		{
			return;
		}
	   _audioSource.clip = _clip;
	   _audioSource.Play();
	}
	
	/// <summary>
	/// Activates the scene, shows the registered elements and schedules the score count.
	/// </summary>
	public override void Show()
	{
        Activate();			
		base.Show();		

		ShowAllElements ();
		StartCoroutine(WaitForDelay());
	}
	
	public override void Hide()
	{
        _bSet = false;
        // Left before the count ended: the next game over loads its own best and new-best state.
        bestScoreLoaded = false;
        _bPlayBest = false;
		HideAllElements ();
		base.Hide();
	}

    /// <summary>
    /// Runs each time the screen is enabled: it resets the count timer, makes sure all three
    /// buttons are active, and, if the lucky wheel flag is 1, hides them and starts the switch to
    /// the lucky wheel scene.
    /// </summary>
    void OnEnable()
    {
        timer = 0f;
        duration = 2f;
        bWaitForLuckyWheel = false;

        // All three buttons are turned on again if any of them is off, for instance after an
        // earlier lucky wheel visit turned them off.
        if (!_components._goBtnLevels.activeInHierarchy || !_components._goBtnNextOrRestart.activeInHierarchy || !_components._goBtnRestartOrHome.activeInHierarchy)
        {
            _components._goBtnLevels.SetActive(true);
            _components._goBtnNextOrRestart.SetActive(true);
            _components._goBtnRestartOrHome.SetActive(true);
        }

        if (PlayerPrefs.GetInt("firstLuckyWheel", 0) == 1)
        {
            bWaitForLuckyWheel = true;

            _components._goBtnLevels.SetActive(false);
            _components._goBtnNextOrRestart.SetActive(false);
            _components._goBtnRestartOrHome.SetActive(false);

            StartCoroutine(showLuckyWheel());
        }
    }

    public bool GetWaitForLuckyWheel()
    {
        return bWaitForLuckyWheel;
    }



    //reward
    public void ShowReward()
    {
        StartCoroutine(RewardDelay());        
    }

    /// <summary>
    /// After 0.5 s it grants the reward, opens the window with its scale-up animation and starts
    /// the mask fade-in.
    /// </summary>
    private IEnumerator RewardDelay()
    {
        yield return new WaitForSeconds(0.5f);
        SetReward();
        _components._goWinWindow.SetActive(true);
        _components._goWinWindow.GetComponent<Animation>().Play("showScaleUp");
        _components._goMask.SetActive(true);
        maskShown = true;
        maskTimer = 0f;
    }

    /// <summary>
    /// Closes the reward window; the mask stays up when a rating popup is pending, since
    /// RewardHideDelay opens it next.
    /// </summary>
    public void HideReward()
    {
        if(IsRewardShown())
        {
            _components._goWinWindow.GetComponent<Animation>().Play("hideScaleDown");
            showReward = false;
            if (!IsRateShown())
            {
                maskShown = false;
                maskTimer = 0f;
            }
            StartCoroutine(RewardHideDelay());
        }
    }

    /// <summary>
    /// Deactivates the window only after its hide animation has finished, then opens a pending
    /// rating popup.
    /// </summary>
    private IEnumerator RewardHideDelay()
    {
        yield return new WaitWhile(() => _components._goWinWindow.GetComponent<Animation>().IsPlaying("hideScaleDown"));
        _components._goWinWindow.SetActive(false);
        if (IsRateShown()) RateShow();
    }

    public bool IsRewardShown()
    {
        return showReward;
    }

    /// <summary>
    /// Grants one random booster and shows its name, description and icon.
    /// </summary>
    public void SetReward()
    {
        _txtRewardCount.text = "1x";

        // Range with int bounds 1 and 101 gives 1 to 100, so moves and axes each have 40% and the
        // random booster 20%.
        int random = UnityEngine.Random.Range(1, 101);
        if (random <= 40)
        {
            PlayerPrefs.SetInt("bonusMove", PlayerPrefs.GetInt("bonusMove") + 1);
            _txtRewardDesc.text = "<#FF8000>" + _appController.GetConfigTexts().getString(33) + ":</color> " + _appController.GetConfigTexts().getString(34);
            _sprBooster.SetSprite("IMG_addmove");
        }
        else if (random <= 80)
        {
            PlayerPrefs.SetInt("bonusAxe", PlayerPrefs.GetInt("bonusAxe") + 1);
            _txtRewardDesc.text = "<#FF8000>" + _appController.GetConfigTexts().getString(35) + ":</color> " + _appController.GetConfigTexts().getString(36);
            _sprBooster.SetSprite("IMG_axe");
        }
        else if (random <= 100)
        {
            PlayerPrefs.SetInt("bonusRandom", PlayerPrefs.GetInt("bonusRandom") + 1);
            _txtRewardDesc.text = "<#FF8000>" + _appController.GetConfigTexts().getString(37) + ":</color> " + _appController.GetConfigTexts().getString(38);
            _sprBooster.SetSprite("IMG_random");
        }
    }



    //rate
    public bool IsRateShown()
    {
        return showRate;
    }

    /// <summary>
    /// Collapses the rated-star icons, resets the rated flag, opens the rating part of the store
    /// window and starts a mask fade-in unless the mask is already shown from the reward.
    /// </summary>
    public void RateShow()
    {
        for (int i = 0; i < _components._goStoreStarsRated.Length; i++)
        {
            _components._goStoreStarsRated[i].transform.localScale = Vector3.zero;
        }

        showRate = true;
        rated = false;
        _components._goStoreRateWindow.SetActive(true);
        _components._goStoreThanksWindow.SetActive(false);
        _components._goStoreWindow.SetActive(true);
        _components._goStoreWindow.GetComponent<Animation>().Play("rateScaleUp");        
        if (!maskShown)
        {
            _components._goMask.SetActive(true);
            maskShown = true;
            maskTimer = 0f;
        }
    }

    /// <summary>
    /// Without force it does nothing once a rating was given, so the rating animation is not cut
    /// short; RateAnim itself closes with force.
    /// </summary>
    public void RateHide(bool force = false)
    {
        if (rated && !force) return;

        if (IsRateShown())
        {
            _components._goStoreWindow.GetComponent<Animation>().Play("hideScaleDown");
            showRate = false;
            maskShown = false;
            maskTimer = 0f;

            StartCoroutine(RateHideDelay());
        }
    }

    /// <summary>
    /// Deactivates the store window only after its hide animation has finished.
    /// </summary>
    private IEnumerator RateHideDelay()
    {
        yield return new WaitWhile(() => _components._goStoreWindow.GetComponent<Animation>().IsPlaying("hideScaleDown"));
        _components._goStoreWindow.SetActive(false);
    }

    /// <summary>
    /// Takes the star count from the tapped item's name before the first '.'; if that part is not a
    /// number, TryParse leaves 0. The rating is stored in PlayerPrefs, so the popup is not pending
    /// again on later game-overs.
    /// </summary>
    public void Rate(tk2dUIItem _item)
    {
        if (rated) return;
        rated = true;

        int stars;
        Int32.TryParse(_item.name.Split('.')[0], out stars);  
        PlayerPrefs.SetInt("rated", 1);
        PlayerPrefs.SetInt("ratedStars", stars);

        StartCoroutine(RateAnim(stars));       
    }

    /// <summary>
    /// Plays the rated-star icons one by one, 0.05 s apart, for as many stars as were given, then
    /// waits 0.75 s. Four or five stars close the popup and open a store page; fewer show the
    /// thanks window for 2 s and then close.
    /// </summary>
    private IEnumerator RateAnim(int stars)
    {
        for (int i = 0; i < _scrStoreStars.Length; i++)
        {
            if (i < stars)
            {
                _components._goStoreStarsRated[i].GetComponent<Animation>().Play();
                yield return new WaitForSeconds(0.05f);
            }
        }

        yield return new WaitForSeconds(0.75f);

        if(stars >= 4)
        {
            RateHide(true);
            Application.OpenURL("market://details?id=YOUR_APP_ID");
        }
        else
        {
            _components._goStoreRateWindow.SetActive(false);
            _components._goStoreThanksWindow.SetActive(true);
            yield return new WaitForSeconds(2);
            RateHide(true);
        }
    }
}
