using System;
using UnityEngine;
using TMPro;

[Serializable]
public class AboutComponents
{
    public GameObject _goBtnBack;
    public GameObject _goUnvCenter;
    public GameObject _goFntTitle;
    public GameObject _goFntAbout;
}

/// <summary>
/// About screen, reached from the menu and from the pause; texts are filled once in Init from the
/// config text table.
/// </summary>
public class SceneAbout : Scene
{
    public AboutComponents _components;

    // Private Components
    private ButtonFuncion _scrBtnBack;
    private UniversalAVComponents _scrUnvCenter;
    private TextMeshPro _fntTitle;
    private TextMeshPro _fntAbout;

    #region Standard Functions

    public override void Init(AppController _controller)
    {
        base.Init(_controller);

        initVars();
        initComponents();
        initscripts();
        setTexts();
    }

    #endregion

    #region Init Functions
    private void initVars()
    {
        SetReverseAnimation(false);
    }

    private void initComponents()
    {
        _scrBtnBack = _components._goBtnBack.GetComponent<ButtonFuncion>();
        _scrUnvCenter = _components._goUnvCenter.GetComponent<UniversalAVComponents>();
        _fntTitle = _components._goFntTitle.GetComponent<TextMeshPro>();
        _fntAbout = _components._goFntAbout.GetComponent<TextMeshPro>();
    }

    private void initscripts()
    {
        _scrBtnBack.Init();
        _scrUnvCenter.Init();
        RegisterAnimationElement(_scrUnvCenter);
        RegisterAnimationElement(_scrBtnBack);
        AutoSetShowElementsDelay();
        AutoSetHideElementsDelay(IsReverse());
    }

    private void setTexts()
    {
        _fntTitle.text = _appController.GetConfigTexts().getString(6);
        // The table keeps line breaks as a literal backslash-n pair.
        _fntAbout.text = _appController.GetConfigTexts().getString(8).Replace("\\n", Environment.NewLine);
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
}
