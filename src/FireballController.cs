using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flies fireballs from a source point to a board cell in a straight line over a journey time. On
/// arrival a spectrum fireball queues the jewel of its cell for destruction, first turning it into
/// the bomb it carries, and a happy-moment fireball turns the jewel into a bomb for the happy moment.
/// </summary>
public class FireballController : MonoBehaviour
{
	private class Fireball
	{
		public GameObject _goFireball;
		public int _iX, _iY, _iBonus;
		public Vector3 _v3Source, _v3Destination;
		public float _fTime, _fJourneyTime;
		public bool _bHappy;
	}

	public GameObject _goPrefFireball;

	/// <summary>
	/// Journey time of spectrum fireballs in seconds. The happy moment sets its own.
	/// </summary>
	public float _fJourneyTime = 0.5f;

	private float _fHappyJourneyTime = 0.5f;

	private Game _game;

	private List<Fireball> _lFireballs = new List<Fireball>();

	// ============================================================================
	public void Init(Game _scrGame)
	{
		_game = _scrGame;
	}

	// ============================================================================
	public void SetJourneyTime(float _fTime)
	{
		_fHappyJourneyTime = _fTime;
	}

	// ============================================================================
	public bool isFireballsInProgress()
	{
		return _lFireballs.Count > 0;
	}

	// ============================================================================
	public void PlayFireball(int _iX, int _iY, int _iBonus, Vector3 _v3Source, Vector3 _v3Destination)
	{
		addFireball(_iX, _iY, _iBonus, _v3Source, _v3Destination, _fJourneyTime, false);
	}

	// ============================================================================
	public void PlayFireBallHappyMoment(int _iX, int _iY, int _iBonus, Vector3 _v3Source, Vector3 _v3Destination)
	{
		addFireball(_iX, _iY, _iBonus, _v3Source, _v3Destination, _fHappyJourneyTime, true);
	}

	// ============================================================================
	private void addFireball(int _iX, int _iY, int _iBonus, Vector3 _v3Source, Vector3 _v3Destination, float _fTime, bool _bHappy)
	{
		GameObject goFireball = (GameObject)Instantiate(_goPrefFireball, _v3Source, Quaternion.identity);
		goFireball.transform.parent = transform;
		_lFireballs.Add(new Fireball { _goFireball = goFireball, _iX = _iX, _iY = _iY, _iBonus = _iBonus, _v3Source = _v3Source, _v3Destination = _v3Destination, _fJourneyTime = _fTime, _bHappy = _bHappy });
	}

	// ============================================================================
	private void Update()
	{
		for (int i = _lFireballs.Count - 1; i >= 0; i--)
		{
			Fireball fireball = _lFireballs[i];
			fireball._fTime += Time.deltaTime;
			fireball._goFireball.transform.position = Vector3.Lerp(fireball._v3Source, fireball._v3Destination, fireball._fTime / fireball._fJourneyTime);
			if (fireball._fTime < fireball._fJourneyTime)
			{
				continue;
			}
			Destroy(fireball._goFireball);
			_lFireballs.RemoveAt(i);
			hitJewel(fireball);
		}
	}

	// ============================================================================
	// Gameplay waits while fireballs fly, so the jewel of the cell is still the one aimed at.
	private void hitJewel(Fireball _fireball)
	{
		if (_fireball._iBonus == 1 || _fireball._iBonus == 2 || _fireball._iBonus == 7)
		{
			_game.getAllJewels()[_fireball._iX, _fireball._iY].setBombByBonus(_fireball._iBonus, false);
		}
		if (_fireball._bHappy)
		{
			_game.addJewelToHappyMoment(_fireball._iX, _fireball._iY);
		}
		else
		{
			_game.addJewelToDestroy(_fireball._iX, _fireball._iY);
		}
	}

	// ============================================================================
	public void FreeFireballs()
	{
		for (int i = 0; i < _lFireballs.Count; i++)
		{
			Destroy(_lFireballs[i]._goFireball);
		}
		_lFireballs.Clear();
	}
}
