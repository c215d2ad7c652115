/// <summary>
/// Gameplay constants shared by the game and the level views.
/// </summary>
public class GameConfig
{
	/// <summary>
	/// First index of every board loop.
	/// </summary>
	public int _iStartValue = 0;

	/// <summary>
	/// The unit step: one cell in a direction, one counted escaper.
	/// </summary>
	public int _iDefIntVal = 1;

	/// <summary>
	/// Seconds without a move before the hint shows (the first hint of a level waits 2 s more).
	/// </summary>
	public float _fHintDelay = 5.0f;

	/// <summary>
	/// Jewels fall only after the running explosions end.
	/// </summary>
	public bool _bWaitForExplosion = true;
}
