// Stands in for Unity's UnityEvent and UnityAction: listeners added at run time, invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        /// <summary>
        /// Only the first matching entry is removed here, so a listener added twice still runs
        /// once. Unity's RemoveListener drops every entry with the same target and method.
        /// </summary>
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray()) a();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0);
        }
    }

    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        private readonly List<UnityAction<T0, T1, T2>> listeners = new List<UnityAction<T0, T1, T2>>();

        public void AddListener(UnityAction<T0, T1, T2> call) { listeners.Add(call); }

        public void RemoveListener(UnityAction<T0, T1, T2> call) { listeners.Remove(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (UnityAction<T0, T1, T2> a in listeners.ToArray()) a(arg0, arg1, arg2);
        }
    }
}
