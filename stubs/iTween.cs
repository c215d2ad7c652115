// Stand-in for iTween (tweening from a Hashtable of settings): ValueTo and MoveBy as the game calls them.
// Our own small stand-in written from how the game calls it, not the vendor's code.
using System;
using System.Collections;
using UnityEngine;

/// <summary>One running tween: a component on the target that advances in scaled time and removes itself when done.</summary>
public class iTween : MonoBehaviour
{
	public enum EaseType { linear, spring, easeOutSine }
	public enum LoopType { none }

	Hashtable _args;
	bool _bMove;
	float _fTime, _fDelay, _fElapsed;
	Vector3 _v3Moved;

	/// <summary>Sends "onupdate" with the eased value between "from" and "to" (float, Vector3 or Color) every frame.</summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, false); }

	/// <summary>Moves the target's transform by "amount" over "time".</summary>
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, true); }

	static void Launch(GameObject target, Hashtable args, bool move)
	{
		iTween t = target.AddComponent<iTween>();
		t._args = args;
		t._bMove = move;
		t._fTime = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		t._fDelay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
	}

	void Update()
	{
		_fElapsed += Time.deltaTime;
		if (_fElapsed < _fDelay)
			return;
		float t = _fTime <= 0f ? 1f : Mathf.Clamp01((_fElapsed - _fDelay) / _fTime);
		float e = Ease(Arg("easetype") is EaseType type ? type : EaseType.linear, t);
		if (_bMove)
		{
			Vector3 moved = (Vector3)_args["amount"] * e;
			transform.position += moved - _v3Moved;
			_v3Moved = moved;
		}
		else if (Arg("onupdate") is string method)
		{
			GameObject receiver = Arg("onupdatetarget") as GameObject ?? gameObject;
			receiver.SendMessage(method, Lerp(_args["from"], _args["to"], e));
		}
		if (t >= 1f)
			Destroy(this);
	}

	object Arg(string key) { return _args.ContainsKey(key) ? _args[key] : null; }

	static float Ease(EaseType type, float t)
	{
		if (t >= 1f) return 1f;
		switch (type)
		{
			case EaseType.spring: return 1f - (1f - t) * Mathf.Exp(-5f * t) * Mathf.Cos(3f * Mathf.PI * t);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			default: return t;
		}
	}

	static object Lerp(object from, object to, float e)
	{
		if (from is Vector3 a) return a + ((Vector3)to - a) * e;
		if (from is Color c)
		{
			Color d = (Color)to;
			return new Color(c.r + (d.r - c.r) * e, c.g + (d.g - c.g) * e, c.b + (d.b - c.b) * e, c.a + (d.a - c.a) * e);
		}
		float f = Convert.ToSingle(from);
		return f + (Convert.ToSingle(to) - f) * e;
	}
}
