// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the component model, enabled -> OnEnable/OnDisable,
// coroutines (StartCoroutine/StopCoroutine) and Invoke, run by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken, enabledCalled, started;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public bool CompareTag(string t) { return owner.CompareTag(t); }

        /// <summary>
        /// Unity's Component also has GetComponent(Type), GetComponents&lt;T&gt;,
        /// GetComponentsInParent and a tag property, which this stub does not offer.
        /// </summary>
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (owner != null) EngineLoop.Refresh(this);
            }
        }

        public bool isActiveAndEnabled { get { return enabledCalled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        // Coroutines: run at once up to the first yield, then stepped by the frame loop.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = FindMethod(GetType(), methodName, 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var c = StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { null }));
            if (c != null) c.methodName = methodName;
            return c;
        }

        public void StopCoroutine(IEnumerator routine) { Coroutine.Stop(this, c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { Coroutine.Stop(this, c => c == routine); }
        public void StopCoroutine(string methodName) { Coroutine.Stop(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { Coroutine.Stop(this, c => true); }

        // Invoke: calls a method by name after a delay in scaled seconds.
        public void Invoke(string methodName, float time)
        {
            // Unity also has InvokeRepeating, IsInvoking and a CancelInvoke with no arguments;
            // this stub has only this one-shot Invoke and CancelInvoke by method name.
            EngineLoop.invokes.Add(new EngineLoop.Invocation { target = this, method = methodName, due = Time.time + time });
        }

        public void CancelInvoke(string methodName) { EngineLoop.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName); }

        // The most-derived method of that name, whatever its visibility, taking at most maxParameters arguments.
        internal static MethodInfo FindMethod(Type type, string methodName, int maxParameters)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == methodName && m.GetParameters().Length <= maxParameters) return m;
            return null;
        }
    }
}
