// Stands in for the Spine runtime (Spine, Spine.Unity): no skeleton data, so an animation set on a track ends on the next frame and raises Complete (a looping one on every frame).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class TrackEntry
    {
        internal int TrackIndex;
        internal string AnimationName;
        internal bool Loop;
        internal int mSetFrame;
    }

    public class Skeleton
    {
        /// <summary>
        /// Empty in this stub, unlike Spine, whose SetToSetupPose puts every bone and slot back to
        /// the skeleton's setup pose.
        /// </summary>
        public void SetToSetupPose() { }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Complete;

        readonly Dictionary<int, TrackEntry> mTracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { TrackIndex = trackIndex, AnimationName = animationName, Loop = loop, mSetFrame = Time.frameCount };
            mTracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex) { mTracks.Remove(trackIndex); }

        internal void Update()
        {
            foreach (TrackEntry entry in new List<TrackEntry>(mTracks.Values))
            {
                if (entry.mSetFrame == Time.frameCount || mTracks.GetValueOrDefault(entry.TrackIndex) != entry)
                {
                    continue;
                }
                if (!entry.Loop)
                {
                    mTracks.Remove(entry.TrackIndex);
                }
                Complete?.Invoke(entry);
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        public Skeleton Skeleton { get; } = new Skeleton();
        public AnimationState AnimationState { get; } = new AnimationState();

        void Update() { AnimationState.Update(); }
    }
}
