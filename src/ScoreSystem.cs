/// <summary>
/// Points for a destroyed jewel (times its multiplier), a cleared block layer, a freed escape object
/// and a collected downfall object.
/// </summary>
[System.Serializable]
public class ScoreSystem
{
	public int _iScoreJewel = 10;

	public int _iScoreBlock = 50;

	public int _iScoreEscape = 500;

	public int _iScoreDownFall = 500;
}
