// Stand-in for Unity's UnityEngine.SceneManagement: scenes are build actions in a table; loads take effect at the end of a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_Name;
        internal int m_BuildIndex;

        public string name => m_Name;
        public int buildIndex => m_BuildIndex;
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<KeyValuePair<int, AsyncOperation>> s_Async = new List<KeyValuePair<int, AsyncOperation>>();
        static int s_Pending = -1;
        static Scene s_Active = new Scene { m_BuildIndex = -1 };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Adds a scene to the table; its build index is the order added. build makes the scene's objects.</summary>
        public static void AddScene(string name, Action build) => s_Scenes.Add(new KeyValuePair<string, Action>(name, build));

        /// <summary>The loader's fill pass (see Filler) over a tree; placeholders it makes wake up like the tree's objects.</summary>
        public static void Fill(GameObject root)
        {
            if (!Object.Alive(root)) return;
            Engine.BeginBatch();
            try { Filler.FillTree(root, 0); }
            finally { Engine.EndBatch(false); }
        }

        public static Scene GetActiveScene() => s_Active;

        public static void LoadScene(string sceneName) => LoadScene(IndexOf(sceneName));

        public static void LoadScene(int sceneBuildIndex)
        {
            if (Check(sceneBuildIndex)) s_Pending = sceneBuildIndex;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(IndexOf(sceneName));

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            if (Check(sceneBuildIndex)) s_Async.Add(new KeyValuePair<int, AsyncOperation>(sceneBuildIndex, op));
            else op.Complete();
            return op;
        }

        static int IndexOf(string name)
        {
            int i = s_Scenes.FindIndex(s => s.Key == name);
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return i < 0 ? -2 : i;
        }

        static bool Check(int index)
        {
            if (index >= 0 && index < s_Scenes.Count) return true;
            if (index != -2) Debug.LogError("Cannot load scene: Invalid scene with build index: " + index);
            return false;
        }

        /// <summary>End of frame: a requested load, then the first async load (0.9 after a frame, activated when allowed).</summary>
        internal static void ProcessLoads()
        {
            if (s_Pending >= 0)
            {
                int index = s_Pending;
                s_Pending = -1;
                Load(index);
            }
            if (s_Async.Count == 0) return;
            AsyncOperation op = s_Async[0].Value;
            // Progress jumps to 0.9 after a single frame, unlike Unity, where it rises as the
            // scene loads. It then holds there until allowSceneActivation is true.
            if (op.m_Progress < 0.9f) op.m_Progress = 0.9f;
            else if (op.allowSceneActivation)
            {
                int index = s_Async[0].Key;
                s_Async.RemoveAt(0);
                Load(index);
                op.Complete();
            }
        }

        static void Load(int index)
        {
            Engine.UnloadScene();
            s_Active = new Scene { m_Name = s_Scenes[index].Key, m_BuildIndex = index };
            List<GameObject> batch = Engine.BeginBatch();
            try
            {
                Engine.Guard(s_Scenes[index].Value);
                foreach (GameObject go in batch.ToArray())
                    if (!go.m_Destroyed && (go.m_Transform.m_Parent == null || !go.m_Transform.m_Parent.m_GameObject.m_Loading))
                        Engine.Guard(() => Filler.FillTree(go, 0));
            }
            finally { Engine.EndBatch(false); }
            Scene scene = s_Active;
            if (sceneLoaded != null)
                foreach (Action<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
                    Engine.Guard(() => h(scene, LoadSceneMode.Single));
        }

        internal static void Clear()
        {
            s_Scenes.Clear();
            s_Async.Clear();
            s_Pending = -1;
            s_Active = new Scene { m_BuildIndex = -1 };
            sceneLoaded = null;
        }
    }
}
