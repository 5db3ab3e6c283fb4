// Stands in for the DOTween plug-in (DG.Tweening): the tween manager the frame loop drives, the
// callback delegate and the option enums the scripts use.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public static class DOTween
    {
        private static readonly List<Tween> active = new List<Tween>();

        /// <summary>A new empty sequence; it plays from the next frame.</summary>
        public static Sequence Sequence() { return Add(new Sequence()); }

        internal static T Add<T>(T tween) where T : Tween
        {
            active.Add(tween);
            return tween;
        }

        /// <summary>Takes a tween out of the frame loop because a sequence drives it now.</summary>
        internal static void Remove(Tween tween) { active.Remove(tween); }

        /// <summary>Advances every playing tween by deltaTime; EngineLoop.Step calls it once a frame.</summary>
        internal static void Update(float deltaTime)
        {
            foreach (Tween t in active.ToArray())
            {
                if (t.killed) continue;
                if (t.TargetGone) { t.killed = true; continue; }
                if (!t.playing) continue;
                t.Goto(t.elapsed + deltaTime);
                if (t.completed) t.killed = true;
            }
            active.RemoveAll(t => t.killed);
        }

        /// <summary>Forgets every tween; EngineLoop.Reset calls it.</summary>
        internal static void Clear() { active.Clear(); }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
