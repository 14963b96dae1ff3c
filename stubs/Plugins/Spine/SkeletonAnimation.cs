// Stand-in for Spine's SkeletonAnimation (Spine.Unity): a skeleton whose AnimationState is moved on
// each frame; AnimationName plays an animation on track 0 (looping when loop is set).
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		public bool loop;

		[SerializeField] string _animationName;

		AnimationState mState;

		public AnimationState AnimationState
		{
			get { if (mState == null) Initialize(false); return mState; }
		}

		public string AnimationName
		{
			get
			{
				TrackEntry entry = mState != null ? mState.GetCurrent(0) : null;
				return entry != null ? entry.AnimationName : null;
			}
			set
			{
				if (mState == null) Initialize(false);
				_animationName = value;
				if (string.IsNullOrEmpty(value)) mState.ClearTrack(0);
				else mState.SetAnimation(0, value, loop);
			}
		}

		/// <summary>
		/// Builds the skeleton's animation state; with overwrite, a new one replaces the old (its handlers dropped).
		/// </summary>
		public void Initialize (bool overwrite)
		{
			if (mState != null && !overwrite) return;
			mState = new AnimationState();
			if (!string.IsNullOrEmpty(_animationName)) mState.SetAnimation(0, _animationName, loop);
		}

		void Awake () { Initialize(false); }

		void Update ()
		{
			if (mState != null) mState.Update(Time.deltaTime);
		}
	}
}
