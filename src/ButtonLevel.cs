using UnityEngine;
using TMPro;

/// <summary>
/// A level button of the level select: its number, a lock until the level is reached (level 1
/// always, level n once a score is saved for it) and the stars earned on it.
/// </summary>
public class ButtonLevel : MonoBehaviour
{
	public GameObject _goFntNumber;
	public GameObject _goLock;
	public GameObject _goStar1;
	public GameObject _goStar2;
	public GameObject _goStar3;

	private int _iLevel;

	/// <summary>Takes back the prefab's scale, which the level select resets to one.</summary>
	public void SetPropertiesFromPrefab(Transform _trPrefab)
	{
		transform.localScale = _trPrefab.localScale;
	}

	/// <summary>
	/// The number follows from the names the level select gives: page "P.Levels", place "N.BtnLevel"
	/// on it, nine to a page.
	/// </summary>
	public void Init()
	{
		_iLevel = (int.Parse(transform.parent.name.Split('.')[0]) - 1) * 9 + int.Parse(name.Split('.')[0]);
		_goFntNumber.GetComponent<TextMeshPro>().text = "" + _iLevel;
		Reload();
	}

	/// <summary>Shows the lock or the number, and the stars, from the saved progress.</summary>
	public void Reload()
	{
		int _iStars = Data.LoadLevelEarnedStars(_iLevel);
		_goLock.SetActive(!IsUnlocked());
		_goFntNumber.SetActive(IsUnlocked());
		_goStar1.SetActive(_iStars >= 1);
		_goStar2.SetActive(_iStars >= 2);
		_goStar3.SetActive(_iStars >= 3);
	}

	public bool IsUnlocked()
	{
		return _iLevel == 1 || Data.LoadLevelScore(_iLevel) > 0;
	}

	public int GetLevel()
	{
		return _iLevel;
	}
}
