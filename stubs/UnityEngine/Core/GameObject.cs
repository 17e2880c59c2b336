// Stand-in for Unity's UnityEngine.GameObject: components, active state, tag/layer, Find and messages by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_Active = true;
        internal bool m_Loading;          // made inside a build batch (scene, prefab, Instantiate), not yet awake
        internal ObjectKind m_Kind;       // meaningful on roots: scene object, kept (DontDestroyOnLoad) or asset
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, typeof(Transform), true) { }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, Type transformType, bool withTransformOfType)
        {
            this.name = name;
            var tr = (Transform)Activator.CreateInstance(transformType, true);
            tr.m_GameObject = this;
            m_Transform = tr;
            m_Components.Add(tr);
            Engine.Register(this);
        }

        public Transform transform => m_Transform;

        public GameObject gameObject => this;

        public bool activeSelf => m_Active;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_Active) return false;
                return true;
            }
        }

        /// <summary>
        /// Accepts any string, and null becomes "Untagged". Unity reports an error for a tag that
        /// is not in the project's tag list, but this stub keeps no such list, so CompareTag below
        /// is a plain string comparison.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }

        /// <summary>
        /// Accepts any int, while Unity reports an error outside 0 to 31. Physics.Linecast in this
        /// stub tests the mask bit with 1 &lt;&lt; layer, and C# uses only the low five bits of the
        /// shift count, so layer 33 tests the same bit as layer 1.
        /// </summary>
        public int layer { get; set; }

        public bool CompareTag(string tag) => m_Tag == tag;

        public void SetActive(bool value)
        {
            if (m_Active == value || m_Destroyed) return;
            bool before = activeInHierarchy;
            m_Active = value;
            bool after = activeInHierarchy;
            if (before == after || !Engine.IsLive(this)) return;
            if (after) Engine.ActivateTree(this);
            else Engine.DeactivateTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            // Asking for a Transform returns the existing one, and asking for a RectTransform
            // swaps it in. Unity reports an error and returns null when a Transform is added to an
            // object that already has one, though it does allow the RectTransform swap.
            if (typeof(Transform).IsAssignableFrom(componentType))
                return componentType == typeof(RectTransform) && !(m_Transform is RectTransform)
                    ? m_Transform.ReplaceWith(new RectTransform()) : m_Transform;
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            // There is no [DisallowMultipleComponent] check here, so a second copy of such a
            // script is still added; Unity refuses it and returns null.
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            Filler.FillDefaults(c);
            if (Engine.IsLive(this) && activeInHierarchy) Engine.ActivateComponent(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            Engine.Register(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_Components)
                if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, true);
            return list.Count > 0 ? list[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, false);
            return list.ToArray();
        }

        static bool Collect<T>(GameObject go, bool includeInactive, List<T> list, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy) return false;
            foreach (Component c in go.m_Components)
                if (c is T t)
                {
                    list.Add(t);
                    if (firstOnly) return true;
                }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (Collect(child.m_GameObject, includeInactive, list, firstOnly) && firstOnly) return true;
            return false;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (t.m_GameObject.activeInHierarchy)
                {
                    T found = t.m_GameObject.GetComponent<T>();
                    if (found != null) return found;
                }
            return default;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            Messages.Send(this, methodName, value, value != null, options, 0);

        public void SendMessage(string methodName, SendMessageOptions options) =>
            Messages.Send(this, methodName, null, false, options, 0);

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            Messages.Send(this, methodName, value, value != null, options, 1);

        public void SendMessageUpwards(string methodName, SendMessageOptions options) =>
            Messages.Send(this, methodName, null, false, options, 1);

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            Messages.Send(this, methodName, value, value != null, options, 2);

        public void BroadcastMessage(string methodName, SendMessageOptions options) =>
            Messages.Send(this, methodName, null, false, options, 2);

        /// <summary>Finds an active object by name; a name with '/' is a path of names (a leading '/' anchors at a root).</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.m_Transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.m_Parent;
                    ok = t != null && t.m_GameObject.name == parts[i];
                }
                if (ok && (!rooted || t.m_Parent == null)) return go;
            }
            return null;
        }
    }

    internal enum ObjectKind { Scene, Kept, Asset }
}
