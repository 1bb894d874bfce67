// Stand-in for Unity's player loop (UnityEngine): the object registry, message dispatch, frame step, destroys and scene loads, driven by the host. Not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's handle on the engine stand-in. Partial: other stand-in folders add members.</summary>
    public static partial class Engine
    {
        // ---------------- registry ----------------
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, List<GameObject>> byName = new Dictionary<string, List<GameObject>>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static bool building;

        /// <summary>Count of exceptions thrown by game scripts' messages, invokes, coroutines and engine events.</summary>
        public static int ExceptionCount { get; private set; }
        public static Exception LastException { get; private set; }
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        internal static void Register(GameObject g) { objects.Add(g); structureVersion++; }
        internal static void RegisterComponent(Component c)
        {
            components.Add(c);
            structureVersion++;
            if (c is MonoBehaviour mb) behaviours.Add(mb);
        }
        internal static void Rename(GameObject g, string oldName, string newName)
        {
            if (byName.TryGetValue(oldName, out List<GameObject> l)) l.Remove(g);
            if (!byName.TryGetValue(newName, out l)) byName[newName] = l = new List<GameObject>();
            l.Add(g);
        }
        static readonly List<GameObject> noObjects = new List<GameObject>();
        /// <summary>The registry's own list (read only; callers must not change names while iterating).</summary>
        internal static List<GameObject> ByName(string n)
        {
            return byName.TryGetValue(n, out List<GameObject> l) ? l : noObjects;
        }

        /// <summary>True for an object made by Engine.Prefab and everything parented under it.</summary>
        public static bool IsAsset(GameObject go)
        {
            if (ReferenceEquals(go, null)) return false;
            return go.transformRef.root.gameObjectRef.assetRoot;
        }

        /// <summary>An asset GameObject: gets no messages, is not found, survives scene loads; Instantiate makes live copies.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject g = new GameObject(name);
            g.assetRoot = true;
            structureVersion++;
            return g;
        }

        /// <summary>Live scene objects (active or not), in creation order; assets excluded.</summary>
        public static IEnumerable<GameObject> AllObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject g in objects)
                if (!g.destroyed && !IsAsset(g)) list.Add(g);
            return list;
        }

        /// <summary>Live components of type T on scene objects (active or not, enabled or not), in creation order.</summary>
        public static List<T> Live<T>() where T : class
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T t && !c.gameObjectRef.destroyed && !IsAsset(c.gameObjectRef)) list.Add(t);
            return list;
        }

        // Bumped on every change that can alter what FindObjectsOfType sees (objects, components, activity, parents).
        internal static int structureVersion;
        static readonly Dictionary<Type, KeyValuePair<int, Object[]>> findCache = new Dictionary<Type, KeyValuePair<int, Object[]>>();

        /// <summary>Live components (or GameObjects) of a type on active scene objects, typed array, cached per structure version.</summary>
        internal static Object[] FindLiveArray(Type type)
        {
            if (findCache.TryGetValue(type, out KeyValuePair<int, Object[]> hit) && hit.Key == structureVersion)
                return (Object[])hit.Value.Clone();
            List<Object> found = FindLive(type);
            Type elem = typeof(Object).IsAssignableFrom(type) ? type : typeof(Object);
            Array arr = Array.CreateInstance(elem, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            findCache[type] = new KeyValuePair<int, Object[]>(structureVersion, (Object[])arr);
            return (Object[])arr.Clone();
        }

        internal static List<Object> FindLive(Type type)
        {
            List<Object> list = new List<Object>();
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                foreach (GameObject g in objects)
                    if (!g.destroyed && g.activeInHierarchy && !IsAsset(g)) list.Add(g);
                if (type == typeof(GameObject)) return list;
            }
            IEnumerable<Component> pool = typeof(MonoBehaviour).IsAssignableFrom(type) ? behaviours : (IEnumerable<Component>)components;
            foreach (Component c in pool)
                if (!c.destroyed && type.IsInstanceOfType(c) && c.gameObjectRef.activeInHierarchy && !IsAsset(c.gameObjectRef)) list.Add(c);
            return list;
        }

        internal static List<Transform> Subtree(Transform root)
        {
            List<Transform> list = new List<Transform>();
            Stack<Transform> stack = new Stack<Transform>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                list.Add(t);
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
            return list;
        }

        internal static Array Collect(Type type, GameObject go, bool children, bool includeInactive, bool selfOnly,
            bool firstOnly = false, bool asComponent = false)
        {
            List<Component> found = new List<Component>();
            IEnumerable<Transform> nodes = selfOnly ? new[] { go.transformRef } : (IEnumerable<Transform>)Subtree(go.transformRef);
            foreach (Transform t in nodes)
            {
                if (!selfOnly && !includeInactive && !t.gameObjectRef.activeInHierarchy) continue;
                foreach (Component c in t.gameObjectRef.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) { found.Add(c); if (firstOnly) break; }
                if (firstOnly && found.Count > 0) break;
            }
            Array arr = Array.CreateInstance(asComponent ? typeof(Component) : type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return arr;
        }

        // ---------------- activation ----------------
        /// <summary>Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object and enabled flag.</summary>
        internal static void Refresh(MonoBehaviour b)
        {
            if (b.destroyed || b.gameObjectRef == null) return;
            GameObject g = b.gameObjectRef;
            bool live = !building && !g.destroyed && g.activeInHierarchy && !IsAsset(g);
            if (live && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null, false, out _);
                if (b.destroyed) return;
                live = !g.destroyed && g.activeInHierarchy && !IsAsset(g);
            }
            bool want = live && b.awoken && b.enabledFlag;
            if (want && !b.enabledNotified)
            {
                b.enabledNotified = true;
                Call(b, "OnEnable", null, false, out _);
            }
            else if (!want && b.enabledNotified)
            {
                b.enabledNotified = false;
                Call(b, "OnDisable", null, false, out _);
            }
        }

        internal static void RefreshHierarchy(GameObject g)
        {
            structureVersion++;
            foreach (Transform t in Subtree(g.transformRef))
                foreach (Component c in t.gameObjectRef.components.ToArray())
                    if (c is MonoBehaviour mb) Refresh(mb);
        }

        static void RefreshAll()
        {
            foreach (MonoBehaviour b in behaviours.ToArray()) Refresh(b);
        }

        // ---------------- messages ----------------
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The overloads of a message on the most derived class that declares it, private ones included.</summary>
        internal static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo[] ms)) return ms;
            ms = Array.Empty<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                List<MethodInfo> list = new List<MethodInfo>();
                foreach (MethodInfo m in t.GetMethods(AllInstance))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
                if (list.Count > 0) { ms = list.ToArray(); break; }
            }
            methodCache[(type, name)] = ms;
            return ms;
        }

        static readonly Dictionary<(Type, string), MethodInfo> noArgCache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo NoArg(Type type, string name)
        {
            if (noArgCache.TryGetValue((type, name), out MethodInfo hit)) return hit;
            MethodInfo found = null;
            foreach (MethodInfo m in Methods(type, name)) if (m.GetParameters().Length == 0) { found = m; break; }
            noArgCache[(type, name)] = found;
            return found;
        }

        static readonly string[] frameMessages = { "FixedUpdate", "Update", "LateUpdate" };

        /// <summary>Per behaviour, bound once: FixedUpdate, Update, LateUpdate as direct delegates (null when absent).</summary>
        static Action[] FrameCalls(MonoBehaviour b)
        {
            if (b.frameCalls != null) return b.frameCalls;
            Action[] calls = new Action[frameMessages.Length];
            for (int i = 0; i < calls.Length; i++)
            {
                MethodInfo m = NoArg(b.GetType(), frameMessages[i]);
                if (m == null) continue;
                if (m.ReturnType == typeof(void)) calls[i] = (Action)Delegate.CreateDelegate(typeof(Action), b, m);
                else calls[i] = () => Invoke(b, m, null);
            }
            return b.frameCalls = calls;
        }

        /// <summary>Calls a message on one behaviour: with the argument if a one-parameter overload takes it, else
        /// without. A method returning IEnumerator is started as a coroutine (its Coroutine is returned).</summary>
        internal static object Call(MonoBehaviour b, string name, object arg, bool hasArg, out bool found)
        {
            found = false;
            MethodInfo pick = null;
            object[] args = null;
            MethodInfo[] ms = Methods(b.GetType(), name);
            if (ms.Length == 0) return null;
            if (hasArg)
                foreach (MethodInfo m in ms)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != 1) continue;
                    if (TryConvert(arg, ps[0].ParameterType, out object conv)) { pick = m; args = new[] { conv }; break; }
                }
            if (pick == null)
                foreach (MethodInfo m in ms)
                    if (m.GetParameters().Length == 0) { pick = m; break; }
            if (pick == null && !hasArg)
                foreach (MethodInfo m in ms)
                {
                    Type pt = m.GetParameters()[0].ParameterType;
                    pick = m; args = new[] { pt.IsValueType ? Activator.CreateInstance(pt) : null }; break;
                }
            if (pick == null) return null;
            found = true;
            return Invoke(b, pick, args);
        }

        static bool TryConvert(object arg, Type to, out object result)
        {
            result = arg;
            if (arg == null) return !to.IsValueType || Nullable.GetUnderlyingType(to) != null;
            if (to.IsInstanceOfType(arg)) return true;
            if (arg is IConvertible && (to.IsPrimitive || to == typeof(decimal)))
            {
                try { result = Convert.ChangeType(arg, to, System.Globalization.CultureInfo.InvariantCulture); return true; }
                catch { return false; }
            }
            return false;
        }

        static object Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            object r;
            try { r = m.Invoke(b, args); }
            catch (TargetInvocationException e) { ReportException(b.GetType().Name + "." + m.Name, e.InnerException ?? e); return null; }
            if (r is IEnumerator e2 && typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return StartCoroutine(b, e2);
            return r;
        }

        /// <summary>Logs an exception from game code as Unity's console would, and counts it.</summary>
        public static void ReportException(string where, Exception e)
        {
            ExceptionCount++;
            LastException = e;
            string first = "";
            if (e.StackTrace != null)
            {
                string[] lines = e.StackTrace.Split('\n');
                if (lines.Length > 0) first = "\n  " + lines[0].Trim();
            }
            Console.Out.WriteLine("Exception in " + where + ": " + e.GetType().Name + ": " + e.Message + first);
            Console.Out.Flush();
        }

        /// <summary>GameObject.SendMessage: the named method on every MonoBehaviour of the object (disabled ones
        /// too, as in Unity); no receiver is not an error. Assets get nothing.</summary>
        internal static void Send(GameObject g, string name, object arg, bool hasArg)
        {
            // A GameObject with no behaviour that has the method is silently skipped. Unity's
            // SendMessage, whose default option is RequireReceiver, logs an error in that case.
            if (IsDead(g) || IsAsset(g)) return;
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Call(mb, name, arg, hasArg, out _);
        }

        static bool IsDead(Object o) => Object.IsDead(o);

        static void Dispatch(int which)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.destroyed || !b.enabledNotified || !b.started) continue;
                Action a = FrameCalls(b)[which];
                if (a == null) continue;
                try { a(); }
                catch (Exception e) { ReportException(b.GetType().Name + "." + frameMessages[which], e); }
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.destroyed || !b.enabledNotified || b.started) continue;
                b.started = true;
                Call(b, "Start", null, false, out _);
            }
        }

        // ---------------- invokes ----------------
        sealed class InvokeEntry
        {
            public MonoBehaviour owner; public string method; public double due; public float repeat; public bool cancelled;
        }
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        internal static void AddInvoke(MonoBehaviour b, string method, float delay, float repeat)
        {
            if (NoArg(b.GetType(), method) == null)
            {
                Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { owner = b, method = method, due = Time.timeD + Math.Max(0f, delay), repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour b, string method)
        {
            foreach (InvokeEntry e in invokes)
                if (ReferenceEquals(e.owner, b) && (method == null || e.method == method)) e.cancelled = true;
            invokes.RemoveAll(e => e.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour b, string method)
        {
            foreach (InvokeEntry e in invokes)
                if (!e.cancelled && ReferenceEquals(e.owner, b) && (method == null || e.method == method)) return true;
            return false;
        }

        static void RunInvokes()
        {
            InvokeEntry[] snap = invokes.ToArray();
            Array.Sort(snap, (a, b) => a.due.CompareTo(b.due));
            foreach (InvokeEntry e in snap)
            {
                if (e.cancelled) continue;
                if (e.owner.destroyed) { e.cancelled = true; continue; }
                if (e.due > Time.timeD + 1e-7) continue;
                // Here a repeat of zero or less makes the entry fire once and be dropped. Unity's
                // InvokeRepeating instead rejects a repeat rate that small with an exception.
                if (e.repeat > 0) e.due += e.repeat;
                else e.cancelled = true;
                Call(e.owner, e.method, null, false, out _);
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        // ---------------- coroutines ----------------
        static readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (b.destroyed || !b.gameObjectRef.activeInHierarchy || IsAsset(b.gameObjectRef))
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = b, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.lastFrame = Time.frameCountValue;
            while (true)
            {
                if (co.stack.Count == 0) { co.done = true; return; }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { ReportException(co.owner.GetType().Name + " coroutine", e); co.done = true; return; }
                if (!moved) { co.stack.Pop(); continue; }
                object y = top.Current;
                co.waitingOn = y;
                if (y is WaitForSeconds w) { co.resumeAt = Time.timeD + w.seconds; return; }
                if (y is Coroutine) return;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                // Every yielded value other than WaitForSeconds, Coroutine or IEnumerator waits
                // only for the next frame's coroutine pass. In Unity, WaitForFixedUpdate resumes
                // after the physics step and WaitForEndOfFrame resumes after rendering.
                return;  // null and anything else: next frame
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObjectRef.activeInHierarchy) { co.done = true; continue; }
                if (co.lastFrame == Time.frameCountValue) continue;
                if (co.waitingOn is WaitForSeconds && Time.timeD + 1e-7 < co.resumeAt) continue;
                if (co.waitingOn is Coroutine inner && !inner.done) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour b, Coroutine which, IEnumerator routine, string method)
        {
            foreach (Coroutine co in coroutines)
            {
                if (!ReferenceEquals(co.owner, b)) continue;
                if (which != null && !ReferenceEquals(co, which)) continue;
                if (routine != null && !ReferenceEquals(co.root, routine)) continue;
                if (method != null && co.methodName != method) continue;
                co.done = true;
            }
        }

        // ---------------- destroy ----------------
        static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (IsDead(obj)) return;
            pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.timeD + Math.Max(0f, delay)));
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<Object> due = new List<Object>();
                pendingDestroys.RemoveAll(p =>
                {
                    if (IsDead(p.Key)) return true;
                    if (p.Value <= Time.timeD + 1e-7) { due.Add(p.Key); return true; }
                    return false;
                });
                if (due.Count == 0) break;
                foreach (Object o in due) DestroyNow(o, false);
            }
        }

        internal static void DestroyNow(Object obj, bool immediate)
        {
            if (IsDead(obj)) return;
            switch (obj)
            {
                case GameObject g: DestroyGameObject(g); break;
                case Transform _: Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the GameObject instead."); break;
                case Component c: DestroyComponent(c); break;
                default: obj.destroyed = true; structureVersion++; break;
            }
        }

        static void DestroyGameObject(GameObject g)
        {
            if (g.pendingDestroy) return;
            structureVersion++;
            List<Transform> nodes = Subtree(g.transformRef);
            foreach (Transform t in nodes) t.gameObjectRef.pendingDestroy = true;
            foreach (Transform t in nodes)
                foreach (Component c in t.gameObjectRef.components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed && b.enabledNotified)
                    {
                        b.enabledNotified = false;
                        Call(b, "OnDisable", null, false, out _);
                    }
            foreach (Transform t in nodes)
                foreach (Component c in t.gameObjectRef.components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed && b.awoken)
                        Call(b, "OnDestroy", null, false, out _);
            Transform root = g.transformRef;
            root.parentRef?.children.Remove(root);
            root.parentRef = null;
            foreach (Transform t in nodes)
            {
                GameObject go = t.gameObjectRef;
                foreach (Component c in go.components)
                    if (!c.destroyed) { c.destroyed = true; c.OnDetached(); }
                go.destroyed = true;
                structureVersion++;
                if (byName.TryGetValue(go.name, out List<GameObject> l)) l.Remove(go);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.enabledNotified) { b.enabledNotified = false; Call(b, "OnDisable", null, false, out _); }
                if (b.awoken && !b.destroyed) Call(b, "OnDestroy", null, false, out _);
            }
            if (c.destroyed) return;
            c.destroyed = true;
            structureVersion++;
            c.gameObjectRef?.components.Remove(c);
            c.OnDetached();
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        // ---------------- Instantiate ----------------
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Instance fields from the given type up to (not including) Object/Component/Behaviour/MonoBehaviour/Transform.</summary>
        static FieldInfo[] CopiedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fs)) return fs;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                 && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(AllInstance))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsLiteral) list.Add(f);
            fs = list.ToArray();
            fieldCache[type] = fs;
            return fs;
        }

        internal static Object CloneObject(Object original, Transform parent, PosRot posRot, bool worldPositionStays)
        {
            if (IsDead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObjectRef;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (src == null)
            {
                Object plain = (Object)MemberwiseCloneOf(original);
                plain.AssignNewId();
                map[original] = plain;
                foreach (FieldInfo f in CopiedFields(original.GetType())) f.SetValue(plain, Remap(f.GetValue(original), map));
                return plain;
            }

            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject rootCopy = CopyNode(src, null, map, pairs, true);
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                foreach (FieldInfo f in CopiedFields(p.Key.GetType()))
                    f.SetValue(p.Value, Remap(f.GetValue(p.Key), map));
                if (p.Key is Behaviour sb) ((Behaviour)p.Value).enabledFlag = sb.enabledFlag;
            }

            Transform rt = rootCopy.transformRef;
            Transform st = src.transformRef;
            if (parent != null)
            {
                rt.parentRef = parent;
                parent.children.Add(rt);
                if (worldPositionStays) { rt.position = st.position; rt.rotation = st.rotation; }
            }
            else
            {
                rt.localPosition = st.position;
                rt.localRotation = st.rotation;
            }
            if (posRot.set) { rt.position = posRot.position; rt.rotation = posRot.rotation; }

            foreach (KeyValuePair<Component, Component> p in pairs) p.Value.OnAttached();
            RefreshHierarchy(rootCopy);
            if (original is GameObject) return rootCopy;
            return map.TryGetValue(original, out object copied) ? (Object)copied : null;
        }

        static GameObject CopyNode(GameObject s, Transform parentCopy, Dictionary<object, object> map,
            List<KeyValuePair<Component, Component>> pairs, bool isRoot)
        {
            GameObject d = new GameObject(isRoot ? s.name + "(Clone)" : s.name);
            d.tag = s.tag;
            d.layer = s.layer;
            d.activeSelfFlag = s.activeSelfFlag;
            Transform st = s.transformRef;
            Transform dt = d.transformRef;
            if (st.GetType() != typeof(Transform))
                dt = Transform.Replace(d, (Transform)Activator.CreateInstance(st.GetType(), true));
            dt.CopyLocalFrom(st);
            map[s] = d;
            map[st] = dt;
            pairs.Add(new KeyValuePair<Component, Component>(st, dt));   // copies RectTransform's own fields
            if (parentCopy != null) { dt.parentRef = parentCopy; parentCopy.children.Add(dt); }
            foreach (Component c in s.components.ToArray())
            {
                if (c.destroyed || c is Transform) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                d.AttachComponent(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in st.children.ToArray())
                if (!child.destroyed) CopyNode(child.gameObjectRef, dt, map, pairs, false);
            return d;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object MemberwiseCloneOf(object o) => memberwiseClone.Invoke(o, null);

        /// <summary>Unity objects inside the copy point at the copy; arrays, List&lt;T&gt; and ArrayList become new
        /// collections; delegates aimed at a copied object are re-aimed at its copy; UnityEvents and [Serializable]
        /// stand-in classes are cloned; anything else is shared.</summary>
        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string || v is Type) return v;
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                if (a.Rank != 1) return a.Clone();
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object x in (IList)v) nl.Add(Remap(x, map));
                return nl;
            }
            if (t == typeof(ArrayList))
            {
                ArrayList nl = new ArrayList();
                map[v] = nl;
                foreach (object x in (ArrayList)v) nl.Add(Remap(x, map));
                return nl;
            }
            if (v is Delegate d)
            {
                Delegate[] parts = d.GetInvocationList();
                bool changed = false;
                for (int i = 0; i < parts.Length; i++)
                    if (parts[i].Target is Object target && map.TryGetValue(target, out object nt))
                    {
                        parts[i] = Delegate.CreateDelegate(parts[i].GetType(), nt, parts[i].Method);
                        changed = true;
                    }
                return changed ? Delegate.Combine(parts) : d;
            }
            if (IsClonedClass(t))
            {
                object c = MemberwiseCloneOf(v);
                map[v] = c;
                foreach (FieldInfo f in PlainFields(t)) f.SetValue(c, Remap(f.GetValue(v), map));
                return c;
            }
            return v;
        }

        static bool IsClonedClass(Type t)
        {
            for (Type b = t; b != null; b = b.BaseType)
                if (b.Name == "UnityEventBase" || b.Namespace == "UnityEngine.Events") return true;
            return t.Assembly == typeof(Object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static FieldInfo[] PlainFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fs)) return fs;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(AllInstance))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsLiteral) list.Add(f);
            fs = list.ToArray();
            fieldCache[type] = fs;
            return fs;
        }

        // ---------------- scenes ----------------
        sealed class SceneInfo { public string name; public int index; public Action builder; }
        static readonly Dictionary<string, SceneInfo> scenes = new Dictionary<string, SceneInfo>();
        static string pendingScene;
        static SceneInfo current;

        public static string SceneName => current?.name ?? "";
        public static int SceneIndex => current?.index ?? -1;

        /// <summary>Registers (or replaces) the builder of a scene: it creates the scene's objects in code.</summary>
        public static void RegisterScene(string name, int buildIndex, Action builder)
        {
            scenes[name] = new SceneInfo { name = name, index = buildIndex, builder = builder };
        }

        internal static void RequestLoad(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                ReportException("SceneManager.LoadScene", new InvalidOperationException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"));
                return;
            }
            pendingScene = name;
        }

        internal static void RequestLoad(int index)
        {
            foreach (SceneInfo s in scenes.Values)
                if (s.index == index) { pendingScene = s.name; return; }
            ReportException("SceneManager.LoadScene", new InvalidOperationException("Scene with build index " + index + " couldn't be loaded"));
        }

        /// <summary>Loads a scene at once: every scene object not kept by DontDestroyOnLoad is destroyed (OnDisable,
        /// OnDestroy), the builder runs (no messages while it runs), then the new objects get Awake/OnEnable in
        /// creation order and the kept ones OnLevelWasLoaded(buildIndex). Start comes before their first Update.</summary>
        public static void LoadSceneNow(string name)
        {
            if (!scenes.TryGetValue(name, out SceneInfo info))
                throw new ArgumentException("Scene '" + name + "' is not registered");
            pendingScene = null;
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transformRef.parentRef == null && !g.keptOnLoad && !g.assetRoot)
                    DestroyGameObject(g);
            List<MonoBehaviour> survivors = new List<MonoBehaviour>();
            foreach (MonoBehaviour b in behaviours)
                if (!b.destroyed && !b.gameObjectRef.destroyed) survivors.Add(b);
            current = info;
            Time.levelLoadTime = Time.timeD;
            building = true;
            try { info.builder?.Invoke(); }
            finally { building = false; }
            RefreshAll();
            foreach (MonoBehaviour b in survivors)
                if (!b.destroyed && b.awoken && b.gameObjectRef.activeInHierarchy && !IsAsset(b.gameObjectRef))
                    Call(b, "OnLevelWasLoaded", info.index, true, out _);
            Compact();
        }

        // ---------------- frame loop ----------------
        public static event Action<float> OnFixedStep;
        public static event Action<float> OnUpdate;
        public static event Action OnReset;

        /// <summary>One frame of 0.02 s x timeScale: Start, FixedUpdate, OnFixedStep (physics) [both skipped while
        /// paused], Start, Update, invokes, coroutines, OnUpdate (animator), LateUpdate, destroys, pending scene load.</summary>
        public static void Step()
        {
            {
                Time.BeginFrame();
                float dt = Time.deltaTime;
                RunStarts();
                if (dt > 0)
                {
                    // FixedUpdate and OnFixedStep run exactly once per frame with the frame's own
                    // delta. Unity runs FixedUpdate zero or more times per frame to keep pace with
                    // its fixed timestep.
                    Dispatch(0);
                    RaiseFloat(OnFixedStep, dt, "Engine.OnFixedStep");
                }
                RunStarts();
                Dispatch(1);
                RunInvokes();
                RunCoroutines();
                RaiseFloat(OnUpdate, dt, "Engine.OnUpdate");
                Dispatch(2);
                ProcessDestroys();
                Input.EndFrame();
                if (pendingScene != null) LoadSceneNow(pendingScene);
                Compact();
            }
        }

        static void RaiseFloat(Action<float> ev, float dt, string where)
        {
            if (ev == null) return;
            foreach (Action<float> h in ev.GetInvocationList())
            {
                try { h(dt); }
                catch (Exception e) { ReportException(where, e); }
            }
        }

        /// <summary>Steps until `seconds` of game time have passed; while timeScale is 0 each frame counts 0.02 s so a
        /// paused game still returns.</summary>
        public static void Run(float seconds)
        {
            double progress = 0;
            while (progress < seconds - 1e-6)
            {
                double before = Time.timeD;
                Step();
                double passed = Time.timeD - before;
                progress += passed > 0 ? passed : Time.fixedDeltaTime;
            }
        }

        /// <summary>Destroys every object (kept ones and assets too) without messages, drops invokes, coroutines,
        /// pending destroys and a pending load; time, frameCount, timeScale, Input, Random seed and the exception
        /// count start over; then raises OnReset. Scene registrations stay.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            objects.Clear();
            byName.Clear();
            findCache.Clear();
            structureVersion++;
            components.Clear();
            behaviours.Clear();
            invokes.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            pendingScene = null;
            current = null;
            building = false;
            Time.ResetClock();
            Input.Clear();
            Random.InitState(1);
            ExceptionCount = 0;
            LastException = null;
            QuitRequested = false;
            OnReset?.Invoke();
        }
    }
}
