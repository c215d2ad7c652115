using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The text table (Resources TextAsset "Texts"): each text by its index, with the character size for
/// the texts drawn with EasyFontTextMesh. A line break is stored as a literal backslash-n.
/// </summary>
public class TextConfig
{
	private Dictionary<int, TextEntry> _dTexts = new Dictionary<int, TextEntry>();

	public void Init()
	{
		TextTable _table = JsonUtility.FromJson<TextTable>(Resources.Load<TextAsset>("Texts").text);
		foreach (TextEntry _entry in _table._texts)
		{
			_dTexts[_entry._iId] = _entry;
		}
	}

	public string getString(int _iIndex)
	{
		return _dTexts[_iIndex]._sText;
	}

	public float getTextHeight(int _iIndex)
	{
		return _dTexts[_iIndex]._fHeight;
	}
}

/// <summary>
/// The JSON form of the text table.
/// </summary>
[Serializable]
public class TextTable
{
	public TextEntry[] _texts;
}

[Serializable]
public class TextEntry
{
	public int _iId;
	public string _sText;
	public float _fHeight;
}
