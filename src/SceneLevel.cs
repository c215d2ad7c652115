/*
 * Shows a level preview window with a title, a back button and a play button. SetViewLevel records
 * the chosen level number and its resource path in TmpData, updates the title, and hands the
 * loaded level to a QuickViewController for display. Init caches and initialises the buttons, the
 * window group and the controller, then registers the buttons and window for the animated show and
 * hide.
 */
using System;
using UnityEngine;
using TMPro;

[Serializable]
public class SceneLevelComponents
{
    public GameObject _goBtnBack;
    public GameObject _goBtnPlay;
    public GameObject _goFntTitle;
    public GameObject _goUnvWindow;
}

public class SceneLevel : Scene
{
    public SceneLevelComponents _components;

    private ButtonFuncion _scrBtnBack;
    private ButtonFuncion _scrBtnPlay;
	private TextMeshPro _fntLevelTitle; 	
    private UniversalAVComponents _scrUnvWindow;
	private QuickViewController _scrQuickViewController;

    #region Standard Functions

    public override void Init(AppController _controller)
    {
        base.Init(_controller);

        initVars();
        initComponents();
        initScripts();
    }

    #endregion

    #region Init Functions

    private void initVars()
    {
        SetReverseAnimation(false);
    }

    private void initComponents()
    {
        // Taken from this scene's own GameObject rather than from the components group, so the
        // scene and its QuickViewController must sit on the same object.
        _scrQuickViewController = GetComponent<QuickViewController>();
        _scrBtnBack = _components._goBtnBack.GetComponent<ButtonFuncion>();
        _scrBtnPlay = _components._goBtnPlay.GetComponent<ButtonFuncion>();
		_fntLevelTitle = _components._goFntTitle.GetComponent<TextMeshPro>();
        _scrUnvWindow = _components._goUnvWindow.GetComponent<UniversalAVComponents>();
    }

    private void initScripts()
    {
        _scrBtnBack.Init();
        _scrBtnPlay.Init();
        _scrUnvWindow.Init();
		_scrQuickViewController.Init(this);
        RegisterAnimationElement(_scrBtnBack);
        RegisterAnimationElement(_scrUnvWindow);
        RegisterAnimationElement(_scrBtnPlay);
        AutoSetShowElementsDelay();
        AutoSetHideElementsDelay(IsReverse());
    }
	
	/// <summary>
	/// Example: level 7 stores id 7 and path "Stage_00/levels7", and the same path is loaded with
	/// false as the second argument for the preview. The id must be stored before reloadTitle,
	/// which reads it.
	/// </summary>
	public void SetViewLevel(int _iTmpLevel)
	{  
        TmpData._iLevelId = _iTmpLevel;
		TmpData._sLevelPath = "Stage_00/levels"+_iTmpLevel;
		reloadTitle(_iTmpLevel);
		_scrQuickViewController.Show(_appController.GetConfigManager().loadLevelWithPath("Stage_00/levels"+_iTmpLevel,false));
	}
	
	/// <summary>
	/// The title is config string 5, a space, then TmpData._iLevelId, which SetViewLevel has just
	/// assigned.
	/// </summary>
	private void reloadTitle(int _iLevelNum)
	{
		_fntLevelTitle.text = _appController.GetConfigTexts().getString(5) +" "+ TmpData._iLevelId;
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

    #region Public Functions

    #endregion
    #region Private Functions

    #endregion
    #region Corutines


    #endregion

}
