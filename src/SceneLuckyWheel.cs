/*
 * Runs the lucky wheel popup: the player spins the wheel, and the won booster is then shown in a
 * win window over a mask. SpinWheel forwards to LuckyWheelController until a prize has been shown.
 * SetTexts reads the won type and count from that controller, fills the win window, sets endWheel
 * and starts a one-second coroutine that sets closeWheel, which others read through GetCloseWheel.
 * OnEnable resets both flags, shrinks the window to zero scale and sizes it from the
 * firstLuckyWheel player preference.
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
public class LuckyWheelComponents
{
    public GameObject _goMainLabel;
    public GameObject _goBtnSpin;
    public GameObject _goBtnSpinLabel;
    public GameObject _goWheel;
    public GameObject _goWindow;
    public GameObject _goParticles;
    public GameObject _goMask;
    public GameObject _goWinWindow;
    public GameObject _goTopLabel;
    public GameObject _goCount;
    public GameObject _goBooster;
    public GameObject _goDesc;
    public GameObject _goWindowSprite;
    public GameObject _goFirstSpinText;

}

public class SceneLuckyWheel : Scene
{
    public LuckyWheelComponents _components;

    //Logic components 
    private LuckyWheelController _scrLuckyWheelController;

    //Reminder to call end to wheel once the animations end
    private bool endWheel = false;
    /// <summary>
    /// Becomes true one second after the prize is shown, through CloseWheel; GetCloseWheel exposes
    /// it.
    /// </summary>
    private bool closeWheel = false;

    //Private Components
    private TextMeshPro _txtMainLabel;
    private TextMeshPro _txtBtnSpinLabel;
    private TextMeshPro _txtTopLabel;
    private TextMeshPro _txtCount;
    private TextMeshPro _txtDesc;
    private TextMeshPro _txtFirstSpin;

    private tk2dSprite _tk2dSprBooster;
    private tk2dSlicedSprite _tk2dSprWindow;
    private ParticleSystem _psParticles;
    private ButtonFuncion _scrBtnSpin;
    private UniversalAVComponents _scrUnvWindow;

    #region Standard Functions

    /// <summary>
    /// The labels are set after initComponents so their TextMeshPro fields are already cached; the
    /// count and description are filled later by SetTexts.
    /// </summary>
    public override void Init(AppController _controller)
    {
        base.Init(_controller);
        initVars();
        initComponents();
        initScripts();
        _txtMainLabel.text = _appController.GetConfigTexts().getString(30);
        _txtBtnSpinLabel.text = _appController.GetConfigTexts().getString(31);
        _txtTopLabel.text = _appController.GetConfigTexts().getString(46);
        _txtFirstSpin.text = _appController.GetConfigTexts().getString(48);

    }

    #endregion

    #region Init Functions

    private void initVars()
    {
        SetReverseAnimation(false);
    }

    private void initComponents()
    {
        _scrLuckyWheelController = _components._goWheel.GetComponent<LuckyWheelController>();
        _scrBtnSpin = _components._goBtnSpin.GetComponent<ButtonFuncion>();
        _txtMainLabel = _components._goMainLabel.GetComponent<TextMeshPro>();
        _txtBtnSpinLabel = _components._goBtnSpinLabel.GetComponent<TextMeshPro>();
        _txtTopLabel = _components._goTopLabel.GetComponent<TextMeshPro>();
        _txtCount = _components._goCount.GetComponent<TextMeshPro>();
        _txtDesc = _components._goDesc.GetComponent<TextMeshPro>();
        _txtFirstSpin = _components._goFirstSpinText.GetComponent<TextMeshPro>();

        _tk2dSprBooster = _components._goBooster.GetComponent<tk2dSprite>();
        _tk2dSprWindow = _components._goWindowSprite.GetComponent<tk2dSlicedSprite>();

        _psParticles = _components._goParticles.GetComponent<ParticleSystem>();
        _scrUnvWindow = _components._goWindow.GetComponent<UniversalAVComponents>();
    }

    private void initScripts()
    {
        _scrBtnSpin.Init();
        _scrUnvWindow.Init();
        // Only the window group is registered for the animated show and hide; the spin button is
        // initialised but not registered.
        RegisterAnimationElement(_scrUnvWindow);

        AutoSetShowElementsDelay();
        AutoSetHideElementsDelay(IsReverse());
    }

    #endregion

    #region Animation Functions

    public override void Show()
    {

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



    #endregion

    void OnEnable()
    {
        //The wheel popup is small from the beggining
        _components._goWindow.transform.localScale = new Vector3(0, 0, 1);
        _components._goMask.SetActive(false);
        endWheel = false;
        closeWheel = false;
        // OnEnable may run before Init has cached this sprite, so it is fetched here if still
        // missing.
        if (!_tk2dSprWindow)
            _tk2dSprWindow = _components._goWindowSprite.GetComponent<tk2dSlicedSprite>();

        // A stored value of 1 gives the taller 1550-unit window with the first-spin text shown.
        // Any other value, including the default 0 when the key is absent, gives 1250 and hides
        // the text. Only the height changes; the width is kept.
        if (PlayerPrefs.GetInt("firstLuckyWheel", 0) == 1)
        {
            _tk2dSprWindow.dimensions = new Vector2(_tk2dSprWindow.dimensions.x, 1550);
            _components._goFirstSpinText.SetActive(true);
        }
        else
        {
            _tk2dSprWindow.dimensions = new Vector2(_tk2dSprWindow.dimensions.x, 1250);
            _components._goFirstSpinText.SetActive(false);
        }
    }

    public void SpinWheel()
    {
        // Once a prize has been shown, further spin requests are ignored until OnEnable or
        // SetCloseWheel(false) resets the flag.
        if(!endWheel)
            _scrLuckyWheelController.SpinWheel(_components._goWheel);
    }

    public void SetTexts()
    {
        _txtCount.text = _scrLuckyWheelController.GetCountWon() + "x";

        // Types 0, 1 and 2 each choose a config name/description pair and a booster sprite. Any
        // other value leaves the previous description and sprite in place, while the count and win
        // window still update.
        if (_scrLuckyWheelController.GetTypeWon() == 0)
        {
            _txtDesc.text = "<#FF8000>"+_appController.GetConfigTexts().getString(35)+":</color> " + _appController.GetConfigTexts().getString(36);
            _tk2dSprBooster.SetSprite("IMG_axe");
        }
        else if (_scrLuckyWheelController.GetTypeWon() == 1)
        {
            _txtDesc.text = "<#FF8000>"+_appController.GetConfigTexts().getString(33)+":</color> " + _appController.GetConfigTexts().getString(34);
            _tk2dSprBooster.SetSprite("IMG_addmove");
        }
        else if (_scrLuckyWheelController.GetTypeWon() == 2)
        {
            _txtDesc.text = "<#FF8000>"+_appController.GetConfigTexts().getString(37)+":</color> " + _appController.GetConfigTexts().getString(38);
            _tk2dSprBooster.SetSprite("IMG_random");
        }
        _components._goMask.SetActive(true);
        _components._goWinWindow.GetComponent<Animation>().Play("showScaleUp");
        // Blocks further spins and starts the one-second delay before closeWheel turns true.
        endWheel = true;
        StartCoroutine(CloseWheel());
    }

    IEnumerator CloseWheel()
    {
        yield return new WaitForSeconds(1f);
        closeWheel = true;
    }

    public bool GetCloseWheel()
    {
        return closeWheel;
    }

    public void PlayParticles()
    {
        _psParticles.Play();
    }

    /// <summary>
    /// Public coroutine: the caller must start it with StartCoroutine. It waits delay seconds, then
    /// asks the controller to play the enter sound.
    /// </summary>
    public IEnumerator PlayEnterAudio(float delay)
    {
        yield return new WaitForSeconds(delay);
        _scrLuckyWheelController.PlayEnterSound();
    }

    /// <summary>
    /// Passing false re-enables spinning and clears the close signal; true marks the wheel as both
    /// finished and ready to close.
    /// </summary>
    public void SetCloseWheel(bool end)
    {
        closeWheel = end;
        endWheel = end;
    }
}
