using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the application scenes: shows and hides itself with its own clips and sounds and staggers
/// the registered elements. _eScene and the parent fields are set in the Inspector and give the back path.
/// </summary>
public class Scene : MonoBehaviour
{
	public AppController _appController;

	[Header("Back path")]
	public eScenes _eScene;
	public eScenes _eParentScene;
	/// <summary>
	/// Parent while a game runs behind (ScenesController._bSceneGame), e.g. the pause for Instructions and About.
	/// _eSceneEmpty means the same as _eParentScene.
	/// </summary>
	public eScenes _eParentSceneInGame;

	public SceneAnimations _animations = new SceneAnimations();
	public SceneSounds _sounds = new SceneSounds();

	/// <summary>
	/// Seconds between the show (or hide) starts of two registered elements.
	/// </summary>
	public float _fElementsDelayStep = 0.1f;

	private List<AudioVideoComponent> _alElements = new List<AudioVideoComponent>();
	private Animation _animation;
	private AudioSource _audioSource;
	private bool _bReverse;
	private float _fShowEndTime;

	public virtual void Init(AppController _controller)
	{
		_appController = _controller;
		_animation = GetComponent<Animation>();
		_audioSource = GetComponent<AudioSource>();
	}

	public AppController GetApplicationController()
	{
		return _appController;
	}

	public void Activate()
	{
		gameObject.SetActive(true);
	}

	public void Deactivate()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Plays the scene's show clip and sound; subclasses activate first and show their elements after.
	/// </summary>
	public virtual void Show()
	{
		_fShowEndTime = Time.time + GetShowTime();
		playClip(_animations._acShow);
		playSound(_sounds._acShow);
	}

	public virtual void Hide()
	{
		playClip(_animations._acHide);
		playSound(_sounds._acHide);
	}

	/// <summary>
	/// Activates the scene at once and shows it after the delay; ShowInProgress is true until the show ends.
	/// </summary>
	public virtual void ShowWithDealey(float _fDelay)
	{
		Activate();
		_fShowEndTime = Time.time + _fDelay + GetShowTime();
		StartCoroutine(waitToShow(_fDelay));
	}

	private IEnumerator waitToShow(float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay);
		Show();
	}

	/// <summary>
	/// Hides after the delay, deactivates after the hide time and shows the next scene, whose show pauses input.
	/// Run it on an object that stays active (ScenesController starts it).
	/// </summary>
	public IEnumerator HideWithDelay(float _fDelay, Scene _scrNext)
	{
		yield return new WaitForSeconds(_fDelay);
		Hide();
		yield return new WaitForSeconds(GetHideTime());
		_scrNext.Show();
		_appController.StartCoroutine(_appController.PauseInput(_scrNext.GetShowTime()));
		Deactivate();
	}

	/// <summary>
	/// The deactivation waits on the AppController, because a coroutine stops with its own object.
	/// </summary>
	public void HideAndDeactivate()
	{
		Hide();
		_appController.StartCoroutine(deactivateWithDelay(GetHideTime()));
	}

	private IEnumerator deactivateWithDelay(float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay);
		Deactivate();
	}

	public bool ShowInProgress()
	{
		return Time.time < _fShowEndTime;
	}

	/// <summary>
	/// The scene's show clip or its last element's show end, whichever is later.
	/// </summary>
	public float GetShowTime()
	{
		float _fTime = clipLength(_animations._acShow);
		foreach (AudioVideoComponent _scrElement in _alElements)
		{
			_fTime = Mathf.Max(_fTime, _scrElement._fShowDelay + _scrElement.GetShowAnimationLenght());
		}
		return _fTime;
	}

	public float GetHideTime()
	{
		float _fTime = clipLength(_animations._acHide);
		foreach (AudioVideoComponent _scrElement in _alElements)
		{
			_fTime = Mathf.Max(_fTime, _scrElement._fHideDelay + _scrElement.GetHideAnimationLenght());
		}
		return _fTime;
	}

	public eScenes GetScene()
	{
		return _eScene;
	}

	public eScenes GetParentScene()
	{
		if (_eParentSceneInGame != eScenes._eSceneEmpty && _appController.GetSceneController()._bSceneGame)
		{
			return _eParentSceneInGame;
		}
		return _eParentScene;
	}

	public virtual void SetPositions(float x)
	{
		transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
	}

	public virtual void FreeMemory()
	{
	}

	public void SetReverseAnimation(bool _bEnable)
	{
		_bReverse = _bEnable;
	}

	public bool IsReverse()
	{
		return _bReverse;
	}

	public void RegisterAnimationElement(AudioVideoComponent _scrElement)
	{
		_alElements.Add(_scrElement);
	}

	/// <summary>
	/// Elements show one after another in registration order.
	/// </summary>
	public void AutoSetShowElementsDelay()
	{
		for (int _i = 0; _i < _alElements.Count; _i++)
		{
			_alElements[_i].SetShowDelay(_i * _fElementsDelayStep);
		}
	}

	/// <summary>
	/// Elements hide in registration order, or in the reverse order.
	/// </summary>
	public void AutoSetHideElementsDelay(bool _bReverseOrder)
	{
		for (int _i = 0; _i < _alElements.Count; _i++)
		{
			int _iOrder = _bReverseOrder ? _alElements.Count - 1 - _i : _i;
			_alElements[_i].SetHideDelay(_iOrder * _fElementsDelayStep);
		}
	}

	public void ShowAllElements()
	{
		foreach (AudioVideoComponent _scrElement in _alElements)
		{
			_scrElement.ShowWithDelay();
		}
	}

	public void HideAllElements()
	{
		foreach (AudioVideoComponent _scrElement in _alElements)
		{
			_scrElement.HideWithDelay();
		}
	}

	private void playClip(AnimationClip _clip)
	{
		if (_clip == null) return;
		_animation.clip = _clip;
		_animation.Play();
	}

	private void playSound(AudioClip _clip)
	{
		if (_clip == null || !_appController.IsEnableMusic()) return;
		_audioSource.clip = _clip;
		_audioSource.Play();
	}

	private static float clipLength(AnimationClip _clip)
	{
		return _clip != null ? _clip.length : 0f;
	}
}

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
