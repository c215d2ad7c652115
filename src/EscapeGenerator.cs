using UnityEngine;

/// <summary>
/// Marks a board cell where new escape objects appear (level world value 4).
/// </summary>
public class EscapeGenerator : MonoBehaviour
{
	public int _iX, _iY;

	// ============================================================================
	public void activateEscapeGenerator(int _iPosX, int _iPosY)
	{
		_iX = _iPosX;
		_iY = _iPosY;
	}
}
