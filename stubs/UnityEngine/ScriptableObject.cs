// Stand-in for UnityEngine.ScriptableObject: CreateInstance (by type or generic) runs Awake and OnEnable
// as Unity does; Destroy runs OnDisable and OnDestroy.
using System;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public ScriptableObject()
        {
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = Create(type);
            if (so == null)
            {
                return null;
            }
            Lifecycle.CallAny(so, "Awake");
            Lifecycle.CallAny(so, "OnEnable");
            return so;
        }

        // Makes the object without its Awake / OnEnable (they run once its serialized fields are set).
        internal static ScriptableObject Create(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters)
            {
                Debug.LogError("Instance of " + (type == null ? "null" : type.Name) + " couldn't be created because it is abstract or not a ScriptableObject.");
                return null;
            }
            ScriptableObject so;
            try
            {
                so = (ScriptableObject)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                Lifecycle.Report(e.InnerException ?? e);
                return null;
            }
            so.name = "";
            World.RegisterOther(so);
            return so;
        }
    }
}
