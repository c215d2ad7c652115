using UnityEngine;

/// <summary>
/// Sounds for each button state, set in the Inspector.
/// </summary>
[System.Serializable]
public class ElementSounds  
{
	// Store sounds variables here..
	public AudioClip _acPressed;
	public AudioClip _acReleased;
	public AudioClip _acClicked;
}
