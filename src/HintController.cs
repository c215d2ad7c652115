using System.Collections;
using UnityEngine;

/// <summary>
/// Finds one possible move on the board for the hint: the jewels of the line a swap would make, or
/// the two jewels of a bomb swap that fires without a line. An empty list means no move is left.
/// </summary>
public class HintController : MonoBehaviour
{
	private Game _game;

	private Jewel[,] _scrBoard;

	private int _iCols, _iRows;

	// ============================================================================
	public void Init(Game _scrGame)
	{
		_game = _scrGame;
	}

	// ============================================================================
	// Tries every swap with the right and the upper neighbour on a copy of the enabled jewels.
	public ArrayList getHintConmbination()
	{
		ArrayList alHint = new ArrayList();
		Jewel[,] scrJewels = _game.getAllJewels();
		_iCols = scrJewels.GetLength(0);
		_iRows = scrJewels.GetLength(1);
		_scrBoard = new Jewel[_iCols, _iRows];
		for (int x = 0; x < _iCols; x++)
		{
			for (int y = 0; y < _iRows; y++)
			{
				if (scrJewels[x, y] != null && scrJewels[x, y].isEnable())
				{
					_scrBoard[x, y] = scrJewels[x, y];
				}
			}
		}
		for (int x = 0; x < _iCols; x++)
		{
			for (int y = 0; y < _iRows; y++)
			{
				for (int d = 0; d < 2; d++)
				{
					int x2 = x + 1 - d, y2 = y + d;
					if (x2 >= _iCols || y2 >= _iRows || _scrBoard[x, y] == null || _scrBoard[x2, y2] == null)
					{
						continue;
					}
					Jewel a = _scrBoard[x, y], b = _scrBoard[x2, y2];
					if (isBonusSwap(a, b))
					{
						alHint.Add(a);
						alHint.Add(b);
						return alHint;
					}
					_scrBoard[x, y] = b;
					_scrBoard[x2, y2] = a;
					bool bFound = addLine(alHint, x, y) || addLine(alHint, x2, y2);
					_scrBoard[x, y] = a;
					_scrBoard[x2, y2] = b;
					if (bFound)
					{
						return alHint;
					}
				}
			}
		}
		return alHint;
	}

	// ============================================================================
	// Swaps that Game resolves without a line: a spectrum bomb with anything but a downfall object,
	// and two classic bombs.
	private bool isBonusSwap(Jewel a, Jewel b)
	{
		return (a._iBonus == 3 && b._iBonus != 4) || (b._iBonus == 3 && a._iBonus != 4) || (a._iBonus == 1 && b._iBonus == 1);
	}

	// ============================================================================
	private bool addLine(ArrayList _alHint, int _iX, int _iY)
	{
		for (int d = 0; d < 2; d++)
		{
			ArrayList alLine = new ArrayList();
			alLine.Add(_scrBoard[_iX, _iY]);
			addSameType(alLine, _iX, _iY, 1 - d, d);
			addSameType(alLine, _iX, _iY, d - 1, -d);
			if (alLine.Count >= 3)
			{
				_alHint.AddRange(alLine);
				return true;
			}
		}
		return false;
	}

	// ============================================================================
	private void addSameType(ArrayList _alLine, int _iX, int _iY, int _iDx, int _iDy)
	{
		int iType = _scrBoard[_iX, _iY]._iType;
		for (int x = _iX + _iDx, y = _iY + _iDy; x >= 0 && y >= 0 && x < _iCols && y < _iRows && _scrBoard[x, y] != null && _scrBoard[x, y]._iType == iType; x += _iDx, y += _iDy)
		{
			_alLine.Add(_scrBoard[x, y]);
		}
	}
}
