/*
 * Shows the instructions screen: a title, a body text, three booster descriptions loaded from the
 * app's config texts, and a back button. Init caches the TextMeshPro and button components and
 * initialises them. It registers the centre group and back button for the animated show and hide,
 * then writes the texts. Show activates the scene before running the element animations; Hide
 * hides the elements before the base hide, the mirror of Show.
 */
using System;
using UnityEngine;
using TMPro;

/// <summary>
/// Serializable so these references appear as one group in the Unity inspector, where they are
/// assigned.
/// </summary>
[Serializable]
public class InstructionComponents
{
    public GameObject _goBtnBack;
    public GameObject _goUnvCenter;
    public GameObject _goFntTitle;
    public GameObject _goFntInstructions;
    public GameObject  _goFntAxeDesc;
    public GameObject  _goFntRandomDesc;
    public GameObject  _goFntMoveDesc;
}

public class SceneInstruction : Scene
{
    public InstructionComponents _components;

    // Private Components
    private ButtonFuncion _scrBtnBack;
    private UniversalAVComponents _scrUnvCenter;
    private TextMeshPro _fntInstruction;
    private TextMeshPro _fntTitle;
    private TextMeshPro _fntAxeDesc;
    private TextMeshPro _fntRandomDesc;
    private TextMeshPro _fntMoveDesc;
	
    #region Standard Functions

    /// <summary>
    /// setTexts runs last because it writes into the TextMeshPro fields that initComponents caches.
    /// </summary>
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
        _fntInstruction = _components._goFntInstructions.GetComponent<TextMeshPro>();
        _fntTitle = _components._goFntTitle.GetComponent<TextMeshPro>();
        _fntAxeDesc = _components._goFntAxeDesc.GetComponent<TextMeshPro>();
        _fntMoveDesc = _components._goFntMoveDesc.GetComponent<TextMeshPro>();
        _fntRandomDesc = _components._goFntRandomDesc.GetComponent<TextMeshPro>();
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
        _fntInstruction.text = _appController.GetConfigTexts().getString(3);
        // Turns each literal backslash-n pair in the config string into a real line break, so one
        // config entry can hold several lines.
        _fntInstruction.text = _fntInstruction.text.Replace("\\n",Environment.NewLine);
        _fntTitle.text = _appController.GetConfigTexts().getString(2);
        // Each description is one TextMeshPro rich-text line: the name in orange followed by a
        // colon, then the plain description, as in "<#FF8000>Name:</color> text".
        // SceneLuckyWheel.SetTexts builds the same three lines.
        _fntAxeDesc.text = "<#FF8000>"+_appController.GetConfigTexts().getString(35)+":</color> " + _appController.GetConfigTexts().getString(36);
        _fntMoveDesc.text = "<#FF8000>"+_appController.GetConfigTexts().getString(33)+":</color> " + _appController.GetConfigTexts().getString(34);
        _fntRandomDesc.text = "<#FF8000>"+_appController.GetConfigTexts().getString(37)+":</color> " +_appController.GetConfigTexts().getString(38);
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
