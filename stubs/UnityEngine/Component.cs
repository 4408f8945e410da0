// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (engine core): component access,
// enable/disable messages, coroutines and Invoke (run by EngineHost's player loop).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject go;

        /// <summary>Unity: a destroyed component's object cannot be read.</summary>
        public GameObject gameObject => destroyed ? throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.") : go;
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        internal override string GetName() => go?.name;
        internal override void SetName(string value) { if (go != null) go.name = value; }

        /// <summary>Hook of the player loop: called once a frame, after Update/coroutines/Invokes and before LateUpdate,
        /// on every live component whose GameObject is active (Behaviours only while enabled). Animation/AudioSource override it.</summary>
        internal virtual void EngineFrame() { }

        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(string type) => go.GetComponent(type);
        public Component[] GetComponents(Type type) => go.GetComponents(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, value, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessageUpwards(methodName, value, options);

        internal override void DestroyNow()
        {
            if (destroyed || this is Transform) return;
            Teardown();
            if (go != null) RemoveRef(go.components, this);
        }
        /// <summary>OnDisable (if it was enabled on an active object) and OnDestroy (if it was awoken), then marks it destroyed.</summary>
        internal void Teardown()
        {
            if (destroyed) return;
            if (this is Behaviour b && b.awoken)
            {
                if (b.onEnableSent) { b.onEnableSent = false; b.Message("OnDisable"); }
                b.Message("OnDestroy");
            }
            destroyed = true;
        }
    }

    public partial class Behaviour : Component
    {
        internal bool enabledFlag = true, awoken, onEnableSent;

        /// <summary>enabled = false stops Update/LateUpdate/FixedUpdate and sends OnDisable; true sends OnEnable.</summary>
        public bool enabled
        {
            get => enabledFlag;
            set { if (enabledFlag != value) { enabledFlag = value; Sync(); } }
        }

        internal void Message(string name) { if (this is MonoBehaviour mb) EngineHost.Send(mb, name, null, out _); }

        /// <summary>Brings the messages in line with the state: Awake the first time the object is active in the
        /// hierarchy, OnEnable/OnDisable when (active and enabled) changes; deactivation stops the coroutines.</summary>
        internal void Sync()
        {
            if (destroyed || go == null || go.isAsset) return;
            if (!awoken && go.activeInHierarchy) { awoken = true; Message("Awake"); if (destroyed) return; }
            bool on = awoken && enabledFlag && go.activeInHierarchy;
            if (on != onEnableSent) { onEnableSent = on; Message(on ? "OnEnable" : "OnDisable"); }
            if (!go.activeInHierarchy && this is MonoBehaviour mb) mb.StopAllCoroutines();
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool started;

        public static void print(object message) => Debug.Log(message);

        /// <summary>Runs the routine up to its first yield now; the player loop resumes it. Fails on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => StartRoutine(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            EngineHost.Send(this, methodName, value, out object result);
            if (result is IEnumerator e) return StartRoutine(e, methodName);
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }
        internal Coroutine StartRoutine(IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (go == null || !go.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, method = methodName };
            c.stack.Push(routine);
            EngineHost.routines.Add(c);
            c.Advance();
            return c;
        }
        public void StopCoroutine(string methodName) { foreach (var c in EngineHost.routines) if (c.owner == this && c.method == methodName) c.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in EngineHost.routines) if (c.owner == this && c.stack.Contains(routine)) c.done = true; }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() { foreach (var c in EngineHost.routines) if (c.owner == this) c.done = true; }

        /// <summary>Calls the named method (private too) after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate)
            => EngineHost.invokes.Add(new EngineHost.Invocation { target = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => i.target == this);
        public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        public bool IsInvoking() => EngineHost.invokes.Exists(i => i.target == this);
        public bool IsInvoking(string methodName) => EngineHost.invokes.Exists(i => i.target == this && i.method == methodName);
    }

    public partial class YieldInstruction { }
    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }
    public sealed partial class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A running coroutine: a stack of IEnumerators (nested ones yielded directly) and what it waits for.</summary>
    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> ready;
        internal bool done;

        /// <summary>Resumes the routine if what it waits for is over: null waits a frame, WaitForSeconds scaled time,
        /// Coroutine/WWW/AsyncOperation until done, an IEnumerator runs nested.</summary>
        internal void Advance()
        {
            while (!done)
            {
                if (owner.destroyed) { done = true; return; }
                if (ready != null && !ready()) return;
                ready = null;
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { EngineHost.Report(e); done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                int frame = Time.frameCount;
                switch (top.Current)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case WaitForSeconds w: float until = Time.time + w.seconds; ready = () => Time.time >= until; return;
                    case Coroutine other: ready = () => other.done; return;
                    case AsyncOperation op: ready = () => op.isDone; return;
                    case WWW www: ready = () => www.isDone; return;
                    default: ready = () => Time.frameCount > frame; return;
                }
            }
        }
    }
}
