// Stand-in for a button's click wiring in a prefab (NGUI's onClick list, set in the editor): a touch
// (OnClick) calls the named method of the prefab's behaviour. The placeholder prefabs get one on
// each child that the data folder's buttons/*.json name: {"PrefabName": {"child/path": "Method"}}.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class PrefabButton : MonoBehaviour
    {
        public MonoBehaviour target;
        public string method;

        void OnClick()
        {
            // the prefab's behaviour, else the nearest behaviour above the button that has the method (a view inside the prefab)
            MonoBehaviour owner = target;
            MethodInfo m = Find(owner);
            for (Transform t = transform; m == null && t != null; t = t.parent)
                foreach (MonoBehaviour mb in t.GetComponents<MonoBehaviour>())
                    if (m == null && (m = Find(mb)) != null) owner = mb;
            try { m.Invoke(owner, null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        MethodInfo Find(MonoBehaviour mb)
        {
            return mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        }
    }
}
