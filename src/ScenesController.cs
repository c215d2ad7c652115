/*
 * Owns the application's scene objects and moves between them. The public SetScene methods go
 * through SetActualScene, which hides the old scene, shows the new one after a delay and pauses
 * input for the transition. The controller also tracks the current scene enum, whether a game runs
 * behind the pause (_bSceneGame), and a horizontal camera slide that cameraTransition starts and
 * Update animates. Back navigation uses each scene's parent and getScene's table, and Lean Touch
 * events drive level-set swipes, closing the lucky wheel and fast-forwarding the menu intro. Init
 * must run first, because the scene references are resolved there.
 */
using System.Collections;
using UnityEngine;
using Lean.Touch;


public class ScenesController : MonoBehaviour {

	public ApplicationScenes _scenes;
    [Header("Actual showed scene")]
	public eScenes _eActualScene;

	private AppController _appController;
	private Scene _scrSceneActual;
	private SceneMenu _scrSceneMenu;
	private SceneSelectLevel _scrSceneSelectLevel;
	public SceneGame _scrSceneGame;
	private SceneGamePause _scrSceneGamePause;
	private SceneGameOver _scrSceneGameOver;
	private SceneInstruction _scrSceneInstruction;
	private SceneAbout _scrSceneAbout;
	private SceneLevel _scrSceneLevel;
	private SceneLuckyWheel _scrSceneLuckyWheel;
	/// <summary>
	/// True while a game runs behind the pause. Scene.GetParentScene and MusicController read it to
	/// choose the in-game back path and the game music.
	/// </summary>
	public bool _bSceneGame;
	private float lerpToPosition;

	private float lerpTimer;
	private bool lerping;
	/// <summary>
	/// Set once the menu has shown with its full intro. After that, menu visits only activate it,
	/// and the first visit alone starts the menu particles.
	/// </summary>
	private bool menuShown = false;

	//Call from AppController, Init all scenes
	public void Init(AppController _AppController){
		_appController = _AppController;	
		initVars ();
		initComponents ();
		initScenes ();
		// Every scene starts inactive and nothing shows until a SetScene method is called.
		// Components must be resolved before the scenes are initialized.
		deactivateScene ();
	}
		
	//Default init values
	private void initVars(){
		_scrSceneActual = null;	
		setScene(eScenes._eSceneEmpty);
	}

	private void initComponents(){
		_scrSceneMenu = _scenes._goSceneMenu.GetComponent<SceneMenu> ();
		_scrSceneSelectLevel = _scenes._goSceneSelectLevel.GetComponent<SceneSelectLevel> ();
		_scrSceneGame = _scenes._goSceneGame.GetComponent<SceneGame> ();
		_scrSceneGamePause = _scenes._goSceneGamePause.GetComponent<SceneGamePause> ();
		_scrSceneGameOver = _scenes._goSceneGameOver.GetComponent<SceneGameOver> ();
		_scrSceneInstruction = _scenes._goSceneInstruction.GetComponent<SceneInstruction> ();
		_scrSceneAbout = _scenes._goSceneAbout.GetComponent<SceneAbout> ();
		_scrSceneLevel = _scenes._goSceneLevel.GetComponent<SceneLevel> ();
		_scrSceneLuckyWheel = _scenes._goSceneLuckyWheel.GetComponent<SceneLuckyWheel> ();
	}

	private void initScenes(){
		_scrSceneMenu.Init (_appController);
		_scrSceneSelectLevel.Init (_appController);
		_scrSceneGame.Init (_appController);
		_scrSceneGamePause.Init (_appController);
		_scrSceneGameOver.Init (_appController);
		_scrSceneInstruction.Init (_appController);
		_scrSceneAbout.Init (_appController);
		_scrSceneLevel.Init (_appController);
		_scrSceneLuckyWheel.Init (_appController);
	}
		
	private void deactivateScene(){
		_scrSceneMenu.Deactivate();
		_scrSceneSelectLevel.Deactivate();
		_scrSceneGame.Deactivate();
		_scrSceneGamePause.Deactivate();
		_scrSceneGameOver.Deactivate();
		_scrSceneInstruction.Deactivate();
		_scrSceneAbout.Deactivate();
		_scrSceneLevel.Deactivate();
		_scrSceneLuckyWheel.Deactivate();
	}

	#region Lean touch

	protected virtual void OnEnable()
	{
		// Hook into the events we need
		LeanTouch.OnFingerSwipe += OnFingerSwipe;
		LeanTouch.OnFingerTap += OnFingerTap;
	}

