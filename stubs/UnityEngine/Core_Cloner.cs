// Stand-in for Unity's object cloning behind Object.Instantiate: copies a GameObject hierarchy (names, tags, layers,
// active flags, transforms, every component) and each component's serialized fields as Unity's serializer would
// (public and [SerializeField] fields; [Serializable] classes, arrays and lists deep-copied; UnityEngine.Object references
// that point inside the copied hierarchy remapped to the copy), then runs Awake / OnEnable on the copy.
#pragma warning disable SYSLIB0050 // [Serializable] / [NonSerialized] are Unity's serialization markers here
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Clone first copies a GameObject tree with bare components, recording each source-to-copy
    /// pair in a reference-keyed map. It then copies every mapped component's fields, so references
    /// into the tree resolve to the copies, and places the root. Lifecycle calls stay suspended
    /// throughout, and the root is queued in World.PendingActivation. Other objects go through
    /// CloneAsset, and TryCopy recurses through arrays, lists and serializable classes up to
    /// MaxDepth levels.
    /// </summary>
    internal static class Cloner
    {
        private const int MaxDepth = 10;

        private sealed class RefComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(Object o)
            {
                return RuntimeHelpers.GetHashCode(o);
            }
        }

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcComp != null)
            {
                srcGo = srcComp.gameObject;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(new RefComparer());
            if (srcGo == null)
            {
                return CloneAsset(original, map);
            }
            Lifecycle.Suspend();
            GameObject root;
            try
            {
                root = CloneTree(srcGo, map);
                foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    Component from = pair.Key as Component;
                    if (from != null && !(from is Transform))
                    {
                        CopyFields(from, pair.Value, map, 0);
                    }
                }
                root.name = srcGo.name + "(Clone)";
                Transform rt = root.transform;
                Transform st = srcGo.transform;
                if (parent != null)
                {
                    rt.SetParent(parent, false);
                    if (worldSpace && !position.HasValue)
                    {
                        rt.rotation = st.rotation;
                        rt.position = st.position;
                    }
                }
                else if (!position.HasValue && st.parent != null)
                {
                    if (!(rt is RectTransform))
                    {
                        rt.localRotation = st.rotation;
                        rt.localPosition = st.position;
                    }
                }
                if (position.HasValue)
                {
                    rt.rotation = rotation.Value;
                    rt.position = position.Value;
                }
                if (!root.m_IsAsset)
                {
                    World.PendingActivation.Add(root);
                }
            }
            finally
            {
                Lifecycle.Resume();
            }
            Object result;
            return map.TryGetValue(original, out result) ? result : root;
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = (src.m_Transform is RectTransform) ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            Transform s = src.m_Transform;
            Transform d = go.m_Transform;
            d.m_LocalPosition = s.m_LocalPosition;
            d.m_LocalRotation = s.m_LocalRotation;
            d.m_LocalScale = s.m_LocalScale;
            RectTransform srt = s as RectTransform;
            if (srt != null)
            {
                ((RectTransform)d).CopyLayout(srt);
            }
            map[s] = d;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component copy = CreateBare(go, c.GetType());
                if (copy == null)
                {
                    continue;
                }
                Behaviour sb = c as Behaviour;
                if (sb != null)
                {
                    ((Behaviour)copy).m_Enabled = sb.m_Enabled;
                }
                copy.hideFlags = c.hideFlags;
                map[c] = copy;
            }
            foreach (Transform child in s.m_Children)
            {
                if (child.m_Destroyed)
                {
                    continue;
                }
                GameObject cc = CloneTree(child.m_GameObject, map);
                cc.m_Transform.m_Parent = d;
                d.m_Children.Add(cc.m_Transform);
                cc.MoveToScene(go.m_SceneHandle);
            }
            return go;
        }

        private static Component CreateBare(GameObject go, Type type)
        {
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (Exception e)
            {
                Lifecycle.Report(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                return null;
            }
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (Lifecycle.IsScripted(type))
            {
                World.Scripted.Add(c);
            }
            return c;
        }

        private static Object CloneAsset(Object original, Dictionary<Object, Object> map)
        {
            Type type = original.GetType();
            Object copy;
            ScriptableObject so = original as ScriptableObject;
            if (so != null)
            {
                copy = ScriptableObject.Create(type);
                if (copy == null)
                {
                    return null;
                }
            }
            else
            {
                copy = NewInstance(type) as Object;
                if (copy == null)
                {
                    throw new ArgumentException("The Object you want to instantiate can't be copied: " + type.Name);
                }
                copy.NewIdentity();
            }
            map[original] = copy;
            CopyFields(original, copy, map, 0);
            copy.name = original.name + "(Clone)";
            if (so != null)
            {
                Lifecycle.CallAny(copy, "Awake");
                Lifecycle.CallAny(copy, "OnEnable");
            }
            return copy;
        }

        internal static object NewInstance(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
            catch (TargetInvocationException e)
            {
                Lifecycle.Report(e.InnerException ?? e);
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        private static bool IsCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject) || t == typeof(ScriptableObject)
                || t == typeof(object);
        }

        internal static bool IsStandIn(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        // Serialized by Unity: public or [SerializeField], not static / readonly / [NonSerialized]. The stand-in's own
        // library types keep their state in plain fields (Unity keeps it natively), so all of theirs count.
        internal static bool IsSerialized(FieldInfo f, bool standIn)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
            {
                return false;
            }
            if (standIn)
            {
                return true;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && !IsCoreType(t); t = t.BaseType)
            {
                bool standIn = IsStandIn(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f, standIn))
                    {
                        continue;
                    }
                    object value;
                    if (TryCopy(f.FieldType, f.GetValue(src), map, depth, out value))
                    {
                        f.SetValue(dst, value);
                    }
                }
            }
        }

        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t);
        }

        private static bool TryCopy(Type declared, object value, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (declared.IsPrimitive || declared.IsEnum || declared == typeof(string) || declared == typeof(decimal))
            {
                // A null string stays null here, whereas Unity's serializer gives the copy an
                // empty string.
                return true;
            }
            if (declared.IsValueType)
            {
                // Any struct is copied whole here, including its unserialized fields and structs
                // without [Serializable]; Unity leaves those at the copy's own initial value.
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(declared))
            {
                return false;
            }
            if (typeof(Object).IsAssignableFrom(declared))
            {
                Object o = value as Object;
                Object mapped;
                if (o != null && map.TryGetValue(o, out mapped))
                {
                    result = mapped;
                }
                return true;
            }
            // Unity does not serialize plain interface- or object-typed fields. Here a
            // UnityEngine.Object held in one is carried over (remapped when inside the tree), and
            // any other value leaves the copy's own.
            if (declared.IsInterface || declared == typeof(object))
            {
                Object o = value as Object;
                if (ReferenceEquals(o, null))
                {
                    return false;
                }
                Object mapped;
                if (map.TryGetValue(o, out mapped))
                {
                    result = mapped;
                }
                return true;
            }
            if (depth >= MaxDepth)
            {
                return false;
            }
            if (declared.IsArray && declared.GetArrayRank() == 1)
            {
                Type e = declared.GetElementType();
                if (!IsCopyable(e))
                {
                    return false;
                }
                Array a = value as Array;
                if (a == null)
                {
                    // A null array stays null here; Unity's serializer gives the copy an empty
                    // array.
                    result = null;
                    return true;
                }
                Array copy = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object item;
                    if (TryCopy(e, a.GetValue(i), map, depth + 1, out item))
                    {
                        copy.SetValue(item, i);
                    }
                }
                result = copy;
                return true;
            }
            if (declared.IsArray)
            {
                // Unity serializes no array of more dimensions: the copy keeps its own initial value.
                return false;
            }
            if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = declared.GetGenericArguments()[0];
                if (!IsCopyable(e))
                {
                    return false;
                }
                IList l = value as IList;
                if (l == null)
                {
                    // A null list stays null here; Unity gives an empty list.
                    result = null;
                    return true;
                }
                IList copy = (IList)Activator.CreateInstance(declared);
                foreach (object it in l)
                {
                    object item;
                    copy.Add(TryCopy(e, it, map, depth + 1, out item) ? item : null);
                }
                result = copy;
                return true;
            }
            if ((declared.Attributes & TypeAttributes.Serializable) != 0 || IsSerializableClass(declared))
            {
                if (value == null)
                {
                    // A null [Serializable] class in a plain field stays null here, whereas
                    // Unity's serializer gives the copy a new instance of the declared type.
                    result = null;
                    return true;
                }
                Type rt = value.GetType();
                // The copy takes the value's runtime type. Unity serializes a plain field by its
                // declared type, so a subclass instance comes out as the declared class there.
                if (!IsSerializableClass(rt))
                {
                    return false;
                }
                object copy = NewInstance(rt);
                CopyPlain(value, copy, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }

        private static bool IsCopyable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            // Arrays and lists count as copyable elements, so nested collections are deep-copied;
            // Unity's serializer skips them.
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                return true;
            }
            return t.IsInterface || t == typeof(object) || (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        private static void CopyPlain(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool standIn = IsStandIn(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f, standIn))
                    {
                        continue;
                    }
                    object value;
                    if (TryCopy(f.FieldType, f.GetValue(src), map, depth, out value))
                    {
                        f.SetValue(dst, value);
                    }
                }
            }
        }
    }
}
