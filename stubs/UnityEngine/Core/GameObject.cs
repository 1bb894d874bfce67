// Stand-in for Unity's GameObject (UnityEngine): name, tag, layer, active state, component list, Find and SendMessage. Not Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformRef;
        internal bool activeSelfFlag = true;
        internal bool keptOnLoad;      // DontDestroyOnLoad (set on the root)
        internal bool assetRoot;       // made by Engine.Prefab
        internal bool pendingDestroy;
        string goName = "";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            transformRef = new Transform();
            transformRef.gameObjectRef = this;
            this.components.Add(transformRef);
            this.name = name;
            Engine.Register(this);
            Engine.RegisterComponent(transformRef);
            if (components != null)
                foreach (Type t in components) AddComponent(t);
        }

        internal override string GetName() => goName;
        internal override void SetName(string value)
        {
            value = value ?? "";
            if (value == goName) return;
            Engine.Rename(this, goName, value);
            goName = value;
        }

        public GameObject gameObject => this;
        public Transform transform => transformRef;
        /// <summary>
        /// Any string is accepted as a tag here. Unity instead throws when code sets a tag that is
        /// not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        int layerValue;
        public int layer
        {
            get { return layerValue; }
            set { if (value < 0 || value > 31) throw new ArgumentException("A game object can only be in one layer. The layer needs to be in the range [0...31]"); layerValue = value; }
        }
        public bool isStatic { get; set; }

        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformRef; t != null; t = t.parentRef)
                    if (!t.gameObjectRef.activeSelfFlag) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            Engine.RefreshHierarchy(this);
        }

        public bool CompareTag(string t) => tag == t;

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: not a component type: " + type);
            if (type == typeof(Transform)) return transformRef;
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transformRef)) return transformRef;
                return Transform.Replace(this, (Transform)Activator.CreateInstance(type, true));
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            AttachComponent(c);
            c.OnAttached();
            if (c is MonoBehaviour mb) Engine.Refresh(mb);
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c.gameObjectRef = this;
            components.Add(c);
            Engine.RegisterComponent(c);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }

        public Component[] GetComponents(Type type) => (Component[])Engine.Collect(type, this, false, false, true, asComponent: true);
        public T[] GetComponents<T>() => (T[])Engine.Collect(typeof(T), this, false, false, true);

        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Array a = Engine.Collect(type, this, true, includeInactive, false, firstOnly: true);
            return a.Length > 0 ? (Component)a.GetValue(0) : null;
        }
        public T[] GetComponentsInChildren<T>() => (T[])Engine.Collect(typeof(T), this, true, false, false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => (T[])Engine.Collect(typeof(T), this, true, includeInactive, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            (Component[])Engine.Collect(type, this, true, includeInactive, false, asComponent: true);

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transformRef; t != null; t = t.parentRef)
            {
                if (!t.gameObjectRef.activeInHierarchy) continue;
                Component c = t.gameObjectRef.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            for (Transform t = transformRef; t != null; t = t.parentRef)
                if (includeInactive || t.gameObjectRef.activeInHierarchy)
                    list.AddRange(t.gameObjectRef.GetComponents<T>());
            return list.ToArray();
        }

        // ---- messages ----
        public void SendMessage(string methodName) => Engine.Send(this, methodName, null, false);
        public void SendMessage(string methodName, object value) => Engine.Send(this, methodName, value, true);
        /// <summary>
        /// The options argument is ignored in this overload and the next, so RequireReceiver and
        /// DontRequireReceiver behave the same. In Unity, RequireReceiver logs an error when no
        /// component on the object has the method.
        /// </summary>
        public void SendMessage(string methodName, SendMessageOptions options) => Engine.Send(this, methodName, null, false);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.Send(this, methodName, value, true);
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, false);
        public void BroadcastMessage(string methodName, object value) => BroadcastMessage(methodName, value, true);
        void BroadcastMessage(string methodName, object value, bool hasArg)
        {
            foreach (Transform t in Engine.Subtree(transformRef))
                if (t.gameObjectRef.activeInHierarchy) Engine.Send(t.gameObjectRef, methodName, value, hasArg);
        }

        // ---- statics ----
        /// <summary>An active scene object by name; "a/b" walks children from a root named "a".</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') >= 0)
            {
                bool rooted = name.StartsWith("/");
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject g in Engine.ByName(parts[0]))
                {
                    if (rooted && g.transformRef.parentRef != null) continue;
                    if (!g.activeInHierarchy || Engine.IsAsset(g)) continue;
                    if (parts.Length == 1) return g;
                    Transform t = g.transformRef.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject g in Engine.ByName(name))
                if (!g.destroyed && g.activeInHierarchy && !Engine.IsAsset(g)) return g;
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
        /// <summary>
        /// Any tag string is accepted here, and an unknown one gives an empty array, or null
        /// through FindGameObjectWithTag. Unity instead throws for a tag that is not defined in the
        /// project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject g in Engine.AllObjects())
                if (g.tag == tag && g.activeInHierarchy) list.Add(g);
            return list.ToArray();
        }
    }
}
