// Stand-in for Unity's UnityEngine.Resources: prefabs and assets by name from the start's table, made once when first loaded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Func<Object>> s_Makers = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_Made = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Adds an entry: make builds the prefab (a GameObject tree) or asset once, on the first Load; it is kept outside
        /// any scene, gets no messages and is not found by Find/FindObjectOfType. Instantiate makes live copies of it.</summary>
        public static void AddPrefab(string name, Func<Object> make)
        {
            s_Makers[name] = make;
            s_Made.Remove(name);
        }

        /// <summary>The entry of that name (path), or null when there is none.</summary>
        public static Object Load(string path)
        {
            if (path == null) return null;
            if (s_Made.TryGetValue(path, out Object done) && Object.Alive(done)) return done;
            if (!s_Makers.TryGetValue(path, out Func<Object> make)) return null;
            Object made = null;
            Engine.BeginBatch();
            try
            {
                made = make();
                GameObject root = made as GameObject ?? (made as Component)?.m_GameObject;
                if (root != null) Filler.FillTree(root, 0);
                else if (made != null) Filler.Fill(made, null, 0, 0);
            }
            catch (Exception e) { Engine.LogException(e); }
            finally { Engine.EndBatch(true); }
            s_Made[path] = made;
            return made;
        }

        public static T Load<T>(string path) where T : Object
        {
            Object o = Load(path);
            if (o is T t) return t;
            return o is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)) ? go.GetComponent<T>() : null;
        }

        /// <summary>Drops the entries; the assets made (no scene holds them) are destroyed with the rest of the launch.</summary>
        internal static void Clear()
        {
            foreach (Object made in s_Made.Values)
                if ((object)made != null) made.m_Destroyed = true;
            s_Makers.Clear();
            s_Made.Clear();
        }
    }
}
