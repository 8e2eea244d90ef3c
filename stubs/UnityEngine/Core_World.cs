// Stand-in for Unity's native object registry and player loop internals: the live GameObjects, scenes,
// the lifecycle messages (Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, ...) found by
// name through reflection like Unity does, destruction at the end of the frame, and SendMessage / BroadcastMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    internal static class World
    {
        internal const int DontDestroyScene = -1;

        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<Object> Others = new List<Object>();
        internal static readonly List<Component> StartQueue = new List<Component>();
        internal static readonly List<Component> Scripted = new List<Component>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        internal static readonly List<KeyValuePair<Object, float>> DelayedDestroy = new List<KeyValuePair<Object, float>>();
        internal static readonly List<GameObject> PendingActivation = new List<GameObject>();
        internal static int SuspendDepth;
        internal static int AssetDepth;
        internal static bool InFrame;
        internal static int Phase;

        internal const int PhaseNone = 0;
        internal const int PhaseUpdate = 1;
        internal const int PhaseEndOfFrame = 2;

        internal static void RegisterGameObject(GameObject go)
        {
            if (AssetDepth > 0)
            {
                go.m_IsAsset = true;
                return;
            }
            go.m_SceneHandle = SceneManager.ActiveHandle;
            GameObjects.Add(go);
        }

        internal static void RegisterOther(Object o)
        {
            Others.Add(o);
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            GameObject[] all = GameObjects.ToArray();
            foreach (GameObject go in all)
            {
                if (!go.m_Destroyed)
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool firstOnly)
        {
            if (typeof(GameObject) == type)
            {
                foreach (GameObject go in LiveGameObjects())
                {
                    if (go.activeInHierarchy)
                    {
                        yield return go;
                    }
                }
                yield break;
            }
            if (!typeof(Component).IsAssignableFrom(type))
            {
                foreach (Object o in Others.ToArray())
                {
                    if (!o.m_Destroyed && type.IsInstanceOfType(o))
                    {
                        yield return o;
                    }
                }
                if (typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    yield break;
                }
            }
            foreach (GameObject go in LiveGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static Scene SceneFor(GameObject go)
        {
            return new Scene(go.m_IsAsset ? 0 : go.m_SceneHandle);
        }

        internal static List<GameObject> Roots(int sceneHandle)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in GameObjects)
            {
                if (!go.m_Destroyed && go.m_SceneHandle == sceneHandle && go.m_Transform.m_Parent == null)
                {
                    list.Add(go);
                }
            }
            return list;
        }

        internal static int RootIndex(Transform t)
        {
            return Roots(t.gameObject.m_SceneHandle).IndexOf(t.gameObject);
        }

        internal static void SetRootIndex(Transform t, int index)
        {
            GameObject go = t.gameObject;
            if (go.m_IsAsset)
            {
                return;
            }
            List<GameObject> roots = Roots(go.m_SceneHandle);
            roots.Remove(go);
            GameObjects.Remove(go);
            if (index < 0)
            {
                index = 0;
            }
            if (index >= roots.Count)
            {
                GameObjects.Add(go);
            }
            else
            {
                GameObjects.Insert(GameObjects.IndexOf(roots[index]), go);
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float t)
        {
            if (t > 0f)
            {
                DelayedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
                return;
            }
            if (obj.m_DestroyQueued)
            {
                return;
            }
            obj.m_DestroyQueued = true;
            PendingDestroy.Add(obj);
        }

        internal static void ProcessDestroys()
        {
            if (DelayedDestroy.Count > 0)
            {
                float now = Time.time;
                for (int i = 0; i < DelayedDestroy.Count; i++)
                {
                    if (DelayedDestroy[i].Value <= now)
                    {
                        Object o = DelayedDestroy[i].Key;
                        DelayedDestroy.RemoveAt(i);
                        i--;
                        if (Object.IsAlive(o) && !o.m_DestroyQueued)
                        {
                            o.m_DestroyQueued = true;
                            PendingDestroy.Add(o);
                        }
                    }
                }
            }
            int guard = 0;
            while (PendingDestroy.Count > 0 && guard++ < 1000)
            {
                Object[] batch = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                Lifecycle.Deactivate(c);
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Coroutines.StopAll(mb);
                    Invokes.CancelAll(mb, null);
                }
                if (c.m_Awoken)
                {
                    Lifecycle.Call(c, "OnDestroy");
                }
                c.m_Destroyed = true;
                if (c.m_GameObject != null)
                {
                    c.m_GameObject.m_Components.Remove(c);
                }
                StartQueue.Remove(c);
                Scripted.Remove(c);
                return;
            }
            ScriptableObject so = obj as ScriptableObject;
            if (so != null)
            {
                Lifecycle.CallAny(so, "OnDisable");
                Lifecycle.CallAny(so, "OnDestroy");
            }
            obj.m_Destroyed = true;
            Others.Remove(obj);
        }

        private static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                Collect(child.m_GameObject, list);
            }
        }

        private static void DestroyGameObject(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            Collect(root, all);
            foreach (GameObject go in all)
            {
                go.m_DestroyQueued = true;
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    Lifecycle.Deactivate(c);
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        Coroutines.StopAll(mb);
                        Invokes.CancelAll(mb, null);
                    }
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c.m_Awoken && !(c is Transform) && !c.m_Destroyed)
                    {
                        Lifecycle.Call(c, "OnDestroy");
                    }
                }
            }
            Transform parent = root.m_Transform.m_Parent;
            if (parent != null)
            {
                parent.m_Children.Remove(root.m_Transform);
                root.m_Transform.m_Parent = null;
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                    StartQueue.Remove(c);
                }
                go.m_Destroyed = true;
            }
            GameObjects.RemoveAll(g => g.m_Destroyed);
            Scripted.RemoveAll(c => c.m_Destroyed);
            if (parent != null && !parent.m_Destroyed)
            {
                Lifecycle.SiblingsChanged(parent);
            }
        }

        internal static void Clear()
        {
            for (int pass = 0; pass < 5 && (GameObjects.Count > 0 || Others.Count > 0); pass++)
            {
                foreach (GameObject go in GameObjects.ToArray())
                {
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                    {
                        try
                        {
                            DestroyNow(go);
                        }
                        catch (Exception e)
                        {
                            Lifecycle.Report(e);
                        }
                    }
                }
                foreach (Object o in Others.ToArray())
                {
                    try
                    {
                        DestroyNow(o);
                    }
                    catch (Exception e)
                    {
                        Lifecycle.Report(e);
                    }
                }
                GameObjects.RemoveAll(g => g.m_Destroyed);
            }
            foreach (GameObject go in GameObjects)
            {
                go.m_Destroyed = true;
            }
            GameObjects.Clear();
            Others.Clear();
            StartQueue.Clear();
            Scripted.Clear();
            PendingDestroy.Clear();
            DelayedDestroy.Clear();
            PendingActivation.Clear();
            SuspendDepth = 0;
            AssetDepth = 0;
            Coroutines.Clear();
            Invokes.Clear();
        }
    }

    // The messages Unity sends to scripts, looked up by name on the script's type and its base types, any access.
    internal static class Lifecycle
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly Dictionary<Type, bool> s_Scripted = new Dictionary<Type, bool>();

        internal static MethodInfo Find(Type type, string name, int paramCount)
        {
            (Type, string, int) key = (type, name, paramCount);
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found))
            {
                return found;
            }
            found = null;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && (paramCount < 0 || m.GetParameters().Length == paramCount))
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            s_Methods[key] = found;
            return found;
        }

        internal static bool IsScripted(Type type)
        {
            bool r;
            if (!s_Scripted.TryGetValue(type, out r))
            {
                r = Find(type, "Update", 0) != null || Find(type, "LateUpdate", 0) != null || Find(type, "FixedUpdate", 0) != null;
                s_Scripted[type] = r;
            }
            return r;
        }

        internal static void Report(Exception e)
        {
            Runner.RaiseException(e);
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        // Calls a parameterless message on a component; an IEnumerator result runs as a coroutine (IEnumerator Start()).
        internal static void Call(Component c, string name)
        {
            MethodInfo m = Find(c.GetType(), name, 0);
            if (m == null)
            {
                return;
            }
            try
            {
                object r = Invoke(m, c, null);
                IEnumerator routine = r as IEnumerator;
                MonoBehaviour mb = c as MonoBehaviour;
                if (routine != null && mb != null)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void Call(Component c, string name, object arg)
        {
            MethodInfo m = Find(c.GetType(), name, 1);
            if (m == null)
            {
                return;
            }
            try
            {
                Invoke(m, c, new object[] { arg });
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void CallAny(Object o, string name)
        {
            MethodInfo m = Find(o.GetType(), name, 0);
            if (m == null)
            {
                return;
            }
            try
            {
                Invoke(m, o, null);
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static bool IsLive(GameObject go)
        {
            return go != null && !go.m_Destroyed && !go.m_IsAsset;
        }

        internal static Component AddComponent(GameObject go, Type type, bool runLifecycle)
        {
            if (go.m_Destroyed)
            {
                Debug.LogError("Cannot add a component to a destroyed GameObject.");
                return null;
            }
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
            {
                Debug.LogError("AddComponent asking for invalid type " + (type == null ? "null" : type.Name));
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform))
                {
                    ReplaceTransform(go);
                    return go.m_Transform;
                }
                return go.m_Transform;
            }
            // [DisallowMultipleComponent] on the type or a base class: no second component of that class.
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                if (!t.IsDefined(typeof(DisallowMultipleComponent), false))
                {
                    continue;
                }
                foreach (Component existing in go.m_Components)
                {
                    if (!existing.m_Destroyed && t.IsInstanceOfType(existing))
                    {
                        Debug.LogWarning("Can't add component '" + type.Name + "' to " + go.name + " because it conflicts with the existing '" + existing.GetType().Name + "' derived component!");
                        return null;
                    }
                }
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (needed != null && go.GetComponent(needed) == null && !needed.IsAbstract && needed != type)
                    {
                        AddComponent(go, needed, runLifecycle);
                    }
                }
            }
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (IsScripted(type))
            {
                World.Scripted.Add(c);
            }
            if (!runLifecycle || !IsLive(go))
            {
                return c;
            }
            if (World.SuspendDepth > 0)
            {
                World.PendingActivation.Add(go);
                return c;
            }
            RefreshComponent(c);
            return c;
        }

        private static void ReplaceTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            RectTransform rt = new RectTransform();
            rt.Attach(go);
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                int i = old.m_Parent.m_Children.IndexOf(old);
                old.m_Parent.m_Children[i] = rt;
            }
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = rt;
                rt.m_Children.Add(child);
            }
            old.m_Children.Clear();
            old.m_Destroyed = true;
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
        }

        internal static void Activate(Component c)
        {
            GameObject go = c.m_GameObject;
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Call(c, "Awake");
                if (c.m_Destroyed || c.m_DestroyQueued || !go.activeInHierarchy)
                {
                    return;
                }
            }
            if (c.IsEnabledFlag && !c.m_EnableCalled && go.activeInHierarchy)
            {
                c.m_EnableCalled = true;
                if (!c.m_Started && !c.m_WaitsStart)
                {
                    c.m_WaitsStart = true;
                    World.StartQueue.Add(c);
                }
                Call(c, "OnEnable");
            }
        }

        internal static void Deactivate(Component c)
        {
            if (c.m_EnableCalled)
            {
                c.m_EnableCalled = false;
                Call(c, "OnDisable");
            }
        }

        internal static void RefreshComponent(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            GameObject go = c.m_GameObject;
            bool live = IsLive(go) && go.activeInHierarchy;
            if (live && World.SuspendDepth > 0)
            {
                World.PendingActivation.Add(go);
                return;
            }
            if (live && (!c.m_Awoken || (c.IsEnabledFlag && !c.m_EnableCalled)))
            {
                Activate(c);
            }
            else if ((!live || !c.IsEnabledFlag) && c.m_EnableCalled)
            {
                Deactivate(c);
            }
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            if (go == null || go.m_Destroyed)
            {
                return;
            }
            Component[] comps = go.m_Components.ToArray();
            foreach (Component c in comps)
            {
                if (c.m_GameObject == go)
                {
                    RefreshComponent(c);
                }
            }
            if (!go.activeInHierarchy)
            {
                foreach (Component c in comps)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        Coroutines.StopAll(mb);
                    }
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_Parent == go.m_Transform)
                {
                    RefreshHierarchy(child.m_GameObject);
                }
            }
        }

        /// <summary>
        /// Only the components on t's own GameObject get the message here; in Unity a change of any
        /// direct or indirect parent counts, so the descendants of t receive
        /// OnTransformParentChanged as well.
        /// </summary>
        internal static void TransformParentChanged(Transform t)
        {
            if (!IsLive(t.m_GameObject) || !t.m_GameObject.activeInHierarchy || World.SuspendDepth > 0)
            {
                return;
            }
            foreach (Component c in t.m_GameObject.m_Components.ToArray())
            {
                if (c.m_EnableCalled)
                {
                    Call(c, "OnTransformParentChanged");
                }
            }
        }

        internal static void SiblingsChanged(Transform parent)
        {
            if (!IsLive(parent.m_GameObject) || !parent.m_GameObject.activeInHierarchy || World.SuspendDepth > 0)
            {
                return;
            }
            foreach (Component c in parent.m_GameObject.m_Components.ToArray())
            {
                if (c.m_EnableCalled)
                {
                    Call(c, "OnTransformChildrenChanged");
                }
            }
        }

        // While suspended (a scene or prefab being built), added components wait; Resume runs their Awake / OnEnable.
        internal static void Suspend()
        {
            World.SuspendDepth++;
        }

        internal static void Resume()
        {
            World.SuspendDepth--;
            if (World.SuspendDepth > 0)
            {
                return;
            }
            World.SuspendDepth = 0;
            int guard = 0;
            while (World.PendingActivation.Count > 0 && guard++ < 1000)
            {
                GameObject[] batch = World.PendingActivation.ToArray();
                World.PendingActivation.Clear();
                HashSet<GameObject> done = new HashSet<GameObject>();
                foreach (GameObject go in batch)
                {
                    if (done.Add(go))
                    {
                        RefreshHierarchy(go);
                    }
                }
            }
        }

        internal static void RunStarts()
        {
            int guard = 0;
            while (guard++ < 100)
            {
                bool any = false;
                Component[] queue = World.StartQueue.ToArray();
                foreach (Component c in queue)
                {
                    if (c.m_Destroyed)
                    {
                        World.StartQueue.Remove(c);
                        continue;
                    }
                    if (c.m_Started || !c.m_EnableCalled)
                    {
                        continue;
                    }
                    c.m_Started = true;
                    c.m_WaitsStart = false;
                    World.StartQueue.Remove(c);
                    any = true;
                    Call(c, "Start");
                }
                if (!any)
                {
                    break;
                }
            }
        }

        internal static void RunUpdates(string name)
        {
            foreach (Component c in World.Scripted.ToArray())
            {
                if (!c.m_Destroyed && c.m_Started && c.m_EnableCalled)
                {
                    Call(c, name);
                }
            }
        }

        internal static void Broadcast(string name, object arg, bool hasArg)
        {
            foreach (GameObject go in World.LiveGameObjects())
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is MonoBehaviour && !c.m_Destroyed && c.m_Awoken)
                    {
                        if (hasArg)
                        {
                            Call(c, name, arg);
                        }
                        else
                        {
                            Call(c, name);
                        }
                    }
                }
            }
        }
    }

    internal static class Messages
    {
        private static bool Deliver(Component c, string name, object value, bool hasValue)
        {
            MethodInfo m = null;
            object[] args = null;
            MethodInfo one = Lifecycle.Find(c.GetType(), name, 1);
            MethodInfo none = Lifecycle.Find(c.GetType(), name, 0);
            if (one != null && (hasValue || none == null))
            {
                Type pt = one.GetParameters()[0].ParameterType;
                if (value == null || pt.IsInstanceOfType(value))
                {
                    m = one;
                    object v = value;
                    if (v == null && pt.IsValueType)
                    {
                        v = Activator.CreateInstance(pt);
                    }
                    args = new object[] { v };
                }
            }
            if (m == null && none != null)
            {
                m = none;
            }
            if (m == null)
            {
                return false;
            }
            try
            {
                object r = Lifecycle.Invoke(m, c, args);
                IEnumerator routine = r as IEnumerator;
                if (routine != null && c is MonoBehaviour)
                {
                    ((MonoBehaviour)c).StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                Lifecycle.Report(e);
            }
            return true;
        }

        private static bool SendTo(GameObject go, string name, object value, bool hasValue)
        {
            bool any = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour && !c.m_Destroyed && Deliver(c, name, value, hasValue))
                {
                    any = true;
                }
            }
            return any;
        }

        private static void Missing(GameObject go, string name, SendMessageOptions options)
        {
            if (options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (go.m_Destroyed || !go.activeInHierarchy)
            {
                return;
            }
            if (!SendTo(go, name, value, hasValue))
            {
                Missing(go, name, options);
            }
        }

        internal static void Broadcast(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (go.m_Destroyed || !go.activeInHierarchy)
            {
                return;
            }
            if (!BroadcastInner(go, name, value, hasValue))
            {
                Missing(go, name, options);
            }
        }

        private static bool BroadcastInner(GameObject go, string name, object value, bool hasValue)
        {
            if (go.m_Destroyed || !go.activeInHierarchy)
            {
                return false;
            }
            bool any = SendTo(go, name, value, hasValue);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                any |= BroadcastInner(child.m_GameObject, name, value, hasValue);
            }
            return any;
        }

        internal static void Upwards(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (go.m_Destroyed || !go.activeInHierarchy)
            {
                return;
            }
            bool any = false;
            for (Transform t = go.m_Transform; t != null; t = t.m_Parent)
            {
                any |= SendTo(t.m_GameObject, name, value, hasValue);
            }
            if (!any)
            {
                Missing(go, name, options);
            }
        }
    }
}
