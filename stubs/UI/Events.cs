// Stand-in for Unity's UnityEngine.Events: UnityAction and UnityEvent with run-time listeners and the Inspector's
// persistent calls (a target's method, with no argument or an Object one), added by UnityEditor.Events.UnityEventTools.
// Listeners added with AddListener are not serialized, so Instantiate gives a copy with none; the persistent calls are,
// so a copy keeps them, their target and argument remapped to the copy's own objects (as in Unity).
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
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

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

        // The persistent calls, run before the listeners as in Unity (a destroyed target is skipped).
        protected void InvokePersistentCalls()
        {
            foreach (PersistentCall p in m_PersistentCalls)
            {
                if (p.target == null) continue;
                System.Reflection.MethodInfo method = p.target.GetType().GetMethod(p.methodName);
                method.Invoke(p.target, method.GetParameters().Length == 0 ? null : new object[] { p.argument });
            }
        }
    }

    [Serializable]
    internal class PersistentCall
    {
        public UnityEngine.Object target;
        public string methodName;
        public UnityEngine.Object argument;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }

        public void Invoke()
        {
            InvokePersistentCalls();
            foreach (Delegate d in PrepareInvoke()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistentCalls();
            foreach (Delegate d in PrepareInvoke()) ((UnityAction<T0>)d)(arg0);
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    // What the Inspector does when a method (with no argument, or taking an Object, the argument set) is picked for an event.
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.m_PersistentCalls.Add(new PersistentCall { target = (UnityEngine.Object)call.Target, methodName = call.Method.Name });
        }

        public static void AddObjectPersistentListener<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument) where T : UnityEngine.Object
        {
            unityEvent.m_PersistentCalls.Add(new PersistentCall { target = (UnityEngine.Object)call.Target, methodName = call.Method.Name, argument = argument });
        }
    }
}
