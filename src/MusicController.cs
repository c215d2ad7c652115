/*
 * Plays menu and game music on one AudioSource and crossfades between them frame by frame.
 * PlayGame, PlayMenu and PlayResult each raise a transition flag, and Update services it. Each
 * transition lowers a shared volume level by 0.0125 per frame. Once the level drops below 0.25 the
 * new clip starts and the level climbs back to 1; the result transition only fades down and holds
 * at 0.25. Init loads the music and sound switches, and each toggle saves them through Data.
 */
using UnityEngine;

public class MusicController : MonoBehaviour {

	private AppController _appController;
	private AudioSource _audioSource;

	public bool _bEnableMusic;
	private bool _bEnableSounds;
	private bool _bFromGameToMenu;
	private bool _bFromMenuToGame;
	private Volume _eVolumeState;
	private float _fActVol;
	public MusicSources _musicSources;
	private bool _bToResult;

	private float _fDefaultVal = 1.0f;

	public void Init(AppController _AppController){
		_appController = _AppController;
		_audioSource = GetComponent<AudioSource> ();
		// Settings load before the first clip, so a saved music-off choice keeps the menu music
		// silent.
		loadAudioData ();

		if (_bEnableMusic) {
			playAudioClip (_musicSources._clipMenu);
		}
	}

	void Update () 
	{
		updateFromMenuToGame ();
		updateFromGameToMenu ();
		updateToResult ();
	}

	private void updateFromMenuToGame()
	{
		if (!_bFromMenuToGame) return;
		if (_eVolumeState == Volume._eVolumeDown) {
			// The fade counts frames, not time. It takes about 60 frames to go from 1.0 down to
			// 0.25 and about 60 to come back up, so its length depends on the frame rate.
			_fDefaultVal -= 0.0125f;
			_audioSource.volume = _fDefaultVal;
			if (_fDefaultVal < 0.25f) {
				_eVolumeState = Volume._eVolumeUp;
				playMusicGame ();
			}
		} else {
			_fDefaultVal += 0.0125f;
			_audioSource.volume = _fDefaultVal;
			if (_fDefaultVal >= 1.0f) {
				_bFromMenuToGame = false;
				_fDefaultVal = 1.0f;
				_audioSource.volume = _fDefaultVal;
			}
		}
	}

	private void updateFromGameToMenu()
	{
		if (!_bFromGameToMenu) return;
		if (_eVolumeState == Volume._eVolumeDown) {
			_fDefaultVal -= 0.0125f;
			_audioSource.volume = _fDefaultVal;
			if (_fDefaultVal < 0.25f) {
				_eVolumeState = Volume._eVolumeUp;
				playMusicMenu();
			}
		} else {
			_fDefaultVal += 0.0125f;
			_audioSource.volume = _fDefaultVal;
			if (_fDefaultVal >= 1.0f) {
				_bFromGameToMenu = false;
				_fDefaultVal = 1.0f;
				_audioSource.volume = _fDefaultVal;
			}
		}
	}

	private void updateToResult()
	{
		if (!_bToResult) return;
		if (_eVolumeState == Volume._eVolumeDown) {
			_fDefaultVal -= 0.0125f;
			_audioSource.volume = _fDefaultVal;
			if (_fDefaultVal < 0.25f) {
				_eVolumeState = Volume._eVolumeUp;
				// The level holds at 0.25 after the result fade. A later PlayGame or PlayMenu
				// therefore passes the below-0.25 test on its first frame and switches clip at
				// once.
				_fDefaultVal = 0.25f;
				_audioSource.volume = _fDefaultVal;
				_bToResult = false;
			}
		}
	}


	private enum Volume{
		_eVolumeUp,
		_eVolumeDown
	};


	private void loadAudioData(){
		_bEnableMusic = Data.LoadMusicSettings ();
		_bEnableSounds = Data.LoadSoundsSettings ();
	}

	private void saveMusicData(){
		Data.SaveMusicSettings (IsEnableMusic());
	}

	private void saveSoundsData(){
		Data.SaveSoundsSettings (IsEnableSounds());
	}

	private void playMusicMenu(){
		playAudioClip(_musicSources._clipMenu);
	}

	private void playMusicGame(){
		playAudioClip (_musicSources._clipGame);
	}

	public bool IsEnableMusic(){
		return _bEnableMusic;
	}

	public bool IsEnableSounds(){
		return _bEnableSounds;
	}

	private void turnOnMusic(){
		_bEnableMusic = true;
		// The music button is on the pause, so a game running behind it counts as the game scene.
		if (_appController.GetSceneController ().IsGameScene () || _appController.GetSceneController ()._bSceneGame) {
			playMusicGame ();
		} else {
			playMusicMenu ();
		}
	}

	private void turnOffMusic(){
		_bEnableMusic = false;
		stopAudio ();
	}

	private void turnOnSounds(){
		// This and turnOffSounds both invert the flag, so SwitchSounds simply toggles it before
		// saving.
		_bEnableSounds = !_bEnableSounds;
	}

	private void turnOffSounds(){
		_bEnableSounds = !_bEnableSounds;
	}

	//Call when Next action is group of levels
	public void PlayGame()
	{
		if (!IsEnableMusic()) return;	
		// Clearing the other flag stops an opposite crossfade that is still running. Both
		// transitions share _fDefaultVal, so the new one carries on from the current level.
		_eVolumeState = Volume._eVolumeDown;
		_bFromGameToMenu = false;
		_bFromMenuToGame = true;
	}

	//Call when SceneGameOver set up initial values Call when SceneMenu is Active
	public void PlayMenu()
	{
		if (!IsEnableMusic()) return;	
		_eVolumeState = Volume._eVolumeDown;
		_bFromGameToMenu = true;
		_bFromMenuToGame = false;
	}

	public void PlayResult()
	{
		if (!IsEnableMusic()) return;	
		_eVolumeState = Volume._eVolumeDown;
		_bFromGameToMenu = false;
		_bFromMenuToGame = false;
		_bToResult = true;
	}

	public bool SwitchMusic(){
		if (IsEnableMusic ()) {
			turnOffMusic ();
		} else {
			turnOnMusic ();
		}
		saveMusicData ();
		return _bEnableMusic;
	}

	public bool SwitchSounds(){
		if (IsEnableSounds ()) {
			turnOffSounds ();
		} else {
			turnOnSounds ();
		}
		saveSoundsData ();
		return _bEnableSounds;
	}

	private void playAudioClip(AudioClip _clip){
		// Every clip start goes through here, so nothing plays while music is disabled.
		if (!IsEnableMusic()) return;
		_audioSource.clip = _clip;
		_audioSource.Play ();
	}

	public void stopAudio(){
		_audioSource.Stop ();
	}
}

[System.Serializable]
public class MusicSources{
	public AudioClip _clipMenu;
	public AudioClip _clipGame;
}
