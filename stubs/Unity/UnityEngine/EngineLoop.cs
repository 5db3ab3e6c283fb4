// Stands in for Unity's player loop: the host calls Step once a frame; it runs the messages posted
// from other threads, Start, Update, coroutines, Invoke, LateUpdate, end-of-frame coroutines, then
// the destructions that are due. Everything runs on the host's thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        private static readonly System.Collections.Concurrent.ConcurrentQueue<Action> posted = new System.Collections.Concurrent.ConcurrentQueue<Action>();
        [ThreadStatic] internal static bool MakingAsset;

        /// <summary>Exceptions that scripts threw into the loop, as Unity logs them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal sealed class Invocation
        {
            internal readonly MonoBehaviour target;
            internal readonly string method;
            internal readonly float at;

            internal Invocation(MonoBehaviour target, string method, float at) { this.target = target; this.method = method; this.at = at; }
        }

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            SceneManagement.SceneManager.LoadPending();
            while (posted.TryDequeue(out Action post)) post();

            MonoBehaviour[] live = Behaviours();
            foreach (MonoBehaviour b in live)
                if (Live(b) && !b.started) { b.started = true; Message(b, "Start"); }
            foreach (MonoBehaviour b in live) if (Live(b) && b.started) Message(b, "Update");
            DG.Tweening.DOTween.Update(deltaTime);
            foreach (Coroutine c in coroutines.ToArray()) if (c.owner != null && c.Ready(false)) c.Advance();
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.at > Time.time) continue;
                invokes.Remove(i);
                if (Live(i.target)) i.target.SendMessage(i.method);
            }
            foreach (MonoBehaviour b in live) if (Live(b) && b.started) Message(b, "LateUpdate");
            foreach (Coroutine c in coroutines.ToArray()) if (c.owner != null && c.Ready(true)) c.Advance();
            coroutines.RemoveAll(c => c.done);

            foreach (var d in destroys.ToArray())
            {
                if (d.Value > Time.time) continue;
                destroys.Remove(d);
                d.Key.DestroyNow();
            }
        }

        /// <summary>Destroys every object and clears time, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray()) root.DestroyNow();
            roots.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            Errors.Clear();
            posted.Clear();
            DG.Tweening.DOTween.Clear();
            Time.time = 0;
            Application.QuitRequested = false;
            Time.frameCount = 0;
            SceneManagement.SceneManager.Reset();
        }

        /// <summary>The objects at the root of the scene, for the host to list.</summary>
        public static GameObject[] Roots { get { return roots.Where(r => r != null).ToArray(); } }

        private static bool Live(MonoBehaviour b) { return b != null && b.enabled && b.gameObject.activeInHierarchy; }

        private static MonoBehaviour[] Behaviours()
        {
            var found = new List<MonoBehaviour>();
            foreach (GameObject root in roots.ToArray()) found.AddRange(root.GetComponentsInChildren<MonoBehaviour>());
            return found.ToArray();
        }

        /// <summary>Queues work from any thread (the phone's answers) to run on the frame loop at the
        /// start of the next frame.</summary>
        public static void Post(Action action) { posted.Enqueue(action); }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static IDisposable AssetScope() { return new Scope(); }

        private sealed class Scope : IDisposable
        {
            private readonly bool before = MakingAsset;

            public Scope() { MakingAsset = true; }

            public void Dispose() { MakingAsset = before; }
        }

        /// <summary>Calls a lifecycle message if the behaviour's class declares it.</summary>
        internal static void Message(MonoBehaviour b, string name)
        {
            string key = b.GetType().FullName + "." + name;
            if (!messages.TryGetValue(key, out MethodInfo m))
            {
                m = GameObject.FindMethod(b.GetType(), name);
                if (m != null && m.GetParameters().Length != 0) m = null;
                messages[key] = m;
            }
            if (m == null) return;
            if (m.ReturnType == typeof(System.Collections.IEnumerator))
            {
                if (b.gameObject.activeInHierarchy) b.StartCoroutine((System.Collections.IEnumerator)Call(b, m, null));
                return;
            }
            Call(b, m, null);
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }

        public static int frameCount { get; internal set; }

        /// <summary>
        /// Game time here, advanced only by the deltaTime the host passes to Step; Unity's
        /// realtimeSinceStartup is wall-clock time that keeps running when game time is paused or
        /// scaled.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
    }
}