	protected virtual void OnDisable()
	{
		// Unhook the events    
		LeanTouch.OnFingerSwipe -= OnFingerSwipe;
		LeanTouch.OnFingerTap -= OnFingerTap;
	}

	public void OnFingerSwipe(LeanFinger finger)
	{
		if (GetActualScene() == eScenes._eSceneSelectLevel)
		{
			// Only a single-finger swipe counts, and only when its horizontal part outweighs the
			// vertical. A delta of (-120, 40) goes to the next level set, (120, 40) goes to the
			// previous one, and (30, 90) does nothing.
			if (LeanTouch.GetFingers(false, 0, null).Count == 1)
			{
				Vector2 v = finger.SwipeScreenDelta;

				if(v.x<-Mathf.Abs(v.y)){
					_appController.GetSceneController().GetSelectLevelScene().PlayAudio();
					_appController.GetSceneController().GetSelectLevelScene().NextLevelSet();
				}

				if(v.x>Mathf.Abs(v.y)){
					_appController.GetSceneController().GetSelectLevelScene().PlayAudio();
					_appController.GetSceneController().GetSelectLevelScene().PreviousLevelSet();
				}
			}
		}
	}

	public void OnFingerTap(LeanFinger finger)
	{
		// tap for lucky wheel
		if (GetActualScene() == eScenes._eSceneLuckyWheel)
		{
			// The tap closes the wheel only after the wheel scene has raised its close flag. The
			// flag is then cleared, the menu is shown, and the win window is hidden by scaling it
			// to zero.
			if (LeanTouch.GetFingers(false, 0, null).Count == 1 
				&& _appController.GetSceneController().GetLuckyWheelScene().GetCloseWheel())
			{
				_appController.GetSceneController().GetLuckyWheelScene().SetCloseWheel(false);
				SetActualScene(eScenes._eSceneMenu, _scrSceneMenu, _scrSceneActual);
				_appController.GetSceneController().GetLuckyWheelScene()._components._goWinWindow.transform.localScale = Vector3.zero;
			}
		}
        //fast animation in SceneMenu 
        if (GetActualScene() == eScenes._eSceneMenu)
        {
            if (LeanTouch.GetFingers(false, 0, null).Count == 1 && _appController.GetSceneController().GetMenuScene().IsAnimationPlaying())
            {
                _appController.GetSceneController().GetMenuScene().StopAudio();
                // Runs the menu's intro animation a hundred times faster until it ends, and
                // ResetTimeScale restores normal speed. Time.timeScale is global, so everything
                // time-based speeds up in the meantime.
                Time.timeScale = 100f;
                StartCoroutine(ResetTimeScale());          
            }
        }
    }

    IEnumerator ResetTimeScale()
    {
        // WaitWhile checks the condition each frame whatever the time scale is, so normal speed
        // returns on the first frame the menu animation stops.
        yield return new WaitWhile(() => _appController.GetSceneController().GetMenuScene().IsAnimationPlaying() == true);
        _appController.GetSceneController().GetMenuScene().StopAudio();
        Time.timeScale = 1f;       
    }

    #endregion

    public void SetSceneHome()
	{
		// A null old scene takes SetActualScene's first-entry path: nothing hides, the menu shows
		// at once and the particles start.
		SetActualScene(eScenes._eSceneMenu, _scrSceneMenu, null);
	}

    public void SetSceneLuckyWheelStart()
    {
        SetActualScene(eScenes._eSceneLuckyWheel, _scrSceneLuckyWheel, null);
    }


    public void SetSceneHomeFromGame()
	{
		FreeGame();
		// The game object is switched off at once rather than hidden, and _bSceneGame is cleared
		// so later back presses take the menu path.
		_scrSceneGame.gameObject.SetActive (false);
		SetActualScene(eScenes._eSceneSelectLevel, _scrSceneSelectLevel, _scrSceneActual);
		SetSceneGame (false);
	}

	public void SetSceneAbout()
	{
		SetActualScene(eScenes._eSceneAbout, _scrSceneAbout, _scrSceneActual);
	}

	public void SetSceneInstruction()
	{	
		SetActualScene(eScenes._eSceneInstruction, _scrSceneInstruction, _scrSceneActual);
	}

	public void SetSceneLuckyWheel()
	{
        // Starts the crossfade to menu music before the scene change.
        _appController.GetMusicController().PlayMenu();
        SetActualScene(eScenes._eSceneLuckyWheel, _scrSceneLuckyWheel, _scrSceneActual);
	}

