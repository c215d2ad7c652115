using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The application start (Unity calls Start): creates the configs, inits the controllers on this object
/// and the camera's, and shows the first scene, the daily lucky wheel when it is due, else the menu.
/// </summary>
public class AppController : MonoBehaviour
{
	private ScenesController _scrScenesController;
	private MusicController _scrMusicController;
	private ButtonController _scrButtonController;
	private CameraController _scrCameraController;

	private ConfigManager _configManager;
	private AppConfig _configApp;
	private LevelConfig _configLevel;

	void Start()
	{
		_scrScenesController = GetComponent<ScenesController>();
		_scrMusicController = GetComponent<MusicController>();
		_scrButtonController = GetComponent<ButtonController>();
		// The camera controller sits on the main camera's parent, as Game finds it.
		_scrCameraController = Camera.main.transform.parent.GetComponent<CameraController>();

		_configManager = new ConfigManager();
		_configManager.Init();
		_configApp = new AppConfig();
		_configLevel = new LevelConfig();

		_scrMusicController.Init(this);
		_scrCameraController.Init(this);
		_scrButtonController.Init(this);
		_scrScenesController.Init(this);

		if (isLuckyWheelDue())
		{
			_scrScenesController.SetSceneLuckyWheelStart();
		}
		else
		{
			_scrScenesController.SetSceneHome();
		}
	}

	/// <summary>
	/// Due while the first spin that winning level 3 granted is unused (firstLuckyWheel 1), or once the
	/// wheel is unlocked (2) and the next-day time that LuckyWheelController saves in DailyTimer, in its own
	/// seconds, has come.
	/// </summary>
	private bool isLuckyWheelDue()
	{
		int _iFirst = PlayerPrefs.GetInt("firstLuckyWheel", 0);
		if (_iFirst != 2) return _iFirst == 1;
		Int32 _iNow = (Int32)(DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		return PlayerPrefs.GetInt("DailyTimer", 0) <= _iNow;
	}

	/// <summary>
	/// Disables the buttons and the back key for the given seconds.
	/// </summary>
	public IEnumerator PauseInput(float _fSeconds)
	{
		_scrButtonController.SetEnableInput(false);
		yield return new WaitForSeconds(_fSeconds);
		_scrButtonController.SetEnableInput(true);
	}

	public ScenesController GetSceneController()
	{
		return _scrScenesController;
	}

	public ButtonController GetButtonController()
	{
		return _scrButtonController;
	}

	public MusicController GetMusicController()
	{
		return _scrMusicController;
	}

	public ConfigManager GetConfigManager()
	{
		return _configManager;
	}

	public GameConfig GetConfigGame()
	{
		return _configManager._confGame;
	}

	public TextConfig GetConfigTexts()
	{
		return _configManager._confText;
	}

	public AppConfig GetConfigApp()
	{
		return _configApp;
	}

	public LevelConfig GetConfigLevel()
	{
		return _configLevel;
	}

	public bool IsEnableMusic()
	{
		return _scrMusicController.IsEnableMusic();
	}
}
