// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent and its listeners).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// This stub keeps only listeners added in code. Unity's UnityEvent also holds persistent
        /// listeners set in the inspector and calls them on Invoke.
        /// </summary>
        internal List<Delegate> _listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        protected void add(Delegate d)
        {
            _listeners.Add(d);
        }

        protected void remove(Delegate d)
        {
            _listeners.Remove(d);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            remove(call);
        }

        public void Invoke()
        {
            foreach (Delegate d in _listeners.ToArray())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in _listeners.ToArray())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
