// Stands in for Unity's Component, Behaviour and MonoBehaviour: the parts of a GameObject, with the
// lifecycle messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) called by
// reflection as Unity calls them, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public bool CompareTag(string t) { return gameObject.CompareTag(t); }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }

        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }

        internal virtual void RunAwakeAndEnable() { }

        internal virtual void RunDisable() { }

        internal virtual void RunOnDestroy() { }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            // Here, destroying a Transform destroys its whole GameObject. Unity refuses to destroy
            // a Transform component and logs an error telling the caller to destroy the GameObject
            // instead.
            if (this is Transform) { gameObject.DestroyNow(); return; }
            if (gameObject.activeInHierarchy) RunDisable();
            RunOnDestroy();
            gameObject.components.Remove(this);
            destroyed = true;
        }

        /// <summary>Copies what Instantiate copies: the serialized state, with references into the
        /// cloned tree pointed at their copies.</summary>
        internal virtual void CopyFieldsFrom(Component source, Dictionary<object, object> map)
        {
            bool engineType = GetType().Assembly == typeof(Component).Assembly;
            for (Type t = GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !Placeholder.IsSerialized(f)) continue;
                    if (f.IsInitOnly) continue;
                    f.SetValue(this, Remap(f.GetValue(source), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Events.UnityEventBase) return Activator.CreateInstance(value.GetType());
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Any other reference, such as an instance of a plain serializable class, is shared
            // between source and clone here. Unity's Instantiate gives the clone its own copy of
            // such an object.
            return value;
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (!gameObject.activeInHierarchy) return;
                if (value) RunAwakeAndEnable();
                else RunDisable();
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal override void RunAwakeAndEnable()
        {
            if (destroyed || gameObject.isAsset) return;
            if (!awoken)
            {
                awoken = true;
                EngineLoop.Message(this, "Awake");
            }
            if (enabled && !onEnabled && gameObject.activeInHierarchy && !destroyed)
            {
                onEnabled = true;
                EngineLoop.Message(this, "OnEnable");
            }
        }

        internal override void RunDisable()
        {
            if (onEnabled)
            {
                onEnabled = false;
                EngineLoop.Message(this, "OnDisable");
            }
            if (!gameObject.activeInHierarchy || destroyed) StopAllCoroutines();
        }

        internal override void RunOnDestroy()
        {
            StopAllCoroutines();
            if (awoken) EngineLoop.Message(this, "OnDestroy");
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = GameObject.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return StartCoroutine(routine, methodName);
        }

        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            coroutines.Add(c);
            EngineLoop.coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (c.root == routine) c.Stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (c.methodName == methodName) c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray()) c.Stop();
        }

        public void Invoke(string methodName, float time) { EngineLoop.invokes.Add(new EngineLoop.Invocation(this, methodName, Time.time + time)); }

        public void CancelInvoke() { EngineLoop.invokes.RemoveAll(i => i.target == this); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get { return true; } }

        /// <summary>
        /// Progress is only ever 0 or 1 here. Unity reports in-between progress while an operation
        /// such as a download runs.
        /// </summary>
        public virtual float progress { get { return isDone ? 1f : 0f; } }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public virtual void Reset() { }
    }

    /// <summary>A running coroutine: a stack of enumerators and what its top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingFor;
        private int yieldFrame;
        private float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            root = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal bool WaitsForEndOfFrame { get { return waitingFor is WaitForEndOfFrame; } }

        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            switch (waitingFor)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= resumeAt;
                case Coroutine c: return !endOfFrame && c.done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame && Time.frameCount > yieldFrame;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(top is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = current;
                yieldFrame = Time.frameCount;
                if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
        }
    }
}
