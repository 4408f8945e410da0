// Stand-ins (engine core) for Resources, TextAsset and AssetBundle, with the prefab descriptor loader and the
// Instantiate cloner.
//
// Resources.Load(path) looks in the Resources folder beside this assembly (UNITY_RESOURCES_PATH overrides it):
//   <path>.json                      a descriptor (below)            -> GameObject prefab, or the asset it describes
//   <path>.txt/.bytes/.csv/.xml      a plain file                    -> TextAsset (.text, .bytes)
//   <path>.wav/.mp3/.ogg             any file                        -> blank AudioClip (length 1)
//   <path>.png/.jpg/.tga             any file                        -> blank Texture2D
//   nothing                          blank placeholder: an empty GameObject named after the path's last part
//                                    (Load(path, type) of an asset type gives a blank asset of that type).
// Loaded assets are cached per path. An AssetBundle pack file is one JSON object mapping asset names to descriptors.
//
// Descriptor form (System.Text.Json; comments and trailing commas allowed). A GameObject:
//   { "name": "AnimDisplay", "active": true, "tag": "Untagged", "layer": 5,
//     "position": [0,0,0], "rotation": [0,90,0] (euler; or x,y,z,w), "scale": [1,1,1],
//     "components": [ { "$type": "UISlider", "value": 1, "foreground": { "ref": "Fg" } } ],
//     "children": [ { "name": "Fg", ... } ] }
// Component "$type" is a type name (engine, NGUI or game type, any loaded assembly; "UnityEngine." optional).
// The other keys of a component set its members, in the order written: public fields, [SerializeField] non-public
// fields, and properties that have a setter (any access). Values: numbers, strings, bools, enums by name
// ("A, B" for flags), Vector2/3/4, Quaternion, Color and other structs as arrays of their fields in order
// (Color [r,g,b] gets a = 1) or as objects, arrays and List<T> as JSON arrays, plain classes as objects,
// and UnityEngine.Object members as one of
//   { "ref": "Child/Sub" }   an object of this tree by path from the root ("" = the root); a Component-typed
//                            member takes that object's component of the member's type
//   { "res": "Path" }        another resource (Resources.Load)
//   { "asset": "name" }      another asset of the same AssetBundle pack
//   { "$type": "Mesh", "vertices": [[0,0,0], ...], ... }   an inline asset (needs a parameterless constructor,
//                            any access), members set the same way. A top-level descriptor with "$type" is such an asset.
// Serialized-field fill: a game script (type outside the UnityEngine and NGUI assemblies) listed in a descriptor
// whose serialized field of type GameObject, Transform or a non-abstract UnityEngine/NGUI component is left unset
// gets a new child object named after the field, holding that component.
//
// Instantiate copies the GameObject tree (names, active flags, tags, layers, local transforms) and every component:
// a fresh instance (constructor and field initialisers run), then the fields copied. For classes of the game: the
// serialized fields only (public or [SerializeField]; not static, readonly or [NonSerialized]; of a type Unity
// serializes). For classes of the UnityEngine and NGUI assemblies: every instance field not [NonSerialized].
// UnityEngine.Object references into the copied tree are remapped to the copy, others are shared; arrays, List<T>
// (and Dictionary in engine classes), [Serializable] classes and engine/NGUI plain classes are copied by value.
// Awake/OnEnable of the active copies run before Instantiate returns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
#pragma warning disable SYSLIB0050 // IsSerializable/IsNotSerialized mirror Unity's [Serializable]/[NonSerialized]

