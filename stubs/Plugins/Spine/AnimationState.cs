// Stand-in for the Spine runtime's AnimationState and TrackEntry: animations set on tracks, played
// over time, with a Complete event. The skeleton data here is blank, so every animation
// lasts zero seconds: it completes on the next update (and again on each update while it loops).
using System.Collections.Generic;

namespace Spine
{
	public class TrackEntry
	{
		public string AnimationName;
		public bool Loop;
		public float TrackTime;
		public float AnimationEnd;
		internal bool completed;
	}

	public class AnimationState
	{
		public delegate void TrackEntryDelegate (TrackEntry trackEntry);

		public event TrackEntryDelegate Complete;

		readonly List<TrackEntry> mTracks = new List<TrackEntry>();

		public TrackEntry GetCurrent (int trackIndex) { return trackIndex < mTracks.Count ? mTracks[trackIndex] : null; }

		public TrackEntry SetAnimation (int trackIndex, string animationName, bool loop)
		{
			while (mTracks.Count <= trackIndex) mTracks.Add(null);
			ClearTrack(trackIndex);
			TrackEntry entry = new TrackEntry { AnimationName = animationName, Loop = loop };
			mTracks[trackIndex] = entry;
			return entry;
		}

		public void ClearTrack (int trackIndex)
		{
			if (trackIndex < mTracks.Count) mTracks[trackIndex] = null;
		}

		/// <summary>
		/// Moves every track on by delta; a track that reaches its animation's end completes (once, or each loop).
		/// </summary>
		public void Update (float delta)
		{
			for (int i = 0; i < mTracks.Count; ++i)
			{
				TrackEntry entry = mTracks[i];
				if (entry == null) continue;
				float before = entry.TrackTime;
				entry.TrackTime += delta;
				bool complete = entry.Loop
					? (entry.AnimationEnd <= 0f || (int)(entry.TrackTime / entry.AnimationEnd) > (int)(before / entry.AnimationEnd))
					: (before <= entry.AnimationEnd && entry.TrackTime >= entry.AnimationEnd && !entry.completed);
				if (complete)
				{
					entry.completed = true;
					if (Complete != null) Complete(entry);
				}
			}
		}
	}
}
