using UnityEngine;

/// <summary>
/// Sounds of the praise and happy-moment messages.
/// </summary>
[System.Serializable]
public class MessagesSound
{
	public AudioClip _acGreat, _acExcellent, _acPerfect, _acMagicMoment;
}
