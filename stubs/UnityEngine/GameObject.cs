// Stand-in for UnityEngine.GameObject (engine core): components, Unity 4 activation (`active`,
// SetActiveRecursively), tag/layer, GetComponent family, SendMessage, static Find.
// Objects built by the descriptor loader are assets (prefabs): not in the scene, no messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true, keepOnLoad, isAsset;
        readonly Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) : this(false, name)
        {
            foreach (var t in components) AddComponent(t);
        }
        /// <summary>asset = true: a prefab object kept out of the scene (no messages, not found, not updated).</summary>
        internal GameObject(bool asset, string name)
        {
            this.name = name;
            isAsset = asset;
            tr = new Transform();
            Attach(tr);
            if (!asset) EngineHost.objects.Add(this);
        }

        internal void Attach(Component c) { c.go = this; components.Add(c); }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is kept as a tag here; Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool CompareTag(string t) => tag == t;

        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && (tr.parentT == null || tr.parentT.gameObject.activeInHierarchy);
        /// <summary>Unity 4: reads activeInHierarchy, writes SetActive.</summary>
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public void SetActive(bool value) { if (activeSelfFlag != value) ChangeActive(this, () => activeSelfFlag = value); }
        public void SetActiveRecursively(bool state) => ChangeActive(this, () => { foreach (var g in Subtree()) g.activeSelfFlag = state; });

        internal List<GameObject> Subtree() { var l = new List<GameObject>(); Collect(l); return l; }
        void Collect(List<GameObject> l) { l.Add(this); foreach (var c in tr.children) c.gameObject.Collect(l); }

        /// <summary>Runs change, then Awake/OnEnable or OnDisable on every object of root's subtree whose activeInHierarchy flipped.</summary>
        internal static void ChangeActive(GameObject root, Action change)
        {
            var list = root.Subtree();
            var was = new bool[list.Count];
            for (int i = 0; i < list.Count; i++) was[i] = list[i].activeInHierarchy;
            change();
            for (int i = 0; i < list.Count; i++)
                if (list[i].activeInHierarchy != was[i]) list[i].Activated();
        }
        internal void Activated()
        {
            if (isAsset) return;
            foreach (var c in components.ToArray())
            {
                if (destroyed) return;
                if (c is Behaviour b && !c.destroyed) b.Sync();
            }
        }

        /// <summary>Adds a component; on an active scene object its Awake and OnEnable run before this returns. Abstract types give null.</summary>
        public Component AddComponent(Type type)
        {
            if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent: cannot add " + type); return null; }
            if (type == typeof(Transform)) return tr;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is Behaviour b) b.Sync();
            return c;
        }
        public T AddComponent<T>() where T : Component => AddComponent(typeof(T)) as T;
        public Component AddComponent(string className) => AddComponent(Cloner.FindType(className));

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type) { var t = Cloner.FindType(type); return t == null ? null : GetComponent(t); }
        public Component[] GetComponents(Type type) => Gather(type, false, false).ToArray();
        public T[] GetComponents<T>() => Cast<T>(Gather(typeof(T), false, false));
        public Component GetComponentInChildren(Type type) { var l = Gather(type, true, false); return l.Count > 0 ? l[0] : null; }
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Gather(type, true, includeInactive).ToArray();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Cast<T>(Gather(typeof(T), true, includeInactive));
        public T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t.parentT)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent(typeof(T)) is Component c) return (T)(object)c;
            return default;
        }

        /// <summary>Self first, then children depth first; inactive objects only when includeInactive (Unity 4).</summary>
        List<Component> Gather(Type type, bool children, bool includeInactive)
        {
            var l = new List<Component>();
            Gather(type, children, includeInactive, l);
            return l;
        }
        void Gather(Type type, bool children, bool includeInactive, List<Component> l)
        {
            if (children && !includeInactive && !activeInHierarchy) return;
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
            if (children) foreach (var ch in tr.children.ToArray()) ch.gameObject.Gather(type, true, includeInactive, l);
        }
        static T[] Cast<T>(List<Component> l) { var a = new T[l.Count]; for (int i = 0; i < a.Length; i++) a[i] = (T)(object)l[i]; return a; }

        /// <summary>Calls the method of that name (private too, zero or one parameter) on every MonoBehaviour of this active object.</summary>
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (var c in components.ToArray())
                    if (c is MonoBehaviour mb && !c.destroyed && EngineHost.Send(mb, methodName, value, out _)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        /// <summary>
        /// options is ignored here, and no error is logged when nothing receives the message; Unity
        /// logs one under RequireReceiver.
        /// </summary>
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var g in Subtree()) if (g.activeInHierarchy) g.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }
        /// <summary>
        /// options is ignored here in the same way as in BroadcastMessage.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (var t = tr; t != null; t = t.parentT) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>First active scene object with that name; a name with '/' is a path ("/Root/Child" from a root).</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (var g in EngineHost.objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy || g.name != parts[0]) continue;
                if (name.StartsWith("/") && g.tr.parentT != null) continue;
                if (parts.Length == 1) return g;
                var t = g.tr.Find(name.TrimStart('/').Substring(parts[0].Length + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        /// <summary>Children first, then OnDisable/OnDestroy on own components; unlinks and leaves the scene.</summary>
        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (var ch in tr.children.ToArray()) ch.gameObject.DestroyNow();
            foreach (var c in components.ToArray()) c.Teardown();
            tr.Unlink();
            destroyed = true;
            RemoveRef(EngineHost.objects, this);
        }
    }
}
