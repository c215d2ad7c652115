/*
 * Plays show, hide and pressed animation clips through the sibling Animation component and audio
 * clips through the sibling AudioSource, with optional delays run as coroutines. One of the
 * InitComponents overloads must run before Show, Hide, Play, IsPlaying or the one-argument play
 * methods, because only they cache both components; they also turn off playOnAwake on the audio
 * source. ShowWithDelay and HideWithDelay wait _fShowDelay or _fHideDelay seconds and then call
 * the virtual Show or Hide, so subclasses that override those still get the delay.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (Animation), typeof (AudioSource))]
public class AudioVideoComponent : MonoBehaviour {

	//Animations:
	public eAnimationType _eAnimationType;
	public ElementAnimations _animations; 
	
	//Sounds:
	public ElementSounds _sounds;

	//Delay for show & hide
	public float _fShowDelay	= 1.0f;
	public float _fHideDelay	= 1.0f;
    /// <summary>
    /// When set, GetShowAnimationLenght returns _fShowDelayManual instead of the show clip's
    /// length.
    /// </summary>
    public bool _bManulShowDelay;

    public float _fShowDelayManual;

	//Components
	private Animation _animationSource;
	private AudioSource _audioSource;
	
	public void SetShowDelay(float _fDelay)
	{
		_fShowDelay = _fDelay;
	}
	
	public void SetHideDelay(float _fDelay)
	{
		_fHideDelay = _fDelay;
	}
	
	public virtual void Show()
	{
		PlayAnimationClipComponent(_animations._acShow);
	}
	
	public virtual void Hide()
	{
		PlayAnimationClipComponent(_animations._acHide);
	}
	
	//Functions for coroutine: Show & Hide
	public virtual void ShowWithDelay()
	{
		// Unity can't start a coroutine on an object that is inactive in the hierarchy, so in that
		// case nothing is started and no delayed Show follows.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(WaitToShow());
		}		
	}
	
	public void HideWithDelay()
	{
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(WaitToHide());
		}
	}

	public virtual IEnumerator WaitToShow()
	{
		// The delay is read when the coroutine starts, so a later SetShowDelay call does not
		// change a wait already running.
		yield return new WaitForSeconds(_fShowDelay);
		Show();
	}

	public virtual IEnumerator WaitToHide()
	{
		yield return new WaitForSeconds(_fHideDelay);
		Hide();
	}

	public virtual void Play()
	{
		 // Assigning the clip and then calling Play() with no name plays that clip as the default
		 // animation.
		 _animationSource.clip = _animations._acPressed;
		 _animationSource.Play();
	}

	public virtual void InitComponents()
	{
		_eAnimationType = eAnimationType._eUnityAnimation;
		
		_animationSource = GetComponent<Animation>();
		_audioSource = GetComponent<AudioSource>();
		
		if (_audioSource != null)
		{
			_audioSource.playOnAwake = false;
		}
	}

	public virtual void InitComponents(eAnimationType _eType)
	{
		_eAnimationType = _eType;
		
		_animationSource = GetComponent<Animation>();
		_audioSource = GetComponent<AudioSource>();
		
		if (_audioSource != null)
		{
			_audioSource.playOnAwake = false;
		}
	}

	public virtual void PlayAnimationClipComponent(AnimationClip _clip)
	{
		_animationSource.clip = _clip;
		_animationSource.Play();
	}

	public virtual void PlayscriptedAnimationClip(scriptAnimations _clip )
	{
		_clip.Play();
	}

	public virtual void PlayAnimationClipComponent(Animation _source, AnimationClip _clip)
	{
		_source.clip = _clip;
		_source.Play();
	}

	public virtual void PlayAudioClipComponent(AudioClip _clip)
	{	
		_audioSource.clip = _clip;
		_audioSource.Play();
	}
	
	public virtual void PlayAudioClipComponent(AudioSource _source, AudioClip _clip)
	{	
		_source.clip = _clip;
		_source.Play();
	}

	public float GetShowAnimationLenght()
	{
        if (_bManulShowDelay)
        {
            return _fShowDelayManual;
        }

        // Needs a show clip assigned; the result is the clip length in seconds.
        return _animations._acShow.length;
	}

	public float GetHideAnimationLenght()
	{
        return _animations._acHide.length;
	}

	public bool IsPlaying()
	{
		return _animationSource.isPlaying;
	}
}
