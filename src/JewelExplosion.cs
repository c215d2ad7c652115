using UnityEngine;
using TMPro;

/// <summary>
/// Reusable explosion of one board cell: plays the Animation clip named after its ExplosionType and
/// shows the score it gave. It counts as a running explosion in Game from play until its clip ends.
/// </summary>
public class JewelExplosion : MonoBehaviour
{
	public enum ExplosionType
	{
		classic,
		around,
		cross,
		vertical,
		horizontal,
		cross_classic,
		cross_cross,
		spectrum,
		downfall
	}

	/// <summary>
	/// Burst sprite, coloured by the jewel type ("SPR_explosion/" + colour).
	/// </summary>
	public GameObject _goSprite;

	/// <summary>
	/// Text with the score of the explosion, hidden when it gave none.
	/// </summary>
	public GameObject _goScore;

	private Game _game;

	private Animation _animation;

	private tk2dSprite _tk2dSprite;

	private TextMeshPro _txtScore;

	private bool _bRunning = false;

	// ============================================================================
	public void Init(Game _scrGame, GameConfig _confGame)
	{
		_game = _scrGame;
		_animation = GetComponent<Animation>();
		_tk2dSprite = _goSprite.GetComponent<tk2dSprite>();
		_txtScore = _goScore.GetComponent<TextMeshPro>();
		hide();
	}

	// ============================================================================
	// A cell hit again while its explosion runs restarts the show but is counted once, so every
	// AddRunningExplosion has exactly one RemoveRunningExplosion.
	public void playExplosion(ExplosionType _eType, int _iColour, bool _bPlay, int _iScore, bool _bFlip)
	{
		if (!_bRunning)
		{
			_bRunning = true;
			_game.AddRunningExplosion();
		}
		// Only the burst is mirrored, so the score text stays readable.
		Vector3 v3Scale = _goSprite.transform.localScale;
		_goSprite.transform.localScale = new Vector3(_bFlip ? -Mathf.Abs(v3Scale.x) : Mathf.Abs(v3Scale.x), v3Scale.y, v3Scale.z);
		_tk2dSprite.SetSprite("SPR_explosion/" + _iColour);
		_goSprite.SetActive(true);
		_txtScore.text = _iScore.ToString();
		_goScore.SetActive(_iScore > 0);
		if (_bPlay)
		{
			_animation.Play(_eType.ToString());
		}
	}

	// ============================================================================
	private void Update()
	{
		if (!_bRunning || _animation.isPlaying)
		{
			return;
		}
		_bRunning = false;
		hide();
		// Game.restart zeroes the counters while an explosion may still run; never go below zero.
		if (_game._iTotalRunningExplosion > 0)
		{
			_game.RemoveRunningExplosion();
		}
	}

	// ============================================================================
	private void hide()
	{
		_goSprite.SetActive(false);
		_goScore.SetActive(false);
	}
}