namespace UnityEngine
{
    public static partial class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static string Folder => Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH") is string s && s != ""
            ? s : Path.Combine(Path.GetDirectoryName(typeof(Resources).Assembly.Location) ?? AppContext.BaseDirectory, "Resources");
        internal static void ClearCache() { lock (cache) cache.Clear(); }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            lock (cache)
            {
                if (!cache.TryGetValue(path, out var o) || o.destroyed)
                {
                    o = FromFile(path);
                    if (o != null) cache[path] = o;
                }
                if (o != null) return Cloner.Adapt(o, type);
                string key = path + "|" + type.FullName;
                if (!cache.TryGetValue(key, out o) || o.destroyed) cache[key] = o = Placeholder(path, type);
                return o;
            }
        }
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };

        static Object FromFile(string path)
        {
            string file = Path.Combine(Folder, path), name = Path.GetFileName(path);
            if (File.Exists(file + ".json")) return Descriptor.Read(File.ReadAllBytes(file + ".json"), name, null);
            foreach (var ext in new[] { ".txt", ".bytes", ".csv", ".xml" })
                if (File.Exists(file + ext)) return new TextAsset(File.ReadAllBytes(file + ext)) { name = name };
            foreach (var ext in new[] { ".wav", ".mp3", ".ogg" })
                if (File.Exists(file + ext)) return Placeholder(path, Cloner.FindType("AudioClip"));
            foreach (var ext in new[] { ".png", ".jpg", ".tga" })
                if (File.Exists(file + ext)) return Placeholder(path, Cloner.FindType("Texture2D"));
            return null;
        }
        static Object Placeholder(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(Object) || type == typeof(GameObject)) return new GameObject(true, name);
            if (type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type == typeof(AssetBundle)) return null;
            var o = Cloner.CreateAsset(type, name);
            if (type.Name == "AudioClip") Descriptor.Assign(o, "length", 1f);
            return o;
        }
    }

    public partial class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    /// <summary>A pack file: one JSON object mapping asset names (matched ignoring case) to descriptors.</summary>
    public partial class AssetBundle : Object
    {
        JsonElement assets;
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static AssetBundle CreateFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("AssetBundle file not found: " + path); return null; }
            var b = CreateFromMemoryImmediate(File.ReadAllBytes(path));
            if (b != null) b.name = Path.GetFileNameWithoutExtension(path);
            return b;
        }
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
        {
            try
            {
                var e = Descriptor.Parse(binary);
                if (e.ValueKind != JsonValueKind.Object) throw new FormatException("not a JSON object");
                return new AssetBundle { assets = e };
            }
            catch (Exception e) { Debug.LogError("AssetBundle: not a pack file (" + e.Message + ")"); return null; }
        }

        public bool Contains(string name) => Find(name, out _);
        bool Find(string name, out JsonProperty found)
        {
            foreach (var p in assets.EnumerateObject())
                if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) { found = p; return true; }
            found = default;
            return false;
        }
        public Object Load(string name) => Load(name, typeof(Object));
        public Object Load(string name, Type type)
        {
            if (destroyed || !Find(name, out var p)) return null;
            if (!loaded.TryGetValue(p.Name, out var o) || o.destroyed) loaded[p.Name] = o = Descriptor.Read(p.Value, p.Name, this);
            return Cloner.Adapt(o, type);
        }
        public Object LoadAsset(string name) => Load(name);
        public Object[] LoadAll() => LoadAll(typeof(Object));
        public Object[] LoadAll(Type type)
        {
            var l = new List<Object>();
            foreach (var p in assets.EnumerateObject()) { var o = Load(p.Name, type); if (o != null) l.Add(o); }
            return l.ToArray();
        }
        /// <summary>Drops the bundle; assets already loaded stay usable.</summary>
        public void Unload(bool unloadAllLoadedObjects) { loaded.Clear(); destroyed = true; }
    }

    /// <summary>Builds assets from descriptors (form at the top of this file).</summary>
    internal sealed class Descriptor
    {
        GameObject root;
        readonly AssetBundle bundle;
        Descriptor(AssetBundle bundle) { this.bundle = bundle; }

        internal static JsonElement Parse(byte[] json)
        {
            var opts = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            using var doc = JsonDocument.Parse(json, opts);
            return doc.RootElement.Clone();
        }
        internal static Object Read(byte[] json, string defaultName, AssetBundle bundle) => Read(Parse(json), defaultName, bundle);
        internal static Object Read(JsonElement e, string defaultName, AssetBundle bundle)
        {
            var d = new Descriptor(bundle);
            if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("$type", out var t)) return d.Inline(e, Cloner.FindType(t.GetString()), defaultName);
            var pending = new List<KeyValuePair<Component, JsonElement>>();
            d.root = d.Build(e, null, defaultName, pending);
            foreach (var p in pending) d.SetMembers(p.Key, p.Value);
            foreach (var p in pending) Fill(p.Key);
            return d.root;
        }

        GameObject Build(JsonElement e, Transform parent, string defaultName, List<KeyValuePair<Component, JsonElement>> pending)
        {
            if (e.ValueKind != JsonValueKind.Object) return new GameObject(true, defaultName);
            var go = new GameObject(true, e.TryGetProperty("name", out var n) ? n.GetString() : defaultName);
            if (parent != null) go.transform.Link(parent);
            foreach (var p in e.EnumerateObject())
            {
                var v = p.Value;
                switch (p.Name)
                {
                    case "name": break;
                    case "active": go.activeSelfFlag = v.GetBoolean(); break;
                    case "tag": go.tag = v.GetString(); break;
                    case "layer": go.layer = v.GetInt32(); break;
                    case "position": go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3)); break;
                    case "rotation": go.transform.localRotation = (Quaternion)Convert(v, typeof(Quaternion)); break;
                    case "scale": go.transform.localScale = (Vector3)Convert(v, typeof(Vector3)); break;
                    case "components":
                        foreach (var c in v.EnumerateArray())
                        {
                            var type = Cloner.FindType(c.GetProperty("$type").GetString());
                            var comp = type == typeof(Transform) ? go.transform : type == null ? null : go.AddComponent(type);
                            if (comp == null) Debug.LogError("descriptor: unknown component type " + c.GetProperty("$type"));
                            else pending.Add(new KeyValuePair<Component, JsonElement>(comp, c));
                        }
                        break;
                    case "children":
                        foreach (var c in v.EnumerateArray()) Build(c, go.transform, "GameObject", pending);
                        break;
                    default: Debug.LogWarning("descriptor: unknown key " + p.Name); break;
                }
            }
            return go;
        }

        Object Inline(JsonElement e, Type type, string defaultName)
        {
            if (type == null || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
            {
                Debug.LogError("descriptor: cannot make an inline asset of " + (e.TryGetProperty("$type", out var t) ? t.ToString() : "?"));
                return null;
            }
            var o = Cloner.CreateAsset(type, defaultName);
            SetMembers(o, e);
            return o;
        }

        void SetMembers(object target, JsonElement e)
        {
            foreach (var p in e.EnumerateObject())
                if (!p.Name.StartsWith("$")) { var v = p.Value; Assign(target, p.Name, t => Convert(v, t)); }
        }
        internal static void Assign(object target, string name, object value) => Assign(target, name, _ => value);
        static void Assign(object target, string name, Func<Type, object> make)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, all);
                if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) { f.SetValue(target, make(f.FieldType)); return; }
                var p = t.GetProperty(name, all);
                if (p != null && p.SetMethod != null && p.GetIndexParameters().Length == 0) { p.SetValue(target, make(p.PropertyType)); return; }
            }
            Debug.LogWarning("descriptor: " + target.GetType().Name + " has no settable member " + name);
        }

        object Convert(JsonElement v, Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(v.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(t)) return ObjectValue(v, t);
            if (t.IsArray)
            {
                var a = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
                int i = 0;
                foreach (var item in v.EnumerateArray()) a.SetValue(Convert(item, t.GetElementType()), i++);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var item in v.EnumerateArray()) l.Add(Convert(item, t.GetGenericArguments()[0]));
                return l;
            }
            if (v.ValueKind == JsonValueKind.Array && t.IsValueType)
            {
                if (t == typeof(Quaternion) && v.GetArrayLength() == 3) return Quaternion.Euler((Vector3)Convert(v, typeof(Vector3)));
                object box = t == typeof(Color) ? new Color(0, 0, 0, 1) : Activator.CreateInstance(t);
                var fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
                int i = 0;
                foreach (var item in v.EnumerateArray()) { fields[i].SetValue(box, Convert(item, fields[i].FieldType)); i++; }
                return box;
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                if (v.TryGetProperty("$type", out var tn)) t = Cloner.FindType(tn.GetString()) ?? t;
                object o = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
                SetMembers(o, v);
                return o;
            }
            throw new FormatException("descriptor: cannot read " + v.GetRawText() + " as " + t.Name);
        }

        Object ObjectValue(JsonElement v, Type t)
        {
            if (v.ValueKind != JsonValueKind.Object) throw new FormatException("descriptor: object reference expected, got " + v.GetRawText());
            if (v.TryGetProperty("ref", out var r))
            {
                string path = r.GetString();
                var target = path == "" || path == "." ? root?.transform : root?.transform.Find(path);
                if (target == null) Debug.LogWarning("descriptor: no object at " + path);
                return Cloner.Adapt(target?.gameObject, t);
            }
            if (v.TryGetProperty("res", out r)) return Cloner.Adapt(Resources.Load(r.GetString()), t);
            if (v.TryGetProperty("asset", out r)) return bundle?.Load(r.GetString(), t);
            var type = v.TryGetProperty("$type", out var tn) ? Cloner.FindType(tn.GetString()) : t;
            return Inline(v, type, v.TryGetProperty("name", out var n) ? n.GetString() : type?.Name);
        }

        /// <summary>The serialized-field fill for game scripts (see the top of this file).</summary>
        static void Fill(Component c)
        {
            if (!(c is MonoBehaviour) || Cloner.IsEngineType(c.GetType())) return;
            foreach (var f in Cloner.SerializedFields(c.GetType()))
            {
                var ft = f.FieldType;
                bool fillable = ft == typeof(GameObject) || ft == typeof(Transform)
                    || typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && Cloner.IsEngineType(ft);
                if (!fillable || !Object.IsNull(f.GetValue(c) as Object)) continue;
                var child = new GameObject(true, f.Name);
                child.transform.Link(c.transform);
                f.SetValue(c, ft == typeof(GameObject) ? child : ft == typeof(Transform) ? child.transform : (object)child.AddComponent(ft));
            }
        }
    }

    /// <summary>Instantiate (rules at the top of this file) and type lookup by name.</summary>
    internal static class Cloner
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Assembly, bool> engineAssemblies = new Dictionary<Assembly, bool>();
        /// <summary>Declared in the UnityEngine or NGUI assembly.</summary>
        internal static bool IsEngineType(Type t)
        {
            lock (engineAssemblies)
                return engineAssemblies.TryGetValue(t.Assembly, out var e) ? e : engineAssemblies[t.Assembly] = t.Assembly.GetName().Name is "UnityEngine" or "NGUI";
        }

        /// <summary>A type by full or short name in any loaded assembly ("UnityEngine." may be left out).</summary>
        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (types)
            {
                if (types.TryGetValue(name, out var t)) return t;
                for (int pass = 0; pass < 2 && t == null; pass++)
                {
                    if (pass == 1)
                        foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                            foreach (var r in a.GetReferencedAssemblies())
                                try { Assembly.Load(r); } catch (Exception) { }
                    foreach (var prefix in new[] { "", "UnityEngine." })
                        foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                            if (t == null) t = asm.GetType(prefix + name);
                }
                if (t != null) types[name] = t;
                return t;
            }
        }

        internal static Object CreateAsset(Type type, string name)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        /// <summary>o itself if it is a t; else the t component of its GameObject, or its GameObject; else null.</summary>
        internal static Object Adapt(Object o, Type t)
        {
            if (Object.IsNull(o) || t.IsInstanceOfType(o)) return Object.IsNull(o) ? null : o;
            var go = o as GameObject ?? (o as Component)?.gameObject;
            if (go == null) return null;
            return t == typeof(GameObject) ? go : typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) : null;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    if (IsSerialized(f)) yield return f;
        }
        static bool IsSerialized(FieldInfo f)
            => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType);
        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return IsEngineType(t) && t.IsValueType || t.IsSerializable && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t);
        }

        internal static Object Clone(Object original)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var asset = CreateAsset(original.GetType(), original.name + "(Clone)");
                map[original] = asset;
                CopyFields(original, asset, map);
                return asset;
            }
            var pairs = new List<KeyValuePair<Component, Component>>();
            var copy = CopyTree(srcGo, null, map, pairs);
            copy.name = srcGo.name + "(Clone)";
            copy.transform.localPosition = srcGo.transform.position;
            copy.transform.localRotation = srcGo.transform.rotation;
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            foreach (var g in copy.Subtree()) if (!g.destroyed && g.activeInHierarchy) g.Activated();
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var d = new GameObject(false, src.name) { activeSelfFlag = src.activeSelfFlag, tag = src.tag, layer = src.layer };
            if (parent != null) d.transform.Link(parent);
            d.transform.localPosition = src.transform.localPosition;
            d.transform.localRotation = src.transform.localRotation;
            d.transform.localScale = src.transform.localScale;
            map[src] = d;
            map[src.transform] = d.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                d.Attach(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (var ch in src.transform.children) CopyTree(ch.gameObject, d.transform, map, pairs);
            return d;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Behaviour)) { ((Behaviour)dst).enabledFlag = ((Behaviour)src).enabledFlag; continue; }
                if (t == typeof(Component) || t == typeof(MonoBehaviour)) continue;
                bool engine = IsEngineType(t) || !(src is Object);
                foreach (var f in t.GetFields(Declared))
                    if (engine ? !f.IsNotSerialized : IsSerialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map, engine));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool engine)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string || v is Type || v is Delegate) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a && t.GetArrayRank() == 1)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, engine), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (var item in (IList)v) n.Add(CopyValue(item, map, engine));
                return n;
            }
            if (engine && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var n = (IDictionary)Activator.CreateInstance(t);
                map[v] = n;
                foreach (DictionaryEntry e in (IDictionary)v) n[CopyValue(e.Key, map, engine)] = CopyValue(e.Value, map, engine);
                return n;
            }
            if (!(IsEngineType(t) || t.IsSerializable && (t.Namespace == null || !t.Namespace.StartsWith("System")))) return v;
            var copy = t.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            map[v] = copy;
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
