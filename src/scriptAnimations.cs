using UnityEngine;

/// <summary>
/// Base of animations driven by code instead of Animation clips (see AudioVideoComponent.PlayscriptedAnimationClip).
/// </summary>
public abstract class scriptAnimations : MonoBehaviour
{
	public abstract void Play();
}
