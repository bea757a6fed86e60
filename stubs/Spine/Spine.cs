// Stand-in for the Spine runtime (Spine): skeleton data read from the exported JSON (size, animations with their durations and events, skins),
// and an AnimationState that runs track entries on time (queues, delays, loops, empty animations) and fires Complete and Event.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Spine
{
    public class Event
    {
        public readonly string Name;
        public readonly float Time;
        public string stringValue;
        public Event(float time, string name) { Time = time; Name = name; }
    }

    public class Animation
    {
        internal string name;
        internal float duration;
        internal readonly List<Event> events = new List<Event>();
        public Animation(string name, float duration) { this.name = name; this.duration = duration; }
        public string Name { get { return name; } }
        public float Duration { get { return duration; } set { duration = value; } }
    }

    public class Skin
    {
        public string Name { get; private set; }
        public Skin(string name) { Name = name; }
    }

    /// <summary>The skeleton's setup data. Data with no animations at all (a blank asset) makes any asked-for animation, one second long.</summary>
    public class SkeletonData
    {
        public string Name;
        public float X, Y, Width, Height;
        internal readonly List<Animation> animations = new List<Animation>();
        internal readonly List<Skin> skins = new List<Skin>();
        internal bool blank = true;

        public List<Animation> Animations { get { return animations; } }

        public Animation FindAnimation(string animationName)
        {
            var found = animations.Find(a => a.name == animationName);
            if (found == null && blank) { found = new Animation(animationName, 1f); animations.Add(found); }
            return found;
        }

        public Skin FindSkin(string skinName)
        {
            var found = skins.Find(s => s.Name == skinName);
            if (found == null && blank) { found = new Skin(skinName); skins.Add(found); }
            return found;
        }

        /// <summary>Reads Spine's JSON export; positions and durations are multiplied by scale where they are lengths.</summary>
        public static SkeletonData FromJson(string json, float scale)
        {
            var data = new SkeletonData();
            if (string.IsNullOrEmpty(json)) return data;
            var root = JObject.Parse(json);
            data.blank = false;
            var sk = root["skeleton"] as JObject;
            if (sk != null)
            {
                data.X = (float?)sk["x"] * scale ?? 0f; data.Y = (float?)sk["y"] * scale ?? 0f;
                data.Width = (float?)sk["width"] * scale ?? 0f; data.Height = (float?)sk["height"] * scale ?? 0f;
            }
            var skins = root["skins"];
            if (skins is JObject so) foreach (var p in so.Properties()) data.skins.Add(new Skin(p.Name));
            else if (skins is JArray sa) foreach (var s in sa) data.skins.Add(new Skin((string)s["name"]));
            var anims = root["animations"] as JObject;
            if (anims != null)
                foreach (var p in anims.Properties())
                {
                    var anim = new Animation(p.Name, MaxTime(p.Value));
                    if (p.Value["events"] is JArray evs)
                        foreach (var e in evs)
                            anim.events.Add(new Event((float?)e["time"] ?? 0f, (string)e["name"]) { stringValue = (string)e["string"] });
                    data.animations.Add(anim);
                }
            return data;
        }

        static float MaxTime(JToken t)
        {
            float max = 0f;
            if (t is JObject o)
                foreach (var p in o.Properties())
                    max = Math.Max(max, p.Name == "time" && p.Value.Type != JTokenType.Object ? (float)p.Value : MaxTime(p.Value));
            else if (t is JArray a)
                foreach (var i in a) max = Math.Max(max, MaxTime(i));
            return max;
        }
    }

    public class Skeleton
    {
        internal readonly SkeletonData data;
        public Skeleton(SkeletonData data) { this.data = data; }
        public SkeletonData Data { get { return data; } }
        internal Skin skin;
        public void SetSkin(Skin newSkin) { skin = newSkin; }
        public void SetSkin(string skinName)
        {
            Skin skin = data.FindSkin(skinName);
            if (skin == null) throw new ArgumentException("Skin not found: " + skinName, "skinName");
            SetSkin(skin);
        }
    }

    public class AnimationStateData
    {
        public SkeletonData SkeletonData { get; private set; }
        public float DefaultMix;
        public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }
    }

    public class TrackEntry
    {
        internal Animation animation;
        internal int trackIndex;
        internal bool loop;
        internal float delay, trackTime, trackLast = -1f, trackEnd = float.MaxValue, mixDuration;
        internal TrackEntry next;
        public Animation Animation { get { return animation; } }
        public int TrackIndex { get { return trackIndex; } }
        public bool Loop { get { return loop; } set { loop = value; } }
        public override string ToString() { return animation == null ? "<none>" : animation.name; }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        static readonly Animation EmptyAnimation = new Animation("<empty>", 0f);
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;
        public float TimeScale = 1f;
        public AnimationStateData Data { get; private set; }

        public AnimationState(AnimationStateData data) { Data = data; }

        public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = Data.SkeletonData.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");
            return SetAnimation(trackIndex, animation, loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            var entry = NewEntry(trackIndex, animation, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        /// <summary>Queues after the last entry; a delay of 0 or less counts from the previous entry's end, less the mix.</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            Animation animation = Data.SkeletonData.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");
            return AddAnimation(trackIndex, animation, loop, delay);
        }

        public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
        {
            var entry = NewEntry(trackIndex, animation, loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null) { entry.delay = Math.Max(0f, delay); SetCurrent(trackIndex, entry); return entry; }
            while (last.next != null) last = last.next;
            last.next = entry;
            if (delay <= 0f)
            {
                float duration = last.animation.duration;
                if (duration != 0f) delay += (last.loop ? duration * (1 + (int)(last.trackTime / duration)) : Math.Max(duration, last.trackTime)) - entry.mixDuration;
                else delay = last.trackTime;
            }
            entry.delay = Math.Max(0f, delay);
            return entry;
        }

        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            var entry = SetAnimation(trackIndex, EmptyAnimation, false);
            entry.mixDuration = mixDuration;
            entry.trackEnd = mixDuration;
            return entry;
        }

        public void SetEmptyAnimations(float mixDuration)
        {
            for (int i = 0; i < tracks.Count; i++) if (tracks[i] != null) SetEmptyAnimation(i, mixDuration);
        }


        /// <summary>Advances every track: fires events crossed, Complete at each end of the animation, then moves to the queued entry once its delay has passed.</summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null) continue;
                float step = delta;
                if (current.delay > 0f)
                {
                    current.delay -= step;
                    if (current.delay > 0f) continue;
                    step = -current.delay; current.delay = 0f;
                }
                current.trackTime += step;
                Fire(current);
                current.trackLast = current.trackTime;
                TrackEntry next = current.next;
                if (next != null && current.trackTime >= next.delay)
                {
                    float over = current.trackTime - next.delay;
                    next.delay = 0f;
                    SetCurrent(i, next);
                    next.trackTime = over;
                    Fire(next);
                    next.trackLast = next.trackTime;
                }
                else if (next == null && current.trackTime >= current.trackEnd) tracks[i] = null;
            }
        }

        void Fire(TrackEntry entry)
        {
            float duration = entry.animation.duration, last = entry.trackLast, now = entry.trackTime;
            foreach (var e in entry.animation.events)
            {
                bool crossed = duration > 0f && entry.loop
                    ? Math.Floor((now - e.Time) / duration) > Math.Floor((last - e.Time) / duration)
                    : last < e.Time && now >= e.Time;
                if (crossed && Event != null) Event(entry, e);
            }
            bool complete = entry.loop && duration > 0f
                ? Math.Floor(now / duration) > Math.Floor(Math.Max(0f, last) / duration)
                : last < duration && now >= duration;
            if (complete && Complete != null) Complete(entry);
        }

        TrackEntry NewEntry(int trackIndex, Animation animation, bool loop)
        {
            return new TrackEntry { animation = animation, trackIndex = trackIndex, loop = loop, mixDuration = Data.DefaultMix };
        }

        void SetCurrent(int index, TrackEntry entry)
        {
            while (tracks.Count <= index) tracks.Add(null);
            tracks[index] = entry;
        }
    }

    public class BoundingBoxAttachment
    {
        public float[] Vertices;
    }

    /// <summary>Bounds of the skeleton: its exported box (x, y, width, height) as one bounding-box polygon.</summary>
    public class SkeletonBounds
    {
        public float MinX, MinY, MaxX, MaxY;
        readonly List<BoundingBoxAttachment> boxes = new List<BoundingBoxAttachment>();

        public void Update(Skeleton skeleton, bool updateAabb)
        {
            boxes.Clear();
            SkeletonData d = skeleton.Data;
            // The updateAabb argument is ignored here and the box is always set from the exported
            // bounds, whereas the Spine runtime, when it is false, leaves the AABB spanning the
            // whole int range.
            MinX = d.X; MinY = d.Y; MaxX = d.X + d.Width; MaxY = d.Y + d.Height;
            if (d.Width > 0f && d.Height > 0f)
                boxes.Add(new BoundingBoxAttachment { Vertices = new[] { MinX, MinY, MaxX, MinY, MaxX, MaxY, MinX, MaxY } });
        }

        public bool AabbContainsPoint(float x, float y) { return x >= MinX && x <= MaxX && y >= MinY && y <= MaxY; }

        public bool AabbIntersectsSegment(float x1, float y1, float x2, float y2)
        {
            if ((x1 <= MinX && x2 <= MinX) || (y1 <= MinY && y2 <= MinY) || (x1 >= MaxX && x2 >= MaxX) || (y1 >= MaxY && y2 >= MaxY)) return false;
            float m = (y2 - y1) / (x2 - x1);
            float y = m * (MinX - x1) + y1;
            if (y > MinY && y < MaxY) return true;
            y = m * (MaxX - x1) + y1;
            if (y > MinY && y < MaxY) return true;
            float x = (MinY - y1) / m + x1;
            if (x > MinX && x < MaxX) return true;
            x = (MaxY - y1) / m + x1;
            return x > MinX && x < MaxX;
        }

        public BoundingBoxAttachment ContainsPoint(float x, float y)
        {
            foreach (var box in boxes) if (PolygonContains(box.Vertices, x, y)) return box;
            return null;
        }

        public BoundingBoxAttachment IntersectsSegment(float x1, float y1, float x2, float y2)
        {
            foreach (var box in boxes)
            {
                float[] v = box.Vertices;
                if (PolygonContains(v, x1, y1) || PolygonContains(v, x2, y2)) return box;
                for (int i = 0; i < v.Length; i += 2)
                {
                    int j = (i + 2) % v.Length;
                    if (SegmentsCross(x1, y1, x2, y2, v[i], v[i + 1], v[j], v[j + 1])) return box;
                }
            }
            return null;
        }

        static bool PolygonContains(float[] v, float x, float y)
        {
            bool inside = false;
            for (int i = 0, j = v.Length - 2; i < v.Length; j = i, i += 2)
                if ((v[i + 1] > y) != (v[j + 1] > y) && x < (v[j] - v[i]) * (y - v[i + 1]) / (v[j + 1] - v[i + 1]) + v[i]) inside = !inside;
            return inside;
        }

        static bool SegmentsCross(float ax, float ay, float bx, float by, float cx, float cy, float dx, float dy)
        {
            float d1 = (dx - cx) * (ay - cy) - (dy - cy) * (ax - cx), d2 = (dx - cx) * (by - cy) - (dy - cy) * (bx - cx);
            float d3 = (bx - ax) * (cy - ay) - (by - ay) * (cx - ax), d4 = (bx - ax) * (dy - ay) - (by - ay) * (dx - ax);
            return d1 * d2 < 0f && d3 * d4 < 0f;
        }
    }
}
