using UnityEngine;

/// <summary>
/// Block under a board cell with 1 to 3 layers; each hit takes one. Game keeps the number of blocks
/// left in _iTotalActiveBlocks: an activated block adds itself through incAllBlockDestroy and takes
/// itself off when its last layer goes.
/// </summary>
public class Block : MonoBehaviour
{
	/// <summary>
	/// Layer sprite: "SPR_blocks/" + (3 - layers left), as the level preview draws it.
	/// </summary>
	public GameObject _goSprBlock;

	public int _iX, _iY;

	/// <summary>
	/// Layers (hits) left, 0 once cleared.
	/// </summary>
	public int _iType;

	private Game _game;

	// ============================================================================
	public void createBlock(Game _scrGame)
	{
		_game = _scrGame;
	}

	// ============================================================================
	public void activeBlock(int _iPosX, int _iPosY, int _iLayers)
	{
		_iX = _iPosX;
		_iY = _iPosY;
		_iType = _iLayers;
		gameObject.SetActive(true);
		setSprite();
		_game.incAllBlockDestroy();
	}

	// ============================================================================
	// True when a layer went; false when the block was already cleared.
	public bool destroyBlock()
	{
		if (_iType <= 0)
		{
			return false;
		}
		_iType--;
		if (_iType > 0)
		{
			setSprite();
			return true;
		}
		// The object stays for a restart, which reactivates it.
		gameObject.SetActive(false);
		_game._iTotalActiveBlocks--;
		_game.GetSceneGame().updateBlocksCount(_game._iTotalActiveBlocks);
		return true;
	}

	// ============================================================================
	private void setSprite()
	{
		_goSprBlock.GetComponent<tk2dSprite>().SetSprite("SPR_blocks/" + (3 - _iType));
	}
}
