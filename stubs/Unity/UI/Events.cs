// Stands in for UnityEngine.Events (UnityAction, UnityEvent and its generic forms): listeners are really called.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    /// <summary>Keeps the runtime listeners; Invoke calls a snapshot so listeners may add or remove others.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// Only runtime listeners exist here; Unity's persistent listeners, set in the Inspector,
        /// have no counterpart.
        /// </summary>
        private readonly List<Delegate> calls = new List<Delegate>();

        protected void Add(Delegate d)
        {
            if (d != null)
            {
                calls.Add(d);
            }
        }

        protected void Remove(Delegate d)
        {
            calls.RemoveAll(c => c.Equals(d));
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        protected void Call<TD>(Action<TD> invoke) where TD : Delegate
        {
            foreach (TD d in calls.ToArray())
            {
                invoke(d);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { Call<UnityAction>(d => d()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { Call<UnityAction<T0>>(d => d(arg0)); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { Call<UnityAction<T0, T1>>(d => d(arg0, arg1)); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { Call<UnityAction<T0, T1, T2>>(d => d(arg0, arg1, arg2)); }
    }
}
