using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Saved progress and settings over PlayerPrefs, and the encryption of exported levels.
/// A level's score is kept as text; a score of 1 marks a level that is reached but not yet played.
/// </summary>
public static class Data
{
	//========================================================
	public static int LoadLevelScore(int _iLevel)
	{
		return int.Parse(PlayerPrefs.GetString("levelScore" + _iLevel, "0"));
	}

	//========================================================
	public static int LoadLevelEarnedStars(int _iLevel)
	{
		return PlayerPrefs.GetInt("levelStars" + _iLevel, 0);
	}

	//========================================================
	public static void SaveLevelScore(int _iLevel, string _sScore, int _iStars)
	{
		PlayerPrefs.SetString("levelScore" + _iLevel, _sScore);
		PlayerPrefs.SetInt("levelStars" + _iLevel, _iStars);
	}

	//========================================================
	/// <summary>On unless saved off; "music" 0 means on, as the scenes read it.</summary>
	public static bool LoadMusicSettings()
	{
		return PlayerPrefs.GetInt("music", 0) == 0;
	}

	//========================================================
	public static void SaveMusicSettings(bool _bEnable)
	{
		PlayerPrefs.SetInt("music", _bEnable ? 0 : 1);
	}

	//========================================================
	public static bool LoadSoundsSettings()
	{
		return PlayerPrefs.GetInt("sounds", 0) == 0;
	}

	//========================================================
	public static void SaveSoundsSettings(bool _bEnable)
	{
		PlayerPrefs.SetInt("sounds", _bEnable ? 0 : 1);
	}

	//========================================================
	/// <summary>
	/// AES-256-CBC of _sText from character _iStart on, with key and IV derived from _sKey salted
	/// with _sVector by _iCount rounds of PBKDF2-SHA256; returned as Base64.
	/// </summary>
	public static string Encrypt(string _sText, string _sKey, string _sVector, int _iCount, int _iStart)
	{
		byte[] _derived = Rfc2898DeriveBytes.Pbkdf2(_sKey, Encoding.UTF8.GetBytes(_sVector), _iCount, HashAlgorithmName.SHA256, 48);
		using (Aes _aes = Aes.Create())
		{
			_aes.Key = _derived[..32];
			return Convert.ToBase64String(_aes.EncryptCbc(Encoding.UTF8.GetBytes(_sText.Substring(_iStart)), _derived[32..]));
		}
	}
}
