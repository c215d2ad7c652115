/*
 * Runs the in-game pause overlay: buttons, a title label, a dimming mask and a yes/no confirmation
 * window. Init caches components from the inspector-assigned SceneGamePauseComponents, then
 * initialises them and sets the title text. Show, ShowWithDealey, Hide and SetMaskShown set
 * maskShown and zero timer, and Update then fades the mask alpha toward 0.6 or back to 0 over half
 * a second. The restart flag, set from outside, decides which message ShowConfirmationWindow puts
 * on the confirmation window. HideConfirmationWindow slides that window away, and a coroutine
 * deactivates it once the slide ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Serializable so Unity shows these references as one nested group in the inspector, where they
/// are assigned; the init and confirmation methods fetch components from them.
/// </summary>
[Serializable]
public class SceneGamePauseComponents
{
    public GameObject _goUnvLogo;
    public GameObject _goBtnRestart;
    public GameObject _goBtnMusic;
    public GameObject _goBtnInstructions;
    public GameObject _goBtnAbout;
    public GameObject _goBtnBack;
    public GameObject _goLabel;
    public GameObject _goContent;
    public GameObject _goMask;
    public GameObject _goConfirmWindow;
    public GameObject _goBtnConfirmYes;
    public GameObject _goBtnConfirmNo;
    public GameObject _goConfirmLabel;
}

public class SceneGamePause : Scene
{
    public SceneGamePauseComponents _components;

    // Private components
    private ButtonFuncion _scrBtnRestart;
    private ButtonFuncion _scrBtnMusic;
    private ButtonFuncion _scrBtnInstr;
    private ButtonFuncion _scrBtnAbout;
    private ButtonFuncion _scrBtnBack;
    private ButtonFuncion _scrBtnConfirmYes;
    private ButtonFuncion _scrBtnConfirmNo;
    private TextMeshPro _txtLabel;
    private tk2dSprite _sprMask;
    /// <summary>
    /// Chooses the confirmation text: true uses config string 1, false uses string 51.
    /// </summary>
    private bool restart = false;
    private UniversalAVComponents _scrUnvLogo;
    /// <summary>
    /// Direction of the mask fade run by Update: true fades in to 0.6 alpha, false fades out to 0.
    /// </summary>
    private bool maskShown = false;
    /// <summary>
    /// Seconds elapsed in the current fade, clamped to duration; a fade runs only while this is
    /// below duration, so setting it to 0 starts a new one.
    /// </summary>
    private float timer = 0;
    private float duration = 0.5f;

    // Of instance 
    private Color color;

    
    #region Standard Functions

    /// <summary>
    /// Order matters: initComponents caches the components that initscripts then initialises and
    /// fills with text.
    /// </summary>
    public override void Init(AppController _controller)
    {
        base.Init(_controller);
        initVars();
        initComponents();
        initscripts();

    }

    #endregion

    #region Init Functions
    private void initVars()
    {
        SetReverseAnimation(false);
    }

    private void initComponents()
    {
        _scrBtnRestart = _components._goBtnRestart.GetComponent<ButtonFuncion>();
        _scrBtnMusic = _components._goBtnMusic.GetComponent<ButtonFuncion>();
        _scrBtnInstr = _components._goBtnInstructions.GetComponent<ButtonFuncion>();
        _scrBtnAbout = _components._goBtnAbout.GetComponent<ButtonFuncion>();
        _scrBtnBack = _components._goBtnBack.GetComponent<ButtonFuncion>();
        _scrBtnConfirmYes = _components._goBtnConfirmYes.GetComponent<ButtonFuncion>();
        _scrBtnConfirmNo = _components._goBtnConfirmNo.GetComponent<ButtonFuncion>();
		_txtLabel = _components._goLabel.GetComponent<TextMeshPro>();
        _sprMask = _components._goMask.GetComponent<tk2dSprite>();
        // Caches the mask's starting colour so later fades change only its alpha.
        color = _sprMask.color;
        _scrUnvLogo = _components._goContent.GetComponent<UniversalAVComponents>();
    }

    private void initscripts()
    {
		_txtLabel.text = _appController.GetConfigTexts().getString(50);
        _scrBtnRestart.Init();
        _scrBtnMusic.Init();
        _scrBtnInstr.Init();
        _scrBtnAbout.Init();
        _scrBtnBack.Init();
        _scrBtnConfirmYes.Init();
        _scrBtnConfirmNo.Init();
        _scrUnvLogo.Init();
        // Matches the music button sprite to the current music setting; reloadSoundButtonGraphics
        // repeats this each time the pause scene is shown.
        _scrBtnMusic.ChangeButtonMusicSprite(_appController.GetMusicController().IsEnableMusic());

        // Only the logo group is registered for the animated show and hide; the buttons are
        // initialised but not registered here.
        RegisterAnimationElement(_scrUnvLogo);

        AutoSetShowElementsDelay();
        AutoSetHideElementsDelay(IsReverse());
    }

    private void reloadSoundButtonGraphics()
    {
        _scrBtnMusic.ChangeButtonMusicSprite(_appController.GetMusicController().IsEnableMusic());
    }

    #endregion

    #region Animation Functions

    public override void ShowWithDealey(float _fDelay)
    {
        maskShown = true;
        timer = 0;

        reloadSoundButtonGraphics();
        
        base.ShowWithDealey(_fDelay);
    }

    public override void Show()
    {
        maskShown = true;
        timer = 0;

        reloadSoundButtonGraphics();
        
        // Enable renderes, colliders and stuff
        Activate();

        // show the scene
        base.Show();

        // show all elements
        ShowAllElements();
    }

    public override void Hide()
    {
        maskShown = false;
        timer = 0;
        // hide all his elements
        HideAllElements();

        // call the base hide function
        base.Hide();
    }
    #endregion

    #region Public Functions
    public void SetRestart(bool restart)
    {
        this.restart = restart;
    }
    
    public bool IsRestart()
    {
        return restart;
    }



    #endregion
    #region Private Functions

    /// <summary>
    /// Advances the fade each frame. Example: 0.25 s into a fade-in, lerpValue is 0.5 and alpha is
    /// 0.3. A frame that would pass 0.5 s is clamped, so alpha lands exactly on 0.6 (or 0) and
    /// later frames do nothing.
    /// </summary>
    private void Update()
    {
        if (timer < duration)
        {
            timer += Time.deltaTime;
            if (timer > duration)
                timer = duration;
            float lerpValue = timer / duration;
            if (maskShown)
            {
                color.a = Mathf.Lerp(0f, 0.6f, lerpValue);
                _sprMask.color = color;
            }
            else
            {
                color.a = Mathf.Lerp(0.6f, 0f, lerpValue);
                _sprMask.color = color;
            }
        }
    } 


    #endregion
    #region Corutines 



    public void ShowConfirmationWindow()
    {
		if (restart)
		{	
			_components._goConfirmLabel.GetComponent<TextMeshPro>().text = _appController.GetConfigTexts().getString(1);
		}	
		else
		{
			_components._goConfirmLabel.GetComponent<TextMeshPro>().text = _appController.GetConfigTexts().getString(51);	
		}

        // The window is activated before its slide-in clip plays, because an inactive GameObject
        // does not play animations.
        _components._goConfirmWindow.SetActive(true);
        _components._goConfirmWindow.GetComponent<Animation>().Play("quitMoveUp");
    }

    public void HideConfirmationWindow()
    {
        _components._goConfirmWindow.GetComponent<Animation>().Play("quitMoveDown");
        // Deactivation waits for the slide-out clip instead of happening at once, so the window
        // stays visible while it moves down.
        StartCoroutine(HideConfirmMask());

    }

    IEnumerator HideConfirmMask()
    {
        yield return new WaitWhile(() => _components._goConfirmWindow.GetComponent<Animation>().IsPlaying("quitMoveDown"));
        // A window opened again meanwhile plays quitMoveUp and stays open.
        if (!_components._goConfirmWindow.GetComponent<Animation>().IsPlaying("quitMoveUp"))
            _components._goConfirmWindow.SetActive(false);
    }

    /// <summary>
    /// Reports the mask fade direction, not whether the confirmation window is open.
    /// </summary>
    public bool IsQuitShown()
    {
        return maskShown;
    }

    public void SetMaskShown(bool isShown)
    {
        maskShown = isShown;
        timer = 0;
    }


    #endregion


    /// <summary>
    /// Each enable starts a fresh fade-in from fully transparent. It also puts the confirmation
    /// window back, hidden, at its local start position (0, -20, -5).
    /// </summary>
    void OnEnable()
    {
        maskShown = true;
        timer = 0;
        color.a = 0;
        _sprMask.color = color;
        _components._goConfirmWindow.SetActive(false);
        _components._goConfirmWindow.transform.localPosition = new Vector3(0,-20,-5);
    }
}
