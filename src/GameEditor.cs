/*
 * Editor component that chooses touch or mouse input by platform, polls input each frame and
 * exports a level as encrypted JSON. Init must run once first: it caches the app and game configs
 * that ExportLevelJSON reads and sets the flag that updateControls checks. EditorComponents is an
 * empty serializable holder.
 */
using UnityEngine;
using System;
using SimpleJSON;

[Serializable()]
public class EditorComponents
{

    public EditorComponents()
    {

    }
}

public class GameEditor : MonoBehaviour
{
    public EditorComponents _components;
    public eObjectInputState _eInputState;
    public AppController _appController;

    private bool _bControllsTouch;

    private AppConfig _configApp;
    private LevelConfig _configLevel;
    private GameConfig _configGame;

    public GameEditor()
    {

    }   

    public void Init()
    {
        initVars();
        initInputType();
        createDefaultEditorLayout();
    }

    // Update is called once per frame
    void Update()
    {
        updateControls();
    }

    void initVars()
    {
        _configApp = _appController.GetConfigApp();
        _configGame = _appController.GetConfigGame();
    }

    void initInputType()
    {
        // True on Windows, macOS and Linux players, both editors and WebGL; the next line inverts
        // it, so touch is used only on other platforms.
        _bControllsTouch = Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.WebGLPlayer;

        _bControllsTouch = !_bControllsTouch;
    }

    /// <summary>
    /// Keyboard is polled first each frame; the mouse is polled whenever touch reports nothing
    /// handled, and always when touch is off.
    /// </summary>
    void updateControls()
    {
        updateKeyboard();

        if(_bControllsTouch)
        {
            if(!updateTouch())
                updateMouse();
        }

        else
        {
            updateMouse();
        }
    }

    bool updateTouch()
    {

        foreach (Touch _touch in Input.touches)
        {
           
        }

        return false;
    }

    /// <summary>
    /// Returns true only on the frame Fire1 is first pressed.
    /// </summary>
    bool updateMouse()
    {
        if (Input.GetButtonDown("Fire1"))
        {
          
            return true;
        }

        return false;
    }

    void updateKeyboard()
    {

    }

    void ProcessInput(Vector3 _v3InputPos)
    {
        
    }

    void createDefaultEditorLayout()
    {

    }

    public void Free()
    {

    }

    public void SetInput(eObjectInputState _newState)
    {
        _eInputState = _newState;
    }

    /// <summary>
    /// An empty name becomes "level" plus Time.time, e.g. "level12.5"; a null name throws on
    /// Equals. The JSON text goes to Data.Encrypt with the app security values and the game start
    /// value.
    /// </summary>
    public string ExportLevelJSON(string _sLevelName)
    {
        string _jsonString = string.Empty;

        if (_sLevelName.Equals(string.Empty))
            _sLevelName = "level" + Time.time;

        var _jsonNode = new JSONClass();

        _jsonNode["_sLevelName"] = _sLevelName;

       
        _jsonString = _jsonNode.ToString();

        return Data.Encrypt(_jsonString, _configApp._sSecurity, _configApp._sSecurityVector, _configApp._iSecurity, _configGame._iStartValue);
    }
}
