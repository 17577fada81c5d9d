// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent listener lists (runtime listeners; Instantiate gives a clone an empty list, as Unity does).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        protected List<TAction> listeners = new List<TAction>();

        public void AddListener(TAction call) => listeners.Add(call);
        /// <summary>
        /// Drops one copy of a twice-added listener; Unity drops all.
        /// </summary>
        public void RemoveListener(TAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0)
        {
            foreach (var call in listeners.ToArray()) call(arg0);
        }
    }
}
