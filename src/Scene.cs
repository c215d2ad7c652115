using UnityEngine;

/// <summary>
/// Show and hide animation clips for one scene.
/// </summary>
[System.Serializable]
public class SceneAnimations{
	public AnimationClip _acShow;
	public AnimationClip _acHide;
}

/// <summary>
/// Show and hide sounds for one scene.
/// </summary>
[System.Serializable]
public class SceneSounds{
	public AudioClip _acShow;
	public AudioClip _acHide;
}
