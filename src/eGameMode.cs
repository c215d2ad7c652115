/// <summary>
/// Level modes: the rule that ends a level. Handed to the game over scene with the result.
/// </summary>
public enum eGameMode
{
	_eModeMoves,
	_eModeTime,
	_eModeBlocks,
	_eModeEscape,
	_eModeDownfall
}
