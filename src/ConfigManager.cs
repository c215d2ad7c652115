using UnityEngine;

/// <summary>
/// Holds the game and text configs and reads level files from Resources.
/// </summary>
public class ConfigManager
{
	public GameConfig _confGame;
	public TextConfig _confText;

	//========================================================
	public void Init()
	{
		_confGame = new GameConfig();
		_confText = new TextConfig();
		_confText.Init();
	}

	//========================================================
	/// <summary>
	/// A new LevelConfig from the JSON TextAsset at _sPath (e.g. "Stage_00/levels3"). Every caller
	/// passes false for _bEncrypted: the shipped levels are plain JSON, and no decoder exists for
	/// GameEditor's encrypted export.
	/// </summary>
	public LevelConfig loadLevelWithPath(string _sPath, bool _bEncrypted)
	{
		TextAsset _taLevel = Resources.Load<TextAsset>(_sPath);
		return JsonUtility.FromJson<LevelConfig>(_taLevel.text);
	}
}