	public void SetSceneSelectLevels()
	{
		SetActualScene(eScenes._eSceneSelectLevel, _scrSceneSelectLevel, _scrSceneActual);
	}

	public void SetSceneLevel(int _iSelectedLevel)
	{
		// The level view is set before the transition so the scene shows with the chosen level.
		_scrSceneLevel.SetViewLevel (_iSelectedLevel);
		SetActualScene(eScenes._eSceneLevel, _scrSceneLevel, _scrSceneActual);
	}

	public void SetSceneGame (string _sLevelPath)
	{
		SetActualScene(eScenes._eSceneGame, _scrSceneGame, _scrSceneActual);
		_scrSceneGame.StartGame(_sLevelPath);
	}

	IEnumerator startGameDelay(string _sLevelPath)
	{
		yield return new WaitForSeconds (1);
		_scrSceneGame.StartGame(_sLevelPath);
	}

	public void SetSceneGameRestart(bool pauseRestart)
	{
		SetActualScene(eScenes._eSceneGame, _scrSceneGame, _scrSceneActual);
		_scrSceneGame.RestartGame(pauseRestart);
	}

	public void SetSceneGamePause(){
		if (_eActualScene == eScenes._eSceneGame) {
			// Only a pause opened from the running game marks the game as behind it. A pause
			// reached any other way keeps the normal back path.
			SetSceneGame (true);
		} else {
			SetSceneGame (false);
		}
		SetActualScene(eScenes._eSceneGamePause, _scrSceneGamePause, _scrSceneActual);
	}

	public void SetSceneGameOver(eGameMode _eMode, bool _bWin, int _iEarnedScore, int _iEarnedStars, int movesCounter, int scoreBeforeHappy){
		_appController.GetMusicController().PlayResult();
		// The level is over, so back from the game over must not follow the pause path any more.
		SetSceneGame (false);
		_scrSceneGameOver.SetGameOverProperties (_eMode, _bWin, _iEarnedScore, _iEarnedStars, movesCounter, scoreBeforeHappy);
		// The game scene is passed as the old scene whatever is current, so its hide time sets the
		// delay before the game over appears.
		SetActualScene(eScenes._eSceneGameOver, _scrSceneGameOver, _scrSceneGame);
	}

	public void HideSceneLevelGoals () {
		_scrSceneGame.HideGoal ();
	}
	public bool IsLevelWin(){
		return _scrSceneGameOver.IsWinLevel ();
	}

	private void SetPositions(float x) {
		// The menu and level selection are left out, so they keep their own x.
		_scrSceneGame.SetPositions (x);
		_scrSceneGamePause.SetPositions (x);
		_scrSceneGameOver.SetPositions (x);
		_scrSceneInstruction.SetPositions (x);
		_scrSceneAbout.SetPositions (x);
		_scrSceneLevel.SetPositions (x);
		_scrSceneLuckyWheel.SetPositions (x);
	}

	void Update(){
		if (lerping) {
			// The slide ends once the timer reaches 1.5. Each frame adds deltaTime, or only the
			// remaining distance when that is smaller, so the timer slows as the camera closes in.
			if (lerpTimer < 1.5f) {
				if (Time.deltaTime > Mathf.Abs (Camera.main.transform.localPosition.x - lerpToPosition)) {
					lerpTimer += Mathf.Abs (Camera.main.transform.localPosition.x - lerpToPosition);
				} else {
					lerpTimer += Time.deltaTime;
				}
				float t = lerpTimer/1.5f;
				// This is smootherstep, 6t^5 - 15t^4 + 10t^3; at a timer of 0.75, t = 0.5 and
				// stays 0.5. Lerp starts from the current position each frame, so the camera runs
				// ahead of the plain curve. Vector3.Lerp clamps t, so the camera snaps to the
				// target on the frame the timer passes 1.5.
				t = t * t * t * (t * (6f * t - 15f) + 10f);
				Camera.main.transform.localPosition = Vector3.Lerp (Camera.main.transform.localPosition, new Vector3(lerpToPosition, 0f, Camera.main.transform.localPosition.z), t);
			} else {
				lerping = false;
			}
		}
	}

