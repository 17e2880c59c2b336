// Stand-in for Unity's scene/prefab deserialization defaults: the fill pass that gives unset script fields their values.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Leaves a script's serialized fields as Unity leaves them where nothing was set: strings "", lists and arrays empty,
    /// [Serializable] classes constructed. The full pass (scenes, prefabs) also gives each unset UnityEngine object
    /// reference a blank placeholder: a child GameObject named after the field (holding a component of the field's type
    /// for a component field, filled in turn up to a depth of 3), or a new blank asset (Sprite, AudioClip...).
    /// </summary>
    internal static class Filler
    {
        const int MaxDepth = 3;

        /// <summary>Defaults only (AddComponent, CreateInstance, copies): no placeholders.</summary>
        internal static void FillDefaults(object target) => Fill(target, null, MaxDepth, 0);

        /// <summary>The full pass over every script in the tree (placeholders made are children of their script's object).</summary>
        internal static void FillTree(GameObject root, int depth)
        {
            var scripts = new List<Component>();
            Collect(root, scripts);
            foreach (Component c in scripts) Fill(c, c.m_GameObject, depth, 0);
        }

        static void Collect(GameObject go, List<Component> list)
        {
            list.AddRange(go.m_Components);
            foreach (Transform t in go.m_Transform.m_Children) Collect(t.m_GameObject, list);
        }

        /// <summary>Fills the null serialized fields that game classes declare; host null means no placeholders.</summary>
        internal static void Fill(object target, GameObject host, int depth, int nest)
        {
            for (Type t = target.GetType(); t != null && !Cloner.IsBase(t); t = t.BaseType)
            {
                if (Cloner.IsEngineType(t)) continue;
                foreach (FieldInfo f in Cloner.Fields(t))
                {
                    if (f.FieldType.IsValueType || f.GetValue(target) != null) continue;
                    object v = Make(f.FieldType, f.Name, host, depth, nest);
                    if (v != null) f.SetValue(target, v);
                }
            }
        }

        static object Make(Type t, string name, GameObject host, int depth, int nest)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (Cloner.IsList(t)) return Activator.CreateInstance(t);
            if (typeof(Object).IsAssignableFrom(t)) return host != null && depth < MaxDepth ? Placeholder(t, name, host, depth) : null;
            if (nest >= 7 || !Cloner.IsDataClass(t)) return null;
            object o = Cloner.New(t);
            Fill(o, host, depth, nest + 1);
            return o;
        }

        static object Placeholder(Type t, string name, GameObject host, int depth)
        {
            if (t.IsAbstract || t.IsInterface || t.ContainsGenericParameters || t == typeof(Object) || t == typeof(Component) ||
                t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var g = new GameObject(name);
                g.m_Transform.SetParent(host.m_Transform, false);
                if (t == typeof(GameObject)) return g;
                Component c = g.AddComponent(t);
                if (!Cloner.IsEngineType(t)) Fill(c, g, depth + 1, 0);
                return c;
            }
            ConstructorInfo ctor = t.GetConstructor(Type.EmptyTypes);
            if (ctor == null) return null;
            var asset = (Object)ctor.Invoke(null);
            asset.name = name;
            if (!Cloner.IsEngineType(t)) Fill(asset, host, depth + 1, 0);
            return asset;
        }
    }
}
