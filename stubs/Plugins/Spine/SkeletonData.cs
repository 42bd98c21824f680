// Stand-in for the Spine runtime's skeleton data: SkeletonData, Animation, its timelines, Event and
// EventData, read from the skeleton's JSON. Only key times and events are kept; nothing is posed or drawn.
using System;
using System.Collections.Generic;
using LitJson;

namespace Spine
{
    public class SkeletonData
    {
        internal readonly List<Animation> animations = new List<Animation>();
        internal readonly List<EventData> events = new List<EventData>();

        /// <summary>Null when no animation has that name.</summary>
        public Animation FindAnimation(string animationName)
        {
            // A null name finds nothing here and gives null, unlike the Spine runtime, which
            // throws ArgumentNullException for it.
            foreach (Animation animation in animations)
                if (animation.Name == animationName) return animation;
            return null;
        }

        internal EventData FindEvent(string eventName)
        {
            foreach (EventData eventData in events)
                if (eventData.Name == eventName) return eventData;
            return null;
        }
    }

    public class Animation
    {
        public string Name { get; private set; }
        /// <summary>The time of the last key of any timeline.</summary>
        public float Duration { get; private set; }
        public List<Timeline> Timelines { get; private set; }

        /// <summary>
        /// Name and timelines are not checked here, unlike the Spine runtime's Animation, which
        /// throws ArgumentNullException when either is null.
        /// </summary>
        internal Animation(string name, List<Timeline> timelines, float duration)
        {
            Name = name;
            Timelines = timelines;
            Duration = duration;
        }
    }

    public abstract class Timeline
    {
    }

    /// <summary>A bone, slot or draw-order timeline: only its key times are kept.</summary>
    public class PoseTimeline : Timeline
    {
        internal readonly float[] frames;

        internal PoseTimeline(float[] frames)
        {
            this.frames = frames;
        }
    }

    public class EventTimeline : Timeline
    {
        /// <summary>The keyed events in time order.</summary>
        public Event[] Events { get; private set; }

        internal EventTimeline(Event[] events)
        {
            Events = events;
        }
    }

    public class EventData
    {
        public string Name { get; private set; }
        internal int defaultInt;
        internal float defaultFloat;
        internal string defaultString;

        /// <summary>
        /// A null name is accepted here; the Spine runtime's EventData throws ArgumentNullException
        /// for it.
        /// </summary>
        public EventData(string name)
        {
            Name = name;
        }
    }

    public class Event
    {
        public EventData Data { get; private set; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }
        /// <summary>The key's time within its animation.</summary>
        internal float time;

        public Event(EventData data)
        {
            Data = data;
        }
    }

    /// <summary>
    /// Reads the parts of a skeleton JSON the stand-in keeps: "events" (name to default int, float
    /// and string) and "animations" (name to its timelines). Every array of keys under an animation
    /// ("bones", "slots", "drawOrder", ...) becomes one timeline; a key without "time" is at 0.
    /// </summary>
    internal static class SkeletonJsonReader
    {
        internal static SkeletonData Read(string json)
        {
            JsonData root = JsonMapper.ToObject(json);
            var skeletonData = new SkeletonData();
            if (root.ContainsKey("events") && root["events"] != null)
            {
                JsonData events = root["events"];
                foreach (string name in events.Keys)
                {
                    var eventData = new EventData(name);
                    eventData.defaultInt = (int)Number(events[name], "int", 0);
                    eventData.defaultFloat = Number(events[name], "float", 0);
                    eventData.defaultString = Text(events[name], "string", null);
                    skeletonData.events.Add(eventData);
                }
            }
            if (root.ContainsKey("animations") && root["animations"] != null)
            {
                JsonData animations = root["animations"];
                foreach (string name in animations.Keys)
                    skeletonData.animations.Add(ReadAnimation(name, animations[name], skeletonData));
            }
            return skeletonData;
        }

        static Animation ReadAnimation(string name, JsonData map, SkeletonData skeletonData)
        {
            var timelines = new List<Timeline>();
            float duration = 0;
            foreach (string section in map.Keys)
            {
                if (section != "events")
                {
                    ReadPoseTimelines(map[section], timelines, ref duration);
                    continue;
                }
                var events = new List<Event>();
                foreach (JsonData key in Keys(map[section]))
                {
                    string eventName = Text(key, "name", null);
                    EventData eventData = skeletonData.FindEvent(eventName);
                    if (eventData == null) throw new Exception("Event not found: " + eventName);
                    var e = new Event(eventData);
                    e.time = Number(key, "time", 0);
                    e.Int = (int)Number(key, "int", eventData.defaultInt);
                    e.Float = Number(key, "float", eventData.defaultFloat);
                    e.String = Text(key, "string", eventData.defaultString);
                    events.Add(e);
                    duration = Math.Max(duration, e.time);
                }
                timelines.Add(new EventTimeline(events.ToArray()));
            }
            return new Animation(name, timelines, duration);
        }

        static void ReadPoseTimelines(JsonData node, List<Timeline> timelines, ref float duration)
        {
            if (node == null) return;
            if (node.IsObject)
            {
                foreach (string name in node.Keys) ReadPoseTimelines(node[name], timelines, ref duration);
                return;
            }
            if (!node.IsArray) return;
            var frames = new List<float>();
            foreach (JsonData key in Keys(node))
            {
                float time = Number(key, "time", 0);
                frames.Add(time);
                duration = Math.Max(duration, time);
            }
            timelines.Add(new PoseTimeline(frames.ToArray()));
        }

        static IEnumerable<JsonData> Keys(JsonData array)
        {
            for (int i = 0; i < array.Count; i++) yield return array[i];
        }

        static float Number(JsonData map, string name, float defaultValue)
        {
            if (!map.IsObject || !map.ContainsKey(name) || map[name] == null) return defaultValue;
            JsonData value = map[name];
            if (value.IsInt) return (int)value;
            if (value.IsLong) return (long)value;
            if (value.IsDouble) return (float)(double)value;
            return defaultValue;
        }

        static string Text(JsonData map, string name, string defaultValue)
        {
            if (!map.IsObject || !map.ContainsKey(name) || map[name] == null) return defaultValue;
            return (string)map[name];
        }
    }
}
