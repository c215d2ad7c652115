// Stand-in for Lean Touch (namespace Lean.Touch): fingers read from UnityEngine.Input, and the tap and swipe
// events the game listens to. Our own small stand-in written from how the game calls it, not the vendor's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
	/// <summary>One finger (a touch, or the mouse as finger 0) from press to release.</summary>
	public class LeanFinger
	{
		public int Index;
		public float Age;
		public bool Set, LastSet;
		public Vector2 StartScreenPosition, ScreenPosition;

		public bool Down { get { return Set && !LastSet; } }
		public bool Up { get { return !Set && LastSet; } }
		public Vector2 SwipeScreenDelta { get { return ScreenPosition - StartScreenPosition; } }
	}

	/// <summary>Reads Input each frame; a finger released within TapThreshold s having moved less than TapPixels is a tap,
	/// one released within SwipeThreshold s having moved more than SwipePixels is a swipe.</summary>
	public class LeanTouch : MonoBehaviour
	{
		public static event Action<LeanFinger> OnFingerTap, OnFingerSwipe;
		public static readonly List<LeanFinger> Fingers = new List<LeanFinger>();
		public float TapThreshold = 0.3f, TapPixels = 20f, SwipeThreshold = 0.5f, SwipePixels = 50f;

		/// <summary>Fingers down or released this frame (none unless there are requiredFingerCount of them, when that is set).</summary>
		public static List<LeanFinger> GetFingers(bool ignoreIfStartedOverGui, int requiredFingerCount = 0, object requiredSelectable = null)
		{
			List<LeanFinger> fingers = new List<LeanFinger>(Fingers);
			if (requiredFingerCount > 0 && fingers.Count != requiredFingerCount)
				fingers.Clear();
			return fingers;
		}

		void OnEnable() { Fingers.Clear(); }

		void Update()
		{
			Fingers.RemoveAll(f => !f.Set);
			foreach (LeanFinger f in Fingers) { f.LastSet = f.Set; f.Set = false; f.Age += Time.unscaledDeltaTime; }
			if (Input.touchCount > 0)
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					UnityEngine.Touch t = Input.GetTouch(i);
					if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
						Press(t.fingerId, t.position);
				}
			}
			else if (Input.GetMouseButton(0))
				Press(0, new Vector2(Input.mousePosition.x, Input.mousePosition.y));
			foreach (LeanFinger f in Fingers.ToArray())
			{
				if (!f.Up)
					continue;
				float moved = f.SwipeScreenDelta.magnitude;
				if (f.Age <= TapThreshold && moved < TapPixels)
					OnFingerTap?.Invoke(f);
				if (f.Age <= SwipeThreshold && moved > SwipePixels)
					OnFingerSwipe?.Invoke(f);
			}
		}

		static void Press(int index, Vector2 position)
		{
			LeanFinger f = Fingers.Find(x => x.Index == index);
			if (f == null)
				Fingers.Add(f = new LeanFinger { Index = index, StartScreenPosition = position });
			f.Set = true;
			f.ScreenPosition = position;
		}
	}
}
