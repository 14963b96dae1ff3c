// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): lifecycle messages found by reflection
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines and Invoke.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_OnEnableCalled;

        public bool useGUILayout { get; set; }

        public static void print(object message) { Debug.Log(message); }

        // Awake once active; OnEnable/OnDisable as active-and-enabled changes; coroutines stop when inactive
        internal void SyncState()
        {
            if (m_Destroyed || m_GameObject == null || m_GameObject.m_IsAsset) return;
            bool active = m_GameObject.activeInHierarchy;
            if (active && !m_Awoken)
            {
                m_Awoken = true;
                PlayerLoop.CallMessage(this, "Awake");
                if (m_Destroyed || m_GameObject == null) return;
                active = m_GameObject.activeInHierarchy;
            }
            bool on = active && enabled;
            if (on && !m_OnEnableCalled)
            {
                m_OnEnableCalled = true;
                PlayerLoop.CallMessage(this, "OnEnable");
            }
            else if (!on && m_OnEnableCalled)
            {
                m_OnEnableCalled = false;
                PlayerLoop.CallMessage(this, "OnDisable");
            }
            if (!active) PlayerLoop.StopCoroutines(this, null);
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            if (m_OnEnableCalled)
            {
                m_OnEnableCalled = false;
                PlayerLoop.CallMessage(this, "OnDisable");
            }
            if (m_Awoken) PlayerLoop.CallMessage(this, "OnDestroy");
            PlayerLoop.StopCoroutines(this, null);
            PlayerLoop.CancelInvokes(this, null);
            base.DestroyNow();
            PlayerLoop.UnregisterBehaviour(this);
        }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return PlayerLoop.StartCoroutine(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = PlayerLoop.FindMethod(GetType(), methodName, value);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            IEnumerator routine = r as IEnumerator;
            if (routine == null) return null;
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return PlayerLoop.StartCoroutine(this, routine, methodName);
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public void StopCoroutine(IEnumerator routine) { PlayerLoop.StopCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { PlayerLoop.StopCoroutine(this, routine); }
        public void StopCoroutine(string methodName) { PlayerLoop.StopCoroutines(this, methodName); }
        public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this, null); }

        // ---- Invoke ----

        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }
        /// <summary>
        /// A repeatRate of zero or less makes this run once here; Unity rejects such a rate with an
        /// exception.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { PlayerLoop.CancelInvokes(this, null); }
        public void CancelInvoke(string methodName) { PlayerLoop.CancelInvokes(this, methodName); }
        public bool IsInvoking() { return PlayerLoop.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return PlayerLoop.IsInvoking(this, methodName); }
    }
}
