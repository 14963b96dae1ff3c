// Stand-in for the Unity engine's player loop: the one static frame entry (PlayerLoop.Tick) that the
// player and the tests call. A frame: Start for new behaviours, Update, Invoke timers, coroutines,
// LateUpdate, end-of-frame coroutines, then the Destroy calls that are due.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> s_MethodCache = new Dictionary<string, MethodInfo>();

        sealed class InvokeEntry
        {
            public MonoBehaviour owner; public string method; public float time; public float repeat;
        }

        /// <summary>Runs one frame of deltaSeconds (scaled by Time.timeScale for the game clock).</summary>
        public static void Tick(float deltaSeconds)
        {
            Time.Advance(deltaSeconds);

            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || mb.m_Started || !mb.m_OnEnableCalled) continue;
                mb.m_Started = true;
                object r = CallMessage(mb, "Start");
                if (r is IEnumerator e && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e, null);
            }
            // In this stub no FixedUpdate step runs before Update, unlike Unity, which calls
            // FixedUpdate at a fixed time step, zero or more times per frame, before Update.
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Started && mb.m_OnEnableCalled) CallMessage(mb, "Update");

            RunInvokes();
            RunCoroutines(false);

            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Started && mb.m_OnEnableCalled) CallMessage(mb, "LateUpdate");

            RunCoroutines(true);
            RunDestroys();
        }

        // ---- registration ----

        internal static void RegisterGameObject(GameObject go) { s_GameObjects.Add(go); }
        internal static void UnregisterGameObject(GameObject go) { s_GameObjects.Remove(go); }
        internal static void RegisterBehaviour(MonoBehaviour mb) { if (!s_Behaviours.Contains(mb)) s_Behaviours.Add(mb); }
        internal static void UnregisterBehaviour(MonoBehaviour mb) { s_Behaviours.Remove(mb); }
        internal static GameObject[] AllGameObjects() { return s_GameObjects.ToArray(); }

        internal static void OnParentChanged(Transform t)
        {
            // root order follows s_GameObjects: a transform that becomes a root goes last
            GameObject go = t.gameObject;
            if (t.m_Parent == null && go != null && !go.m_IsAsset && s_GameObjects.Remove(go)) s_GameObjects.Add(go);
        }
        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (GameObject go in s_GameObjects)
            {
                if (go.m_Transform.m_Parent != null) continue;
                if (go.m_Transform == t) return i;
                i++;
            }
            return 0;
        }
        internal static void SetRootIndex(Transform t, int index)
        {
            GameObject me = t.gameObject;
            if (!s_GameObjects.Remove(me)) return;
            int i = 0;
            for (int k = 0; k < s_GameObjects.Count; k++)
            {
                if (s_GameObjects[k].m_Transform.m_Parent != null) continue;
                if (i == index) { s_GameObjects.Insert(k, me); return; }
                i++;
            }
            s_GameObjects.Add(me);
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c.m_Destroyed || !type.IsInstanceOfType(c)) continue;
                    if (!includeInactive && c is Behaviour b && !b.enabled) continue;
                    yield return c;
                }
            }
        }

        // ---- messages by reflection ----

        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            string key = type.FullName + "|" + name + "|" + (arg == null ? "" : arg.GetType().FullName);
            lock (s_MethodCache)
            {
                if (s_MethodCache.TryGetValue(key, out MethodInfo cached)) return cached;
            }
            // the most derived match wins; with no argument a parameterless method comes first
            MethodInfo oneArg = null, zeroArg = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) { if (zeroArg == null) zeroArg = m; }
                    else if (ps.Length == 1 && oneArg == null && (arg != null ? ps[0].ParameterType.IsInstanceOfType(arg) : !ps[0].ParameterType.IsValueType)) oneArg = m;
                }
            }
            MethodInfo found = arg == null ? (zeroArg ?? oneArg) : (oneArg ?? zeroArg);
            lock (s_MethodCache) s_MethodCache[key] = found;
            return found;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        internal static object CallMessage(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, null);
            if (m == null || m.GetParameters().Length != 0) return null;
            return Call(mb, m, null);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, object routineOrHandle)
        {
            if (routineOrHandle == null) return;
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (co.m_Owner == (object)owner && (co == routineOrHandle || co.m_Routine == routineOrHandle)) Finish(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (co.m_Owner == (object)owner && (methodName == null || co.m_MethodName == methodName)) Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
        }

        static void Step(Coroutine co)
        {
            co.m_Wait = null;
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0) { Finish(co); return; }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.m_Done) return;
                if (!moved) { co.m_Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is Coroutine)) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = y;
                co.m_WaitFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.m_WaitUntil = Time.time + w.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (Time.frameCount <= co.m_WaitFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.m_WaitUntil;
            if (w is Coroutine c) return c.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner == null) { Finish(co); continue; }
                if (Ready(co, endOfFrame)) Step(co);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_Invokes.Exists(e => e.owner == (object)owner && (method == null || e.method == method));
        }
        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(e)) continue;
                if (e.owner == null) { s_Invokes.Remove(e); continue; }
                if (Time.time < e.time) continue;
                if (e.repeat > 0f) e.time += e.repeat; else s_Invokes.Remove(e);
                MethodInfo m = FindMethod(e.owner.GetType(), e.method, null);
                if (m != null && m.GetParameters().Length == 0) Call(e.owner, m, null);
                else Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }
        static void RunDestroys()
        {
            foreach (var p in s_PendingDestroy.ToArray())
            {
                if (Time.time < p.Value) continue;
                s_PendingDestroy.Remove(p);
                if (!p.Key.m_Destroyed) p.Key.DestroyNow();
            }
        }
    }
}
