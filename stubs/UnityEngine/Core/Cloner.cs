// Stand-in for Unity's Instantiate: a deep copy of a GameObject tree and its components' serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // Type.IsSerializable and NotSerialized are what Unity's serializer reads

namespace UnityEngine
{
    /// <summary>
    /// Copies like Unity's serializer: a script's public and [SerializeField] fields of serializable types, an engine
    /// component's fields (its native state) except [NonSerialized] ones. References into the copied tree point at the
    /// copies; references outside it are kept. Lists, arrays and [Serializable] classes are copied deeply. In delegates
    /// (UnityEvent listeners), a method of an object in the tree is rebound to its copy; lambdas are not copied.
    /// </summary>
    internal static class Cloner
    {
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static bool IsEngineType(Type t) => t.Assembly == s_Engine;

        /// <summary>The engine base classes whose fields are bookkeeping, copied by hand.</summary>
        internal static bool IsBase(Type t) =>
            t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) ||
            t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(ScriptableObject);

        static bool IsSystem(Type t)
        {
            string ns = t.Namespace ?? "";
            return ns == "System" || ns.StartsWith("System.") || ns.StartsWith("Microsoft.") || ns.StartsWith("Newtonsoft.");
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>A class copied (and made by the fill pass) member by member: [Serializable] game classes and engine value classes.</summary>
        internal static bool IsDataClass(Type t) =>
            t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && !typeof(Object).IsAssignableFrom(t) &&
            !typeof(Delegate).IsAssignableFrom(t) && !IsSystem(t) && (t.IsSerializable || IsEngineType(t));

        /// <summary>Whether Unity would serialize a script field of this type.</summary>
        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (IsList(t)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || IsSystem(t)) return false;
            if (t.IsValueType) return IsEngineType(t) || t.IsSerializable;
            return IsDataClass(t);
        }

        /// <summary>The fields one class level declares that a copy carries (see the class summary).</summary>
        internal static FieldInfo[] Fields(Type t)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(t, out FieldInfo[] fs)) return fs;
                var list = new List<FieldInfo>();
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    if (!engine && (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || !IsSerializableType(f.FieldType)))
                        continue;
                    list.Add(f);
                }
                fs = list.ToArray();
                s_Fields[t] = fs;
                return fs;
            }
        }

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (Exception) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (src == null)
            {
                Object asset = (Object)New(original.GetType());
                map[original] = asset;
                CopyFields(original, asset, map, 0);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy;
            Engine.BeginBatch();
            try
            {
                copy = Shell(src, null, map, pairs);
                foreach (var p in pairs)
                {
                    CopyFields(p.Key, p.Value, map, 0);
                    if (!IsEngineType(p.Value.GetType())) Filler.FillDefaults(p.Value);
                }
                copy.name = src.name + "(Clone)";
                Transform ct = copy.m_Transform, st = src.m_Transform;
                if (parent == null || worldSpace)
                {
                    ct.m_LocalPosition = st.position;
                    ct.m_LocalRotation = st.rotation;
                    ct.m_LocalScale = st.lossyScale;
                }
                if (parent != null) ct.SetParent(parent, worldSpace);
                if (position.HasValue)
                {
                    ct.position = position.Value;
                    ct.rotation = rotation.Value;
                }
            }
            finally { Engine.EndBatch(false); }
            return original is GameObject ? copy : (Object)map[original];
        }

        /// <summary>Makes the copy's objects and components (no messages yet) and maps each original to its copy.</summary>
        static GameObject Shell(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            Transform st = src.m_Transform;
            var g = new GameObject(src.name, st.GetType(), true) { tag = src.tag, layer = src.layer };
            g.m_Active = src.m_Active;
            Transform gt = g.m_Transform;
            map[src] = g;
            map[st] = gt;
            gt.m_LocalPosition = st.m_LocalPosition;
            gt.m_LocalRotation = st.m_LocalRotation;
            gt.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform sr && gt is RectTransform gr)
            {
                gr.m_AnchorMin = sr.m_AnchorMin;
                gr.m_AnchorMax = sr.m_AnchorMax;
                gr.m_SizeDelta = sr.m_SizeDelta;
                gr.m_Pivot = sr.m_Pivot;
            }
            if (parent != null)
            {
                gt.m_Parent = parent;
                parent.m_Children.Add(gt);
            }
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                var n = (Component)New(c.GetType());
                g.Attach(n);
                if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in st.m_Children) Shell(child.m_GameObject, gt, map, pairs);
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && !IsBase(t); t = t.BaseType)
                foreach (FieldInfo f in Fields(t))
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            // An array, list or [Serializable] class instance reached through two fields maps here
            // to the one copy made first, so the copies share it too. Unity serializes these
            // inline, so after Instantiate each such field of a script holds its own copy.
            if (map.TryGetValue(v, out object mapped)) return mapped;
            if (v is Object || depth > 10) return v;
            if (v is Delegate d) return Rebind(d, map);
            if (v is Array a)
            {
                if (a.Rank != 1) return v;
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (IsList(t))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object item in (IList)v)
                {
                    object c = CopyValue(item, map, depth + 1);
                    if (c != null || !(item is Delegate)) nl.Add(c);
                }
                return nl;
            }
            if (!IsDataClass(t)) return v;
            object n = New(t);
            map[v] = n;
            CopyFields(v, n, map, depth + 1);
            return n;
        }

        static Delegate Rebind(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                object target = part.Target;
                Delegate n;
                if (target == null || (target is Object && !map.ContainsKey(target))) n = part;
                else if (map.TryGetValue(target, out object copy)) n = Delegate.CreateDelegate(part.GetType(), copy, part.Method);
                else continue;
                result = Delegate.Combine(result, n);
            }
            return result;
        }
    }
}