	/// <summary>
	/// Waits for the old scene to leave, then picks the camera x from the new scene's GameObject
	/// name. The target is 0 for menu, game, pause, game over, level and lucky wheel, 14 for
	/// instruction and about, and -14 for level selection, and a slide starts only when the target
	/// changes. Renaming a scene object drops it out of every branch.
	/// </summary>
	private IEnumerator cameraTransition(Scene oldScene, Scene newScene) {
		//wait until scene hide
		if (oldScene == _scrSceneMenu) {
			// Leaving the menu, which is not hidden with a clip, waits a fixed 0.2 s. Leaving the
			// wheel for the menu adds 0.2 s to the wheel's hide time.
			yield return new WaitForSeconds (.2f);
		} else if (oldScene == _scrSceneLuckyWheel && newScene == _scrSceneMenu) {
			yield return new WaitForSeconds (oldScene.GetHideTime () + .2f);
		} else {
			yield return new WaitForSeconds (oldScene.GetHideTime ());
		}
		if (oldScene != null) {
			if (newScene.name.Equals ("1.SceneMenu")|| 
				newScene.name.Equals("2.SceneGame") || 
				newScene.name.Equals("3.SceneGamePause") || 
				newScene.name.Equals("4.SceneGameOver") || 
				newScene.name.Equals("8.SceneLevel") ||
                newScene.name.Equals("9.SceneLuckyWheel")) {

                //lucky wheel on
                if (menuShown) {
                
                    if ( _appController.GetSceneController().GetMenuScene()._components._goBtnLuckyWheel.transform.localScale.x == 0)
                    {
                        _appController.GetSceneController().GetMenuScene()._components._goBtnLuckyWheel.transform.localScale = UnityEngine.Vector3.one;
                    }
                }

					if (!menuShown) {
						// On the first arrival only, this starts the menu particles and marks the
						// menu as shown.
						_appController.GetSceneController().GetMenuScene().PlayMenuParticles();
						menuShown = true;
					}
					_appController.GetSceneController().GetLuckyWheelScene().PlayParticles();
				if (lerpToPosition != 0) {
					lerpToPosition = 0;
					lerping = true;
					lerpTimer = 0;
				}
			} else if (newScene.name.Equals ("7.SceneInstruction")|| 
				newScene.name.Equals("6.SceneAbout")) {
				if (lerpToPosition != 14f) {
					lerpToPosition = 14f;
					lerping = true;
					lerpTimer = 0;
				}
			} else if (newScene.name.Equals ("5.SceneSelectLevel")) {
				_appController.GetSceneController ().GetSelectLevelScene ().SetDefault ();
				if(lerpToPosition != -14f) {
					lerpToPosition = -14f;
					lerping = true;
					lerpTimer = 0;
				}
			}
		}
	}

