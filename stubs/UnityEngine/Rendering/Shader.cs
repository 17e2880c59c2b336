// Stand-in for Unity's UnityEngine.Shader: property ids and global values kept in memory; compiles nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly List<string> names = new List<string>();
        static readonly Dictionary<int, object> globals = new Dictionary<int, object>();

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                // Ids are handed out from 0 in order of first request, so each name keeps one id
                // for the whole process.
                if (!ids.TryGetValue(name, out int id)) { id = names.Count; names.Add(name); ids[name] = id; }
                return id;
            }
        }

        public static void SetGlobalColor(string name, Color value) => globals[PropertyToID(name)] = value;
        public static void SetGlobalFloat(string name, float value) => globals[PropertyToID(name)] = value;
    }
}
