// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): attachment to a GameObject, enabled state, Invoke and coroutines. Not Unity.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject => gameObjectRef;
        public Transform transform => gameObjectRef?.transformRef;
        public string tag
        {
            get { return gameObjectRef.tag; }
            set { gameObjectRef.tag = value; }
        }
        /// <summary>
        /// This stub only compares strings, so a tag that is not defined simply gives false, unlike
        /// Unity, which reports an error for such a tag.
        /// </summary>
        public bool CompareTag(string t) => gameObjectRef.tag == t;

        /// <summary>Hook for stand-in components: called once the component is on its GameObject (AddComponent, or after
        /// Instantiate copied its fields), before any message. Assets get it too.</summary>
        internal virtual void OnAttached() { }
        /// <summary>Hook for stand-in components: called when the component is destroyed (not on Engine.Reset).</summary>
        internal virtual void OnDetached() { }

        public Component GetComponent(Type type) => gameObjectRef.GetComponent(type);
        public T GetComponent<T>() => gameObjectRef.GetComponent<T>();
        public Component GetComponent(string type) => gameObjectRef.GetComponent(type);
        public T[] GetComponents<T>() => gameObjectRef.GetComponents<T>();
        public Component[] GetComponents(Type type) => gameObjectRef.GetComponents(type);
        public T GetComponentInChildren<T>() => gameObjectRef.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObjectRef.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => gameObjectRef.GetComponentInChildren(type);
        public T[] GetComponentsInChildren<T>() => gameObjectRef.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectRef.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => gameObjectRef.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => gameObjectRef.GetComponentInParent<T>();
        public Component GetComponentInParent(Type type) => gameObjectRef.GetComponentInParent(type);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObjectRef.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName) => gameObjectRef.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObjectRef.SendMessage(methodName, value);
        /// <summary>
        /// The options argument is ignored in this stub, so a call behaves the same whether or not
        /// a receiver is required, unlike Unity, which reports an error under RequireReceiver when
        /// nothing handles the message.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObjectRef.SendMessage(methodName, value);
        public void BroadcastMessage(string methodName) => gameObjectRef.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object value) => gameObjectRef.BroadcastMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb) Engine.Refresh(mb);
            }
        }

        public bool isActiveAndEnabled => enabledFlag && gameObjectRef != null && gameObjectRef.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // Engine bookkeeping (not copied by Instantiate: it stops at the game's own fields and Behaviour.enabled).
        internal bool awoken, started, enabledNotified;
        internal Action[] frameCalls;

        public bool useGUILayout { get; set; } = true;

        public static void print(object message) => Debug.Log(message);

        // ---- Invoke ----
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvokes(this, methodName);
        public bool IsInvoking() => Engine.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            object r = Engine.Call(this, methodName, value, value != null, out bool found);
            if (!found) Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
            Coroutine co = r as Coroutine;
            if (co != null) co.methodName = methodName;
            return co;
        }
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, routine, null, null);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, null, routine, null);
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, null, null, methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, null, null, null);
    }

    public class YieldInstruction { }

    /// <summary>A running coroutine; yield it from another coroutine to wait for it to finish.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal IEnumerator root;
        internal string methodName;
        internal object waitingOn;   // null (next frame), WaitForSeconds end time (double), or a Coroutine
        internal double resumeAt;
        internal bool done;
        internal int lastFrame;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }
}
