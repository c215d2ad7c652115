using UnityEngine;

/// <summary>
/// Prefabs and scene containers that Game instantiates from and parents the board objects to.
/// </summary>
[System.Serializable]
public class GameObjects
{
	/// <summary>
	/// Board root, scaled per level; the board containers sit under it.
	/// </summary>
	public GameObject _goGameBoard;

	public GameObject _goPrefBombs, _goPrefGameObj, _goPrefGameExplosion, _goPrefTileObj, _goPrefEscapeGenerator,
		_goPrefDownfallArrow, _goPrefAxe, _goPrefRandomScarab, _goPrefSwapEffect;

	public GameObject _goGameObjContainer, _goGameObjExplosionContainer, _goGameStaticContainer, _goTileObjContainer,
		_goUniversalContainer;

	/// <summary>
	/// Containers carrying FireballController, MessageController and ReshuffleController.
	/// </summary>
	public GameObject _goFireballContainer, _goMessageContainer, _goReshuffleContainer;
}
