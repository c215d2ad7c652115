/// <summary>
/// What the level editor's input places.
/// </summary>
public enum eObjectInputState
{
	none,
	tile,
	jewel,
	block
}