	//Set actual scene to Show or Hide as set scene
	public void SetActualScene(eScenes _eScene, Scene _scrNewScene, Scene _scrOldScene)
	{

		// Input is re-enabled at the start of every transition. The pause-to-game branch disables
		// it again, and the PauseInput coroutines block it for the transition time.
		_appController.GetButtonController().SetEnableInput(true);
		float _fDelayTime = 0;

		//From SceneGame to SceneGamePause
		if (_scrOldScene != null && _eScene == eScenes._eSceneGamePause && _scrOldScene.name.Equals ("2.SceneGame")) {
			// Game to pause: the game is paused but stays active beneath the pause, which shows on
			// top without hiding anything.
			_scrSceneGame.GamePause ();
			_eActualScene = _eScene;
			_scrSceneActual = _scrNewScene;
			if (_scrOldScene != null) {
				_scrSceneActual.Show ();
				StartCoroutine (_appController.PauseInput (_fDelayTime + _scrSceneActual.GetShowTime ()));
			}

			//From SceneGamePause to SceneGame
		} else if (_scrOldScene != null && _eScene == eScenes._eSceneGame && _scrOldScene.name.Equals ("3.SceneGamePause")) {
			_eActualScene = _eScene;
			if (_scrOldScene != null) {
				_fDelayTime = _scrOldScene.GetHideTime ();		
				_appController.GetSceneController ()._scrSceneGamePause.SetMaskShown (false);
				// Pause to game: the pause hides after 0.3 s, then HideWithDelay shows the game
				// and pauses input for its show time. The buttons stay disabled here.
				StartCoroutine (_scrOldScene.HideWithDelay (0.3f, _scrSceneGame));
			}
			_scrSceneActual = _scrNewScene;
			_appController.GetButtonController ().SetEnableInput (false);

			//Other states
		} else {
			_eActualScene = _eScene;
			if (_scrOldScene != null) {
				// The menu is not hidden with its clip: it is deactivated after 1 s and the new
				// scene waits 0.5 s. Any other old scene hides and is deactivated after its hide
				// time, and that hide time becomes the delay.
				if (_scrOldScene == _scrSceneMenu) {
					_fDelayTime = 0.5f;
					StartCoroutine (DeactivateWithDelay (_scrOldScene, 1.0f));
				} else {
					_fDelayTime = _scrOldScene.GetHideTime ();
					_scrOldScene.HideAndDeactivate();
					if (_scrOldScene == _scrSceneMenu) {
						_appController.GetSceneController ().GetMenuScene ().HideFairy ();
					}
				}
			}
			_scrSceneActual = _scrNewScene;


			if (_scrOldScene != null) {
				StartCoroutine (cameraTransition (_scrOldScene, _scrNewScene));
				if (_scrSceneActual == _scrSceneLuckyWheel) {
					StartCoroutine (_appController.GetSceneController ().GetLuckyWheelScene ().PlayEnterAudio(_fDelayTime + 0.5f));

				}
				// The menu gets its full show only the first time. Later it just activates, and
				// input pauses only for the old scene's delay.
				if (_scrSceneActual == _scrSceneMenu && !menuShown) {
					_scrSceneActual.ShowWithDealey (_fDelayTime + .5f);
					StartCoroutine (_appController.PauseInput (_fDelayTime));
				} else if (_scrSceneActual == _scrSceneMenu) {
					_scrSceneActual.Activate ();
					StartCoroutine (_appController.PauseInput (_fDelayTime));
				} 
				if (_scrSceneActual != _scrSceneMenu) {
					if (_scrSceneActual == _scrSceneGameOver) {
						// Game over starts as soon as the old scene has hidden, and every other
						// scene 0.5 s later; for example, a 0.6 s hide starts the new show at 1.1
						// s.
						_scrSceneActual.ShowWithDealey (_fDelayTime);
					} else {
						_scrSceneActual.ShowWithDealey (_fDelayTime + 0.5f);
					}
					if (_scrSceneActual == _scrSceneLuckyWheel && _scrOldScene == _scrSceneMenu) {
                        // Opening the wheel from the menu blocks input for one extra second on top
                        // of the delay and the show time.
                        StartCoroutine (_appController.PauseInput (_fDelayTime + _scrSceneActual.GetShowTime() + 1f));
                    } else {
                        StartCoroutine (_appController.PauseInput (_fDelayTime + _scrSceneActual.GetShowTime ()));
					}
				} 
			} else {
				// First entry with no old scene: nothing hides, and input is paused for the new
				// scene's show time.
				if (_scrSceneActual == _scrSceneMenu) {
					_scrSceneActual.ShowWithDealey (_fDelayTime);
					menuShown = true;

				} else if (_scrSceneActual == _scrSceneLuckyWheel) {
					StartCoroutine (_appController.GetSceneController ().GetLuckyWheelScene ().PlayEnterAudio (0f));
					_scrSceneActual.ShowWithDealey (_fDelayTime + 0.5f);

				}else {
					_scrSceneActual.Show ();
				}
				StartCoroutine (_appController.PauseInput (_scrSceneActual.GetShowTime ()));
				_appController.GetSceneController ().GetMenuScene ().PlayMenuParticles ();
				_appController.GetSceneController ().GetLuckyWheelScene ().PlayParticles ();
			}
		}



	}

	private void setPrewiousScene(){


		// Leaving the game over frees the game's memory before navigating back.
		if (_eActualScene == eScenes._eSceneGameOver) {
			FreeGame ();
		}
		if (_bSceneGame) {
			// The target enum comes from the scene's Inspector back path and the Scene object from
			// getScene's table, so the two must name the same scene.
			SetActualScene (_scrSceneActual.GetParentScene (), getScene (_scrSceneActual.GetScene ()), _scrSceneActual);
		} else {
			if (_eActualScene == eScenes._eSceneGame) {
				// Back from the running game marks the game as behind the next scene before
				// navigating to the parent.
				SetSceneGame (true);
			} else if (_eActualScene == eScenes._eSceneGamePause) {
				// Back from the pause reactivates the game object 1.2 s later, after the
				// transition has started.
				StartCoroutine (ReturnToGame ());
			} else if (_eActualScene == eScenes._eSceneGameOver) {
				_appController.GetMusicController ().PlayMenu ();
			}
			//lucky wheel back app ne da prezivljava, preskoci showwithdelay a na kraju je showtime=0 pa 
			//direktno ode na lukcy wheel
			if (!_scrSceneActual.name.Equals ("9.SceneLuckyWheel")) {
				SetActualScene (_scrSceneActual.GetParentScene (), getScene (_scrSceneActual.GetScene ()), _scrSceneActual);
			}
		}
	}

