using System;
using UnityEngine;

/// <summary>
/// One level, read from a JSON file whose keys are the public fields below. The four per-cell
/// arrays hold _iTOTAL_COLS * _iTOTAL_ROWS values, row by row from the top row (row
/// _iTOTAL_ROWS - 1) down to the bottom row (row 0), each row from column 0.
/// The board is centred on the world origin: a cell is _fCELL units, row 0 is at the bottom,
/// and the board object is scaled by getScaledVector so that wide boards still fit.
/// </summary>
[Serializable]
public class LevelConfig
{
	public int _iTOTAL_COLS;
	public int _iTOTAL_ROWS;
	/// <summary>Jewel colours in play, types 0 to _iTotalColors - 1.</summary>
	public int _iTotalColors;
	public bool _bGameWrap;

	/// <summary>Mode flags: score in a number of moves, score in a time, clear all blocks, collect escapers, bring down the downfall objects.</summary>
	public bool _bModeMoves;
	public bool _bModeTime;
	public bool _bModeBlocks;
	public bool _bModeEscape;
	public bool _bModeDownfall;

	/// <summary>Moves allowed (every mode but time).</summary>
	public int _iMoves;
	/// <summary>Seconds allowed in time mode.</summary>
	public int _iTime;
	public int _iEscaperCount;
	public int _iDownfallCount;

	/// <summary>Score for one, two and three stars.</summary>
	public int _iScoreMinimum;
	public int _iScoreMedium;
	public int _iScoreMaximum;

	/// <summary>Cell: -1 hole, 0 plain, 1 to 3 block with that many hits, 4 escape generator.</summary>
	public int[] _iGameWorld;
	/// <summary>Jewel: 0 to _iTotalColors - 1 a fixed colour, -1 a random one.</summary>
	public int[] _iGameJewels;
	/// <summary>Bonus: 0 none, 1 classic bomb, 2 horizontal, 7 vertical, 3 spectrum, 4 downfall object, 5 escaper.</summary>
	public int[] _iGameJewelBonus;
	/// <summary>Quick view overlay: 0 none, 1 rope, 2 to 4 ice, 6 sea star.</summary>
	public int[] _iGameJewelExtra;

	/// <summary>Cell centres [column, row] at unit board scale.</summary>
	[NonSerialized]
	public Vector3[,] _v3AllGameObjectPosition;

	private const float _fCELL = 0.8f;
	private float _fScale = 1f;
	private GameObject _goStatic;
	private GameObject _goShadow;
	private tk2dSpriteCollectionData _tk2dCollection;

	//========================================================
	/// <summary>Computes the cell centres of a board of this size and the scale that fits 8 columns and 9 rows.</summary>
	public void InitAllPositionsForQuickView(int _iCols, int _iRows, GameConfig _config)
	{
		initPositions(_iCols, _iRows);
	}

	//========================================================
	private void initPositions(int _iCols, int _iRows)
	{
		_v3AllGameObjectPosition = new Vector3[_iCols, _iRows];
		for (int _ix = 0; _ix < _iCols; _ix++)
		{
			for (int _iy = 0; _iy < _iRows; _iy++)
			{
				_v3AllGameObjectPosition[_ix, _iy] = new Vector3((_ix - (_iCols - 1) / 2f) * _fCELL, (_iy - (_iRows - 1) / 2f) * _fCELL, 0f);
			}
		}
		_fScale = Mathf.Min(1f, Mathf.Min(8f / _iCols, 9f / _iRows));
	}

	//========================================================
	public Vector3 getScaledVector()
	{
		return new Vector3(_fScale, _fScale, 1f);
	}

	//========================================================
	public float getPositionX(int _iX)
	{
		return (_iX - (_iTOTAL_COLS - 1) / 2f) * _fCELL;
	}

	//========================================================
	/// <summary>Y of row _iY shifted by _fOffset cells (negative is down).</summary>
	public float getPositionY(float _fOffset, int _iY)
	{
		return (_iY + _fOffset - (_iTOTAL_ROWS - 1) / 2f) * _fCELL;
	}

	//========================================================
	/// <summary>
	/// Where a jewel refilling cell (_iX, _iY) appears: the board height above that cell, so new
	/// jewels enter from above the top row in their order.
	/// </summary>
	public Vector3 getActivateVector(int _iX, int _iY)
	{
		return new Vector3(getPositionX(_iX), getPositionY(_iTOTAL_ROWS, _iY), 0f);
	}

	//========================================================
	/// <summary>Keeps the containers of the static board and computes the cell centres.</summary>
	public void initLevel(GameObject _goStaticContainer, GameObject _goShadowContainer, tk2dSpriteCollectionData _collection)
	{
		_goStatic = _goStaticContainer;
		_goShadow = _goShadowContainer;
		_tk2dCollection = _collection;
		initPositions(_iTOTAL_COLS, _iTOTAL_ROWS);
	}

	//========================================================
	/// <summary>A tile and its shadow under each playable cell.</summary>
	public void createLevel()
	{
		int _iw = 0;
		for (int _iy = _iTOTAL_ROWS - 1; _iy >= 0; _iy--)
		{
			for (int _ix = 0; _ix < _iTOTAL_COLS; _ix++)
			{
				if (_iGameWorld[_iw] >= 0)
				{
					createTile(_goStatic, "IMG_tile", _ix, _iy, _iw, 1f);
					createTile(_goShadow, "IMG_tileShadow", _ix, _iy, _iw, 1.1f);
				}
				_iw++;
			}
		}
	}

	//========================================================
	private void createTile(GameObject _goParent, string _sSprite, int _ix, int _iy, int _iw, float _fZ)
	{
		GameObject _goTile = new GameObject();
		_goTile.name = "Tile" + _iw;
		_goTile.transform.parent = _goParent.transform;
		Vector3 _v3Pos = _v3AllGameObjectPosition[_ix, _iy];
		_goTile.transform.localPosition = new Vector3(_v3Pos.x, _v3Pos.y, _fZ);
		_goTile.transform.localScale = Vector3.one;
		tk2dSprite _tk2dSprite = _goTile.AddComponent<tk2dSprite>();
		_tk2dSprite.Collection = _tk2dCollection;
		_tk2dSprite.SetSprite(_sSprite);
	}

	//========================================================
	/// <summary>Destroys the static board: both containers with their tiles.</summary>
	public void clearAllData()
	{
		UnityEngine.Object.Destroy(_goStatic);
		UnityEngine.Object.Destroy(_goShadow);
	}
}
