// Stand-in for the Spine runtime's AnimationStateData, AnimationState and TrackEntry: tracks play
// animations as time advances, raising Start, End, Event and Complete. Mixing poses nothing, so mix
// durations are only kept.
using System;
using System.Collections.Generic;

namespace Spine
{
    public delegate void TrackDelegate(AnimationState state, int trackIndex);
    public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
    public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

    public class AnimationStateData
    {
        readonly Dictionary<KeyValuePair<Animation, Animation>, float> mixes = new Dictionary<KeyValuePair<Animation, Animation>, float>();

        public SkeletonData SkeletonData { get; private set; }
        /// <summary>The mix duration of any pair without one of its own.</summary>
        public float DefaultMix { get; set; }

        public AnimationStateData(SkeletonData skeletonData)
        {
            if (skeletonData == null) throw new ArgumentNullException("skeletonData");
            SkeletonData = skeletonData;
        }

        public void SetMix(string fromName, string toName, float duration)
        {
            Animation from = SkeletonData.FindAnimation(fromName);
            if (from == null) throw new ArgumentException("Animation not found: " + fromName);
            Animation to = SkeletonData.FindAnimation(toName);
            if (to == null) throw new ArgumentException("Animation not found: " + toName);
            SetMix(from, to, duration);
        }

        public void SetMix(Animation from, Animation to, float duration)
        {
            if (from == null) throw new ArgumentNullException("from");
            if (to == null) throw new ArgumentNullException("to");
            mixes[new KeyValuePair<Animation, Animation>(from, to)] = duration;
        }

        public float GetMix(Animation from, Animation to)
        {
            float duration;
            if (from != null && to != null && mixes.TryGetValue(new KeyValuePair<Animation, Animation>(from, to), out duration))
                return duration;
            return DefaultMix;
        }
    }

    public class TrackEntry
    {
        public Animation Animation { get; private set; }
        internal readonly bool loop;
        internal float time;
        /// <summary>The time of the last Apply; below zero until the first, so keys at 0 fire then.</summary>
        internal float lastTime = -1;

        internal TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            this.loop = loop;
        }
    }

    public class AnimationState
    {
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationStateData Data { get; private set; }

        /// <summary>Raised when an animation is set on a track.</summary>
        public TrackDelegate Start;
        /// <summary>Raised when a track's animation is replaced or cleared.</summary>
        public TrackDelegate End;
        /// <summary>Raised for each keyed event the track time passes.</summary>
        public EventDelegate Event;
        /// <summary>Raised when the track time reaches the animation's end, once per loop.</summary>
        public CompleteDelegate Complete;

        public AnimationState(AnimationStateData data)
        {
            if (data == null) throw new ArgumentNullException("data");
            Data = data;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = Data.SkeletonData.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName);
            ClearTrack(trackIndex);
            while (tracks.Count <= trackIndex) tracks.Add(null);
            var entry = new TrackEntry(animation, loop);
            tracks[trackIndex] = entry;
            if (Start != null) Start(this, trackIndex);
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null) return;
            tracks[trackIndex] = null;
            if (End != null) End(this, trackIndex);
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
        }

        /// <summary>Advances every track's time; Apply raises what the time passed.</summary>
        public void Update(float delta)
        {
            foreach (TrackEntry entry in tracks)
                if (entry != null) entry.time += delta;
        }

        /// <summary>
        /// Raises, in time order, the events and loop ends each track passed since the last Apply. A
        /// handler that replaces or clears the track stops what is left of it.
        /// </summary>
        public void Apply(Skeleton skeleton)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry == null) continue;
                float lastTime = entry.lastTime, time = entry.time, duration = entry.Animation.Duration;
                entry.lastTime = time;
                bool looping = entry.loop && duration > 0;
                int firstLoop = looping && lastTime > 0 ? (int)(lastTime / duration) : 0;
                int lastLoop = looping ? (int)(time / duration) : 0;
                for (int loop = firstLoop; loop <= lastLoop && tracks[i] == entry; loop++)
                {
                    float start = loop * duration;
                    foreach (Timeline timeline in entry.Animation.Timelines)
                    {
                        var eventTimeline = timeline as EventTimeline;
                        if (eventTimeline == null) continue;
                        foreach (Spine.Event e in eventTimeline.Events)
                        {
                            float at = start + e.time;
                            if (at <= lastTime || at > time) continue;
                            if (Event != null) Event(this, i, e);
                            if (tracks[i] != entry) break;
                        }
                        if (tracks[i] != entry) break;
                    }
                    float end = start + duration;
                    if (tracks[i] == entry && lastTime < end && end <= time && Complete != null)
                        Complete(this, i, loop + 1);
                }
            }
        }
    }
}
