/// <summary>
/// The application scenes. _eSceneEmpty (the default of an unset field) is the state before the first scene.
/// </summary>
public enum eScenes
{
	_eSceneEmpty,
	_eSceneMenu,
	_eSceneSelectLevel,
	_eSceneGame,
	_eSceneGamePause,
	_eSceneGameOver,
	_eSceneInstruction,
	_eSceneAbout,
	_eSceneLevel,
	_eSceneLuckyWheel
}
