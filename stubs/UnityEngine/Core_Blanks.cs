// The Unity stand-in's own helper (not a Unity API) for the missing scene and prefab files: an unset serialized reference
// of a script gets a blank object of its type (a component on a new child GameObject, a child GameObject, a fresh
// ScriptableObject or asset; a link back to another script type on its object or a parent gets that script), and unset
// serialized strings, arrays, lists and [Serializable] classes get the empty values Unity's deserializer gives them. A
// ScriptableObject reference takes the Resources asset named after its type when there is one (so the scene and
// Resources.Load share it).
#pragma warning disable SYSLIB0050 // [Serializable] / [NonSerialized] are Unity's serialization markers here
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Blanks
    {
        private const int MaxDepth = 2;
        private static readonly Dictionary<Type, Type> s_Concrete = new Dictionary<Type, Type>();

        // Fills the scripts on root and on every object below it.
        public static void Fill(GameObject root)
        {
            Fill(root, 0);
        }

        private static void Fill(GameObject root, int depth)
        {
            if (root == null)
            {
                return;
            }
            List<Component> comps = new List<Component>();
            root.CollectInChildren(typeof(Component), true, comps);
            foreach (Component c in comps)
            {
                if (c is Transform || Cloner.IsStandIn(c.GetType()))
                {
                    continue;
                }
                FillObject(c, c.transform, depth);
            }
        }

        // Fills one script, ScriptableObject or [Serializable] value; new child objects go under host.
        public static void FillObject(object target, Transform host)
        {
            FillObject(target, host, 0);
        }

        private static void FillObject(object target, Transform host, int depth)
        {
            for (Type t = target.GetType(); t != null && t != typeof(object) && !Cloner.IsStandIn(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Cloner.IsSerialized(f, false))
                    {
                        continue;
                    }
                    object current = f.GetValue(target);
                    if (current is Object ? (Object)current != null : current != null)
                    {
                        continue;
                    }
                    object blank = Make(f.FieldType, f.Name, host, depth, target);
                    if (blank != null)
                    {
                        f.SetValue(target, blank);
                    }
                }
            }
        }

        // Types the host wants left unset (e.g. references that are runtime state rather than scene wiring).
        public static readonly HashSet<Type> NeverBlank = new HashSet<Type>();

        private static object Make(Type type, string fieldName, Transform host, int depth, object target)
        {
            if (NeverBlank.Contains(type))
            {
                return null;
            }
            try
            {
                if (type == typeof(string))
                {
                    return "";
                }
                if (type.IsArray && type.GetArrayRank() == 1)
                {
                    return Array.CreateInstance(type.GetElementType(), 0);
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return Activator.CreateInstance(type);
                }
                // Unity's deserializer leaves an unassigned GameObject, component,
                // ScriptableObject or other asset reference null, whereas from here on this helper
                // puts a blank object or a found script or asset in that field.
                if (type == typeof(GameObject))
                {
                    GameObject go = NewObject(fieldName, host, false);
                    return go;
                }
                if (typeof(Component).IsAssignableFrom(type))
                {
                    Type concrete = Concrete(type);
                    if (concrete == null)
                    {
                        return null;
                    }
                    // A part's link back to the script that holds it (another script type, on its object or above) is
                    // that script, as in the prefab; a fresh blank there would repeat the pair without end.
                    for (Transform t = host; t != null && target != null && !Cloner.IsStandIn(concrete) && !type.IsInstanceOfType(target); t = t.parent)
                    {
                        Component owner = t.GetComponent(type);
                        if (owner != null)
                        {
                            return owner;
                        }
                    }
                    bool rect = typeof(RectTransform).IsAssignableFrom(concrete) || (host != null && host is RectTransform);
                    GameObject go = NewObject(fieldName, host, rect);
                    if (typeof(Transform).IsAssignableFrom(concrete))
                    {
                        return go.transform;
                    }
                    Component c = go.AddComponent(concrete);
                    if (c != null && depth + 1 <= MaxDepth && !Cloner.IsStandIn(concrete))
                    {
                        Fill(go, depth + 1);
                    }
                    return c;
                }
                if (typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    Object asset = Resources.FindByTypeName(type);
                    if (asset != null)
                    {
                        return asset;
                    }
                    Type concrete = Concrete(type);
                    if (concrete == null)
                    {
                        return null;
                    }
                    ScriptableObject so = ScriptableObject.Create(concrete);
                    if (so == null)
                    {
                        return null;
                    }
                    so.name = fieldName;
                    if (depth + 1 <= MaxDepth && !Cloner.IsStandIn(concrete))
                    {
                        FillObject(so, host, depth + 1);
                    }
                    Lifecycle.CallAny(so, "Awake");
                    Lifecycle.CallAny(so, "OnEnable");
                    return so;
                }
                if (typeof(Object).IsAssignableFrom(type))
                {
                    Type concrete = Concrete(type);
                    if (concrete == null)
                    {
                        return null;
                    }
                    Object o = Cloner.NewInstance(concrete) as Object;
                    if (o != null)
                    {
                        if (o.GetInstanceID() == 0)
                        {
                            o.NewIdentity();
                        }
                        o.name = fieldName;
                    }
                    return o;
                }
                // Nested [Serializable] classes are made only while depth is at most 2, so about
                // three levels below the script, whereas Unity's serializer keeps creating them
                // down to its serialization depth limit of 10.
                if (type.IsClass && !type.IsArray && !type.IsAbstract && (type.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(type)
                    && depth <= MaxDepth)
                {
                    object v = Cloner.NewInstance(type);
                    FillObject(v, host, depth + 1);
                    return v;
                }
            }
            catch (Exception e)
            {
                Lifecycle.Report(e);
            }
            return null;
        }

        private static GameObject NewObject(string fieldName, Transform host, bool rect)
        {
            bool asset = fieldName.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || host == null || host.gameObject.m_IsAsset;
            if (asset && (host == null || !host.gameObject.m_IsAsset))
            {
                World.AssetDepth++;
                try
                {
                    return rect ? new GameObject(fieldName, typeof(RectTransform)) : new GameObject(fieldName);
                }
                finally
                {
                    World.AssetDepth--;
                }
            }
            GameObject go = rect ? new GameObject(fieldName, typeof(RectTransform)) : new GameObject(fieldName);
            if (host != null && !asset)
            {
                go.transform.SetParent(host, false);
            }
            else if (host != null && host.gameObject.m_IsAsset && fieldName.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) < 0)
            {
                go.transform.SetParent(host, false);
            }
            return go;
        }

        private static Type Concrete(Type type)
        {
            if (!type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters)
            {
                return type;
            }
            Type found;
            if (s_Concrete.TryGetValue(type, out found))
            {
                return found;
            }
            found = null;
            Type[] types;
            try
            {
                types = type.Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = Array.FindAll(e.Types, x => x != null);
            }
            foreach (Type t in types)
            {
                if (!t.IsAbstract && !t.ContainsGenericParameters && type.IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    found = t;
                    break;
                }
            }
            s_Concrete[type] = found;
            return found;
        }
    }
}
