// Stand-ins (engine core) for Application, AsyncOperation, PlayerPrefs, Debug, QualitySettings, WWW and the
// Android activity (AndroidJavaClass/AndroidJavaObject).
// Folders come from the environment: UNITY_STANDIN_HOME (default ~/.unity-standin) holds persistent/, data/ and
// prefs/; UNITY_PERSISTENT_DATA_PATH, UNITY_DATA_PATH, UNITY_STREAMING_ASSETS_PATH and UNITY_PREFS_PATH override
// each one. PlayerPrefs never live under persistentDataPath (the game cleans its pack folder there).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public static partial class Application
    {
        static string Env(string name) { var v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? null : v; }
        internal static string Root => Env("UNITY_STANDIN_HOME") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-standin");
        static string Dir(string path) { Directory.CreateDirectory(path); return path; }

        public static string persistentDataPath => Dir(Env("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Root, "persistent"));
        public static string dataPath => Env("UNITY_DATA_PATH") ?? Path.Combine(Root, "data");
        public static string streamingAssetsPath => Env("UNITY_STREAMING_ASSETS_PATH") ?? Path.Combine(dataPath, "StreamingAssets");
        internal static string prefsPath => Dir(Env("UNITY_PREFS_PATH") ?? Path.Combine(Root, "prefs"));

        /// <summary>A desktop player: the game takes its mouse and keyboard path.</summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isPlaying => true;
        public static string loadedLevelName { get; internal set; } = "";
        public static bool isLoadingLevel { get; internal set; }

        /// <summary>
        /// Only saves the prefs and sets EngineHost.QuitRequested, so the process keeps running; a
        /// Unity player shuts down on Quit.
        /// </summary>
        public static void Quit() { PlayerPrefs.Save(); EngineHost.QuitRequested = true; }
        /// <summary>Destroys what is not DontDestroyOnLoad and builds the named scene from the host's scene table.</summary>
        public static void LoadLevel(string name) => EngineHost.RequestLevel(name, null);
        /// <summary>The scene is built at the end of the current (or next) frame; then the operation is done.</summary>
        public static AsyncOperation LoadLevelAsync(string name) { var op = new AsyncOperation(); EngineHost.RequestLevel(name, op); return op; }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public int priority { get; set; }
    }

    /// <summary>Key/value store persisted in one file (prefs folder, see the top of this file), written on each change.</summary>
    public static partial class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> data;
        static string FilePath => Path.Combine(Application.prefsPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Data { get { lock (gate) { if (data == null) Reload(); return data; } } }
        internal static void Reload()
        {
            lock (gate)
            {
                data = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return;
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    var p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
                    data[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                }
            }
        }
        public static void Save()
        {
            lock (gate)
            {
                var sb = new StringBuilder();
                foreach (var kv in Data)
                {
                    string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                    string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                    sb.Append(type).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(v)).Append('\n');
                }
                File.WriteAllText(FilePath, sb.ToString());
            }
        }
        /// <summary>
        /// Rewrites the whole prefs file on every set, whereas Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        static void Set(string key, object value) { lock (gate) { Data[key] = value; Save(); } }
        static T Get<T>(string key, T defaultValue) { lock (gate) return Data.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static bool HasKey(string key) { lock (gate) return Data.ContainsKey(key); }
    }

    /// <summary>Writes to EngineHost.Log from any thread.</summary>
    public static partial class Debug
    {
        static readonly object gate = new object();
        public static bool isDebugBuild => EngineHost.DebugBuild;
        static void Write(string level, object message)
        {
            lock (gate) EngineHost.Log?.WriteLine(level + (message ?? "Null"));
        }
        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        /// <summary>
        /// These draw nothing; Unity shows such lines only in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
    }

    public static partial class QualitySettings
    {
        public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int level = 3;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = index;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
    }

    /// <summary>Reads an http(s) or file URL (or a plain path) on a worker thread; `yield return www` waits for it.</summary>
    public partial class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;
        byte[] data;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(() =>
            {
                try
                {
                    if (url.StartsWith("http://") || url.StartsWith("https://")) data = client.GetByteArrayAsync(url).GetAwaiter().GetResult();
                    else data = File.ReadAllBytes(url.StartsWith("file:") ? new Uri(url).LocalPath : url);
                }
                catch (Exception e) { error = e.Message; }
                finally { done = true; }
            });
        }
        public string url { get; }
        public bool isDone => done;
        /// <summary>
        /// Jumps from 0 to 1 when the read ends, whereas Unity reports progress in between during a
        /// download.
        /// </summary>
        public float progress => done ? 1f : 0f;
        public string error { get; private set; }
        public byte[] bytes => done ? data : null;
        public string text => done && data != null ? Encoding.UTF8.GetString(data) : "";
        /// <summary>A blank texture: downloaded images are not decoded.</summary>
        public Texture2D texture => new Texture2D(2, 2);
        public AssetBundle assetBundle => done && data != null ? AssetBundle.CreateFromMemoryImmediate(data) : null;
        public void Dispose() { }
    }

    /// <summary>Android activity stand-in (com.unity3d.player.UnityPlayer.currentActivity). Billing answers unpaid:
    /// `purchase` is recorded and never calls back. getServerTime is this machine's clock (ms). Notifications are recorded.
    /// Each call is written to the engine log.</summary>
    public partial class AndroidJavaObject : IDisposable
    {
        /// <summary>The single activity handed out as UnityPlayer.currentActivity.</summary>
        public static readonly AndroidJavaObject Activity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
        public readonly string className;
        public readonly List<string> Calls = new List<string>();
        public readonly List<int> Purchases = new List<int>();
        public readonly List<object[]> Notifications = new List<object[]>();
        /// <summary>True: the device is offline and the activity has no server time (getServerTime answers -1).</summary>
        public static bool Offline;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            Receive(methodName, args);
            lock (Calls)
            {
                if (methodName == "purchase" && args.Length > 0) Purchases.Add(Convert.ToInt32(args[0]));
                if (methodName == "SetNotification") Notifications.Add(args);
                if (methodName == "CancelNotification") Notifications.RemoveAll(n => n.Length > 0 && Equals(n[0], args[0]));
            }
        }
        public T Call<T>(string methodName, params object[] args)
        {
            Receive(methodName, args);
            object r = methodName switch
            {
                "getServerTime" => Offline ? -1L : DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                "getElapsedRealTime" => Environment.TickCount64,
                _ => null
            };
            // Only getServerTime and getElapsedRealTime give a value; any other method gives
            // default(T), where Unity calls the Java method.
            return r == null ? default : (T)Convert.ChangeType(r, typeof(T));
        }
        /// <summary>Records the call and writes it to the engine log, so that the start's output shows it.</summary>
        void Receive(string methodName, object[] args)
        {
            Debug.Log("Activity: " + methodName + "(" + string.Join(", ", args) + ")");
            lock (Calls) Calls.Add(methodName);
        }
        /// <summary>
        /// Only the currentActivity field is answered; any other field gives default(T), where
        /// Unity reads the Java static field.
        /// </summary>
        public T GetStatic<T>(string fieldName)
            => fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject) ? (T)(object)Activity : default;
        public void CallStatic(string methodName, params object[] args) => Call(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Call<T>(methodName, args);
        public void Dispose() { }
    }
    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
