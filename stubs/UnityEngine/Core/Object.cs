// Stand-in for Unity's Object (UnityEngine): identity, Unity-style null for destroyed objects, Instantiate/Destroy/Find statics. Not Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int instanceId = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public string name
        {
            get { return this is Component c && c.gameObject is GameObject g ? g.name : GetName(); }
            set { if (this is Component c && c.gameObject is GameObject g) g.name = value; else SetName(value); }
        }

        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) { objectName = value ?? ""; }

        public int GetInstanceID() => instanceId;
        internal void AssignNewId() { instanceId = ++nextId; }

        internal static bool IsDead(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsDead(a), bn = IsDead(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsDead(o);

        /// <summary>Equals(null) is true once the object is destroyed, as in Unity.</summary>
        public override bool Equals(object other)
        {
            if (other == null) return destroyed;
            if (other is Object o) return this == o;
            return false;
        }
        public override int GetHashCode() => instanceId;
        public override string ToString() => (IsDead(this) ? "null" : name) + " (" + GetType().FullName + ")";

        // ---- statics ----
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.CloneObject(original, null, default, false);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Engine.CloneObject(original, null, new PosRot(position, rotation), false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.CloneObject(original, parent, default, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Engine.CloneObject(original, parent, default, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Engine.CloneObject(original, parent, new PosRot(position, rotation), false);
        public static Object Instantiate(Object original) => Engine.CloneObject(original, null, default, false);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Engine.CloneObject(original, null, new PosRot(position, rotation), false);

        public static void Destroy(Object obj) => Engine.ScheduleDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.ScheduleDestroy(obj, t);
        /// <summary>
        /// This overload and the next always pass true to Engine.DestroyNow, so
        /// allowDestroyingAssets is ignored. Unity refuses to destroy an asset unless that argument
        /// is true.
        /// </summary>
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj, true);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj, true);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!IsDead(go)) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = Engine.FindLiveArray(type);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>The array's element type is the asked type, so `as Spawner[]` works as in Unity.</summary>
        public static Object[] FindObjectsOfType(Type type) => Engine.FindLiveArray(type);
    }

    internal struct PosRot
    {
        public bool set;
        public Vector3 position;
        public Quaternion rotation;
        public PosRot(Vector3 p, Quaternion r) { set = true; position = p; rotation = r; }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }
}