	private IEnumerator ReturnToGame(){
		yield return new WaitForSeconds (1.2f);
		_scrSceneGame.gameObject.SetActive (true);
	}

	//Get scene by enum
	private Scene getScene(eScenes _scene){
		// The result depends on the current scene. Instruction and about return to the pause while
		// a game runs behind and to the menu otherwise, and any scene not listed falls back to the
		// menu.
		if (_eActualScene == eScenes._eSceneMenu) {
			return _scrSceneMenu;
		} else if (_eActualScene == eScenes._eSceneInstruction) {
			if (_bSceneGame) {
				return _scrSceneGamePause;
			} else {
				return _scrSceneMenu;
			}
		} else if (_eActualScene == eScenes._eSceneAbout) {
			if (_bSceneGame) {
				return _scrSceneGamePause;
			} else {
				return _scrSceneMenu;
			}
		} else if (_eActualScene == eScenes._eSceneSelectLevel) {
			return _scrSceneMenu;
		} else if (_eActualScene == eScenes._eSceneGame) {
			return _scrSceneGamePause;
		} else if (_eActualScene == eScenes._eSceneGamePause) {
			return _scrSceneGame;
		} else if (_eActualScene == eScenes._eSceneGameOver) {
			return _scrSceneSelectLevel;
		} else if (_eActualScene == eScenes._eSceneLevel) {
			return _scrSceneSelectLevel;
		}
		return _scrSceneMenu;
	}


	//Call when Back button on android or Button Prewious pressed
	public void CallPrewiousScene()
	{
		if (_eActualScene == eScenes._eSceneMenu) {

			// On the menu, back toggles the quit prompt instead of navigating.
			if (!_appController.GetSceneController ().GetMenuScene ().IsQuitShown ()) {
				_appController.GetSceneController ().GetMenuScene ().ShowQuit ();
			} else {
				_appController.GetSceneController ().GetMenuScene ().HideQuit ();
			}
		} else {
			setPrewiousScene ();
		}
	}

	IEnumerator DeactivateWithDelay(Scene scene, float delay)
	{
		yield return new WaitForSeconds(delay);
		scene.Deactivate();
	}

	//Get state if game scene is actual scene
	public bool IsGameScene()
	{
		// True only for the game itself, not while the pause is up.
		return _eActualScene == eScenes._eSceneGame;
	}


	//Set Actual scene property
	private void setScene(eScenes _eNewScene)
	{
		_eActualScene = _eNewScene;
	}

	public eScenes GetActualScene()
	{
		return this._eActualScene;
	}

	public SceneMenu GetMenuScene()
	{
		return this._scrSceneMenu;
	}

	public SceneSelectLevel GetSelectLevelScene()
	{
		return this._scrSceneSelectLevel;
	}

	public SceneLuckyWheel GetLuckyWheelScene()
	{
		return this._scrSceneLuckyWheel;
	}

	//Get SceneGameOver
	public SceneGameOver GetGameOverScene()
	{
		return this._scrSceneGameOver;
	}

	//Get SceneGamePause
	public SceneGamePause GetGamePauseScene()
	{
		return this._scrSceneGamePause;
	}

	//Free memory from actual scene
	public void FreeSceneMemory()
	{
		_scrSceneActual.FreeMemory();
	}

	//Free memory from SceneGame
	public void FreeGame()
	{
		_scrSceneGame.FreeMemory();
	}
		
	//Set enable SceneGame as game scene
	private void SetSceneGame(bool _enable)
	{
		_bSceneGame = _enable;
	}

}

/// <summary>
/// Assigned in the Inspector. Each object must carry its scene component; otherwise initComponents
/// stores null and initScenes throws on it.
/// </summary>
[System.Serializable]
public class ApplicationScenes{
	[Header ("Application Scenes")]
	public GameObject _goSceneMenu;
	public GameObject _goSceneSelectLevel;
	public GameObject _goSceneGame;
	public GameObject _goSceneGamePause;
	public GameObject _goSceneGameOver;
	public GameObject _goSceneInstruction;
	public GameObject _goSceneAbout;
	public GameObject _goSceneLevel;
	public GameObject _goSceneLuckyWheel;
}
