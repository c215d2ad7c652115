/*
 * Serializable holder for the animation clips an element uses, so they can be assigned in the
 * Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class ElementAnimations  
{
	// Store aniamtions variables here..
	public AnimationClip _acShow;
	public AnimationClip _acHide;
	public AnimationClip _acPressed;
	public AnimationClip _acReleased;
	public AnimationClip _acClicked;
}
