/// <summary>
/// The level chosen for play, kept between the scenes, and the number of level files shipped
/// under Resources/Stage_00.
/// </summary>
public static class TmpData
{
	public static int _iLevelId = 1;
	public static string _sLevelPath = "Stage_00/levels1";
	public static int _iTotalLevels = 12;
}
