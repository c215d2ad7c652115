// Stand-in for the Spine runtime (namespaces Spine and Spine.Unity): a skeleton animation whose animations are
// placeholders of a set length. Our own small stand-in written from how the game calls it, not the vendor's code.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	/// <summary>An animation playing on one track.</summary>
	public class TrackEntry
	{
		public int TrackIndex;
		public string AnimationName;
		public bool Loop;
		public float TrackTime;
	}

	/// <summary>The skeleton: only its skin is kept.</summary>
	public class Skeleton
	{
		public string SkinName;

		public void SetSkin(string skinName) { SkinName = skinName; }
	}

	/// <summary>Tracks of playing animations; Complete is raised each time one reaches its end.</summary>
	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);
		public event TrackEntryDelegate Complete;
		readonly SortedDictionary<int, TrackEntry> _tracks = new SortedDictionary<int, TrackEntry>();

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			return _tracks[trackIndex] = new TrackEntry { TrackIndex = trackIndex, AnimationName = animationName, Loop = loop };
		}

		/// <summary>Advances every track by delta seconds; an animation lasts length seconds.</summary>
		internal void Update(float delta, float length)
		{
			foreach (TrackEntry entry in new List<TrackEntry>(_tracks.Values))
			{
				entry.TrackTime += delta;
				if (entry.TrackTime < length)
					continue;
				if (entry.Loop)
					entry.TrackTime -= length;
				else if (_tracks.TryGetValue(entry.TrackIndex, out TrackEntry current) && current == entry)
					_tracks.Remove(entry.TrackIndex);
				Complete?.Invoke(entry);
			}
		}
	}
}

namespace Spine.Unity
{
	/// <summary>Plays Spine animations in scaled time times timeScale. AnimationName (with loop) plays on track 0 from Start.</summary>
	public class SkeletonAnimation : MonoBehaviour
	{
		public string AnimationName;
		public bool loop;
		public float timeScale = 1f;
		/// <summary>Stand-in's own setting: the length of every placeholder animation, in seconds.</summary>
		public float animationLength = 1f;
		Skeleton _skeleton;
		AnimationState _state;

		public Skeleton skeleton { get { return _skeleton ?? (_skeleton = new Skeleton()); } }
		public AnimationState state { get { return _state ?? (_state = new AnimationState()); } }
		public AnimationState AnimationState { get { return state; } }

		void Start()
		{
			if (!string.IsNullOrEmpty(AnimationName))
				state.SetAnimation(0, AnimationName, loop);
		}

		void Update()
		{
			state.Update(Time.deltaTime * timeScale, animationLength);
		}
	}
}
