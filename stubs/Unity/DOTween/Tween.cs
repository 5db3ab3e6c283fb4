// Stands in for the DOTween plug-in (DG.Tweening): tweens that interpolate a value over time on
// the frame loop, with loops and a completion callback, and sequences that drive tweens and
// callbacks placed on their own timeline.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal float elapsed;
        internal bool playing = true, started, completed, killed;
        internal TweenCallback onComplete;
        internal Object target;

        /// <summary>The number of loops (-1 for endless).</summary>
        public int Loops() { return loops; }

        internal bool TargetGone { get { return !(target is null) && target == null; } }

        internal float FullDuration
        {
            get { return duration <= 0 ? 0 : loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        /// <summary>Moves to the time `to` counted over all loops, applies the value, and runs
        /// OnComplete once the last loop ends.</summary>
        internal void Goto(float to)
        {
            if (!started) { started = true; Begin(); }
            float full = FullDuration;
            bool done = to >= full;
            elapsed = done ? full : to;
            int loop = done ? System.Math.Max(loops, 1) - 1 : (int)(to / duration);
            float local = done ? duration : to - loop * duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = duration - local;
            Apply(local, loop);
            if (done && !completed)
            {
                completed = true;
                DOTween.Call(onComplete);
            }
        }

        /// <summary>Takes the start value, when the tween first plays.</summary>
        internal abstract void Begin();

        /// <summary>Sets the value for time `local` within loop number `loop`.</summary>
        internal abstract void Apply(float local, int loop);
    }

    public class Tweener : Tween
    {
        private readonly System.Action begin;
        private readonly System.Action<float> apply;

        internal Tweener(Object target, float duration, System.Action begin, System.Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        internal override void Begin() { begin(); }

        internal override void Apply(float local, int loop) { apply(duration <= 0 ? 1 : local / duration); }
    }

    public class Sequence : Tween
    {
        private sealed class Entry
        {
            internal float at;
            internal Tween tween;
            internal TweenCallback callback;
            internal int firedLoop = -1;
        }

        private readonly List<Entry> entries = new List<Entry>();

        internal Sequence() { }

        /// <summary>Plays the tween after everything already in the sequence.</summary>
        public Sequence Append(Tween t) { return Insert(duration, t); }

        /// <summary>Plays the tween from time `atPosition` of the sequence.</summary>
        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Remove(t);
            entries.Add(new Entry { at = atPosition, tween = t });
            duration = System.Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        /// <summary>Calls the callback once the sequence reaches its current end.</summary>
        public Sequence AppendCallback(TweenCallback callback)
        {
            entries.Add(new Entry { at = duration, callback = callback });
            return this;
        }

        internal override void Begin() { }

        internal override void Apply(float local, int loop)
        {
            foreach (Entry e in entries.ToArray())
            {
                if (e.tween != null)
                {
                    Tween t = e.tween;
                    if (t.killed) continue;
                    if (t.TargetGone) { t.killed = true; continue; }
                    if (local >= e.at || t.started) t.Goto(Mathf.Clamp(local - e.at, 0, t.FullDuration));
                }
                else if (local >= e.at && e.firedLoop != loop)
                {
                    e.firedLoop = loop;
                    DOTween.Call(e.callback);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>Calls action when the tween ends its last loop.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Plays the tween `loops` times (-1 for endless), Yoyo going back and forth.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>Stops the tween where it is.</summary>
        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }
    }
}
