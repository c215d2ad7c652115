/// <summary>
/// Kind of a level-preview cell: a board tile, or a piece drawn by sprite name.
/// </summary>
public enum eType
{
	tile,
	jewel
}
