using UnityEngine;

/// <summary>
/// A button's animated element; the music buttons also switch their sprite between on and off.
/// </summary>
public class ButtonFuncion : AudioVideoComponent
{
	public string _sSpriteMusicOn = "IMG_musicon";
	public string _sSpriteMusicOff = "IMG_musicoff";

	private tk2dSprite _sprButton;

	public void Init()
	{
		InitComponents();
		_sprButton = GetComponent<tk2dSprite>();
	}

	public void ChangeButtonMusicSprite(bool _bMusicOn)
	{
		_sprButton.SetSprite(_bMusicOn ? _sSpriteMusicOn : _sSpriteMusicOff);
	}
}
