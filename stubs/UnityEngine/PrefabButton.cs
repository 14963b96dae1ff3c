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
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, Type.EmptyTypes, null);
            try { m.Invoke(target, null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }
}
