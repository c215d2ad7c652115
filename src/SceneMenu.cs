/*
 * Runs the main menu: buttons, a logo and light with particles and sounds, a fairy animation, an
 * optional lucky wheel button, and a quit confirmation over a fading mask. Init caches components,
 * shows the lucky wheel button only for one stored preference value, registers the buttons and
 * logo for the animated show and hide, and sets the quit label. PlayMenuParticles starts the
 * effects and uses coroutines to schedule delayed sounds and the fairy entrance, with bFairyAnim
 * covering the wait. ShowQuit and HideQuit set the fade direction and zero timer. Update then
 * fades the mask and deactivates the quit window when a fade-out finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Serializable so these references appear as one group in the Unity inspector, where they are
/// assigned.
/// </summary>
[Serializable]
public class MenuComponents
{
    public GameObject _goUnvLogo;
    public GameObject _goBtnPlay;
    public GameObject _goBtnMusic;
    public GameObject _goBtnInstructions;
    public GameObject _goBtnAbout;
    public GameObject _goBtnQuit;
    public GameObject _goBtnLuckyWheel;
    public GameObject _goBtnLuckyWheelLabel;
    public GameObject _goBtnLuckyWheelPS;
    public GameObject _goBtnLuckyWheelGlow;
    public GameObject _goLight;
    public GameObject _goLogo;
    public GameObject _goFairy;
    public GameObject _goQuitWindow;
    public GameObject _goQuitMask;
    public GameObject _goBtnQuitYes;
    public GameObject _goBtnQuitNo;
    public GameObject _goQuitLabel;

}

public class SceneMenu : Scene
{
    public MenuComponents _components;

    // Private components
    private ButtonFuncion _scrBtnPlay;
    private ButtonFuncion _scrBtnMusic;
    private ButtonFuncion _scrBtnInstr;
    private ButtonFuncion _scrBtnAbout;
    private ButtonFuncion _scrBtnQuit;
    private ButtonFuncion _scrBtnQuitYes;
    private ButtonFuncion _scrBtnQuitNo;
    private ButtonFuncion _scrBtnLuckyWheel;
    private ParticleSystem _psLight;
    private ParticleSystem _psLogo;
    private Animation _animFairy;
    private AudioSource _asLogo;
    private AudioSource _asFairy;
    private AudioSource _asLight;
    private tk2dSprite _sprMask;
    private UniversalAVComponents _scrUnvLogo;
    /// <summary>
    /// True from the moment the fairy entrance is scheduled until ShowFairy starts its clip, so the
    /// waiting time counts as animation.
    /// </summary>
    private bool bFairyAnim = false;
    /// <summary>
    /// Fade direction for the quit mask, also returned by IsQuitShown: true from ShowQuit until
    /// HideQuit.
    /// </summary>
    private bool maskShown = false;
    /// <summary>
    /// Starts equal to duration so Update does no fading until ShowQuit or HideQuit sets it back to
    /// 0.
    /// </summary>
    private float timer = 0.5f;
    private float duration = 0.5f;


    // Of instance 
    private Color color;

    #region Standard Functions

    public override void Init(AppController _controller)
    {
        base.Init(_controller);
        initVars();
        initComponents();
        initscripts();

        // The quit label gets config string 4, once, after the other components are initialised.
        _components._goQuitLabel.GetComponent<TextMeshPro>().text = _appController.GetConfigTexts().getString(4);
    }

    #endregion

    #region Init Functions
    private void initVars()
    {
        SetReverseAnimation(false);
    }

    private void initComponents()
    {
        _scrBtnPlay = _components._goBtnPlay.GetComponent<ButtonFuncion>();
        _scrBtnMusic = _components._goBtnMusic.GetComponent<ButtonFuncion>();
        _scrBtnInstr = _components._goBtnInstructions.GetComponent<ButtonFuncion>();
        _scrBtnAbout = _components._goBtnAbout.GetComponent<ButtonFuncion>();
        _scrBtnQuit = _components._goBtnQuit.GetComponent<ButtonFuncion>();
        _scrBtnQuitYes = _components._goBtnQuitYes.GetComponent<ButtonFuncion>();
        _scrBtnQuitNo = _components._goBtnQuitNo.GetComponent<ButtonFuncion>();
        _scrBtnLuckyWheel = _components._goBtnLuckyWheel.GetComponent<ButtonFuncion>();
        _psLight = _components._goLight.GetComponent<ParticleSystem>();
        _psLogo = _components._goLogo.GetComponent<ParticleSystem>();
        _animFairy = _components._goFairy.GetComponent<Animation>();
        _asFairy = _components._goFairy.GetComponent<AudioSource>();
        _asLight = _components._goLight.GetComponent<AudioSource>();
        _asLogo = _components._goLogo.GetComponent<AudioSource>();
        _sprMask = _components._goQuitMask.GetComponent<tk2dSprite>();
        color = _sprMask.color;

        // The lucky wheel button, its label and its particle object are shown only when
        // firstLuckyWheel is stored as 2. Any other value, including the default 0, hides them.
        // The preference is read only here during Init, and the glow object is not toggled.
        if (PlayerPrefs.GetInt("firstLuckyWheel", 0) != 2)
        {
            _components._goBtnLuckyWheel.SetActive(false);
            _components._goBtnLuckyWheelLabel.SetActive(false);
            _components._goBtnLuckyWheelPS.SetActive(false);
        }
        else
        {
            _components._goBtnLuckyWheel.SetActive(true);
            _components._goBtnLuckyWheelLabel.SetActive(true);
            _components._goBtnLuckyWheelPS.SetActive(true);
        }

        _scrUnvLogo = _components._goUnvLogo.GetComponent<UniversalAVComponents>();
    }

    private void initscripts()
    {
        _scrBtnPlay.Init();
        _scrBtnMusic.Init();
        _scrBtnInstr.Init();
        _scrBtnAbout.Init();
        _scrBtnQuit.Init();
        _scrBtnQuitYes.Init();
        _scrBtnQuitNo.Init();
        _scrUnvLogo.Init();
        _scrBtnLuckyWheel.Init();
        _scrBtnMusic.ChangeButtonMusicSprite(_appController.GetMusicController().IsEnableMusic());

        // Every button except the quit yes/no pair is registered; those two belong to the quit
        // window.
        RegisterAnimationElement(_scrBtnPlay);
        RegisterAnimationElement(_scrBtnMusic);
        RegisterAnimationElement(_scrBtnInstr);
        RegisterAnimationElement(_scrBtnAbout);
        RegisterAnimationElement(_scrBtnQuit);
        RegisterAnimationElement(_scrUnvLogo);
        RegisterAnimationElement(_scrBtnLuckyWheel);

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
        reloadSoundButtonGraphics();

        base.ShowWithDealey(_fDelay);
    }

    public override void Show()
    {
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
        // hide all his elements
        HideAllElements();

        // call the base hide function
        base.Hide();
    }

    public GameObject GetPlayButton()
    {
        return _components._goBtnPlay;
    }

    #endregion
    #region Public Functions

    public void PlayMenuParticles()
    {
        _psLight.Play();
        _psLogo.Play();
        // Sounds play only when the "music" preference is 0, which is also the default when the
        // key is missing, and the logo is active. The light sound plays at once and the logo sound
        // 2.5 seconds later.
        if (PlayerPrefs.GetInt("music") == 0 && _components._goLogo.activeInHierarchy)
        {
            _asLight.Play();
            StartCoroutine(PlaySound(2.5f, _asLogo));
        }

        // bFairyAnim is set as soon as the fairy coroutine starts and stays true through its wait.
        if (_components._goFairy.activeInHierarchy)
        {
            StartCoroutine(ShowFairy());
            bFairyAnim = true;
        }
    }

    IEnumerator PlaySound(float delay, AudioSource audio)
    {
        yield return new WaitForSeconds(delay);
        audio.Play();
    }

    IEnumerator ShowFairy()
    {
        // Waits GetShowTime() plus one second before starting the fairy clip and its sound.
        yield return new WaitForSeconds(GetShowTime() + 1f);
        _animFairy.Play("showFairy");
        if (PlayerPrefs.GetInt("music") == 0)
            _asFairy.Play();
        bFairyAnim = false;
    }

    public void HideFairy()
    {
        // Skipped while the entrance is still pending or its clip is playing, so the hide clip
        // never cuts into the show clip.
        if (!_animFairy.IsPlaying("showFairy") && !bFairyAnim)
            _animFairy.Play("hideFairy");
    }

    /// <summary>
    /// If the GameObject is deactivated, Unity stops ShowFairy before it can clear the flag, so it
    /// is cleared here.
    /// </summary>
    void OnDisable()
    {
        bFairyAnim = false;
    }

    /// <summary>
    /// True during the scheduled wait as well as while any fairy clip plays.
    /// </summary>
    public bool IsAnimationPlaying()
    {
        if (bFairyAnim || _animFairy.isPlaying)
        {
            return true;
        }
        return false;
    }

    public void StopAudio()
    {
        _asFairy.Stop();
        _asLight.Stop();
        _asLogo.Stop();
    }

    #endregion
    #region Private Functions

    /// <summary>
    /// Fades only while both the quit window and the mask are active and a fade is in progress. On
    /// a fade-out, the clamp makes timer equal duration on the last frame: for example, 0.48 + 0.05
    /// becomes 0.5, alpha reaches 0, and both objects are deactivated, which also stops further
    /// updates.
    /// </summary>
    private void Update()
    {
        if (_components._goQuitWindow.activeInHierarchy && _components._goQuitMask.activeInHierarchy && timer < duration)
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
                if (timer == duration)
                {
                    _components._goQuitMask.SetActive(false);
                    _components._goQuitWindow.SetActive(false);
                }
            }
        }
    } 


    #endregion
    #region Corutines 



    /// <summary>
    /// The mask and window are activated before the slide-in clip plays, and the fade-in starts
    /// from timer 0.
    /// </summary>
    public void ShowQuit()
    {
        _components._goQuitMask.SetActive(true);
        _components._goQuitWindow.SetActive(true);
        _components._goQuitWindow.GetComponent<Animation>().Play("quitMoveUp");
        maskShown = true;
        timer = 0;

    }

    /// <summary>
    /// Only starts the slide-out and the fade-out. Update deactivates the window and mask once the
    /// 0.5-second fade ends, whether or not the clip has finished.
    /// </summary>
    public void HideQuit()
    {
        _components._goQuitWindow.GetComponent<Animation>().Play("quitMoveDown");
        maskShown = false;
        timer = 0;
    }

    public bool IsQuitShown()
    {
        return maskShown;
    }


    #endregion

    /// <summary>
    /// Refreshes the music button sprite each time the menu is enabled, so it reflects a setting
    /// changed while the menu was inactive.
    /// </summary>
    void OnEnable()
    {
        reloadSoundButtonGraphics();
    }
}
