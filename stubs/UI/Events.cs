// Stand-in for Unity's UnityEngine.Events: UnityAction and UnityEvent with run-time listeners.
// Listeners added with AddListener are not serialized, so Instantiate gives a copy with none (as in Unity,
// where only the Inspector's persistent calls are copied; those do not exist here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> m_Calls;

        private List<Delegate> calls
        {
            get { if (m_Calls == null) m_Calls = new List<Delegate>(); return m_Calls; }
        }

        protected void AddCall(Delegate call)
        {
            if (call == null) throw new ArgumentNullException("call");
            calls.Add(call);
        }

        // The listeners to call now: a snapshot, so listeners may add or remove listeners while being invoked.
        // Like Unity, a listener whose target is a destroyed UnityEngine.Object is skipped.
        protected List<Delegate> PrepareInvoke()
        {
            List<Delegate> run = new List<Delegate>(calls.Count);
            foreach (Delegate d in calls)
            {
                UnityEngine.Object target = d.Target as UnityEngine.Object;
                if (ReferenceEquals(target, null) || target != null) run.Add(d);
            }
            return run;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }

        public void Invoke()
        {
            foreach (Delegate d in PrepareInvoke()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in PrepareInvoke()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
