// Stand-in of the game engine (UnityEngine): the frame loop and the host entry that the example and the
// tests drive (frames at 60 a second, keys, pointer, clicks and drags, screen, platform, scene builders),
// with time, input, screen, application, saved preferences, resources, the log and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>
        /// Everything written to the log (scene loads, sounds, animator changes, URLs, Debug.Log).
        /// </summary>
        public static readonly List<string> Lines = new List<string>();
        public static bool Echo = true;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;
        internal static string activeScene = "";

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static List<Component> pending;
        static string sceneToLoad;
        static float fixedTime;

        internal static Vector3 mousePosition;
        internal static bool mouseHeld, mouseDown, mouseUp;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static void Log(string line)
        {
            Lines.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static string ActiveScene => activeScene;

        /// <summary>
        /// Runs a builder as a scene file loads: the fields are set before any Awake, then Awake
        /// and OnEnable run in creation order on the active objects.
        /// </summary>
        public static void Build(Action build)
        {
            var outer = pending;
            pending = new List<Component>();
            try
            {
                build();
            }
            finally
            {
                var created = pending;
                pending = outer;
                foreach (var c in created)
                {
                    if (c is Behaviour b && !b.destroyed && !b.awoken && b.gameObject.activeInHierarchy) Wake(b);
                }
            }
        }

        /// <summary>
        /// The object at a name path such as "Canvas/Pause", searched from the root objects.
        /// </summary>
        public static GameObject Find(string path)
        {
            var parts = path.Split('/');
            var t = objects.Where(o => o.transform.parent == null).Select(o => o.transform)
                .FirstOrDefault(r => r.name == parts[0]);
            for (int i = 1; i < parts.Length && t != null; i++)
            {
                t = t.children.FirstOrDefault(c => c.name == parts[i]);
            }
            return t?.gameObject;
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetPlatform(RuntimePlatform platform)
        {
            Application.platform = platform;
        }

        public static void SetSystemLanguage(SystemLanguage language)
        {
            Application.systemLanguage = language;
        }

        /// <summary>
        /// Runs whole frames for that many seconds of real time.
        /// </summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            frame++;
            // Each frame lasts exactly FrameTime, so deltaTime is 1/60 of a second times
            // timeScale, and 1/60 at a timeScale of 1. In Unity it is the measured length of the
            // previous frame and varies.
            Time.unscaledDeltaTime = FrameTime;
            Time.unscaledTime += FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (var b in Live<MonoBehaviour>())
            {
                if (!b.started && b.awoken && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }

            fixedTime += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics2D.Step();
            }
            Time.deltaTime = frameDelta;

            Each("Update");
            foreach (var c in components.ToList())
            {
                if (!c.destroyed && c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) c.EngineUpdate();
            }
            RunCoroutines(false);
            DG.Tweening.DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);
            Each("LateUpdate");
            RunCoroutines(true);

            mouseDown = mouseUp = false;
            keysDown.Clear();
            if (sceneToLoad != null) LoadPending();
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
            Frame();
        }

        public static void PointerDown(Vector2 screen)
        {
            mousePosition = screen;
            mouseHeld = mouseDown = true;
            Frame();
        }

        public static void PointerMove(Vector2 screen)
        {
            mousePosition = screen;
            Frame();
        }

        public static void PointerUp(Vector2 screen)
        {
            mousePosition = screen;
            mouseHeld = false;
            mouseUp = true;
            Frame();
        }

        /// <summary>
        /// Presses at one point, moves over a few frames and releases at the other.
        /// </summary>
        public static void Swipe(Vector2 from, Vector2 to)
        {
            PointerDown(from);
            for (int i = 1; i < 4; i++) PointerMove(Vector2.LerpUnclamped(from, to, i / 4f));
            PointerUp(to);
        }

        /// <summary>
        /// A tap on the object: the pointer goes to its screen point and its click handlers run.
        /// </summary>
        public static void Click(GameObject target)
        {
            mousePosition = ScreenPointOf(target);
            var data = new PointerEventData { position = mousePosition };
            foreach (var h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
            Frame();
        }

        /// <summary>
        /// Drags the object from its screen point to the given one over ten frames, through its
        /// drag handlers, and holds it there for that many seconds before letting go.
        /// </summary>
        public static void Drag(GameObject target, Vector2 to, float hold = 0)
        {
            Vector2 from = ScreenPointOf(target);
            mousePosition = from;
            mouseHeld = true;
            var data = new PointerEventData { position = from };
            foreach (var h in target.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
            for (int i = 1; i <= 10; i++)
            {
                mousePosition = data.position = Vector2.LerpUnclamped(from, to, i / 10f);
                foreach (var h in target.GetComponents<IDragHandler>()) h.OnDrag(data);
                Frame();
            }
            Run(hold);
            mouseHeld = false;
            foreach (var h in target.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
            Frame();
        }

        static Vector3 ScreenPointOf(GameObject target)
        {
            var cam = Camera.main;
            var p = cam ? cam.WorldToScreenPoint(target.transform.position) : target.transform.position;
            return new Vector3(p.x, p.y, 0);
        }

        static T[] GetComponents<T>(this GameObject go) => go.components.Where(c => !c.destroyed).OfType<T>().ToArray();

        /// <summary>
        /// Quits as the engine does: the scripts of the active objects get OnApplicationQuit.
        /// </summary>
        public static void Quit()
        {
            foreach (var go in objects.Where(o => o.activeInHierarchy).ToList()) Send(go, "OnApplicationQuit");
        }

        /// <summary>
        /// Destroys every object, ends every coroutine and tween, and clears time, input, the
        /// scene, the log and the saved preferences, for a fresh start.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) go.DestroyNow();
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            DG.Tweening.DOTween.KillAll();
            Physics2D.Clear();
            Time.time = Time.unscaledTime = 0;
            Time.timeScale = 1;
            fixedTime = 0;
            keysDown.Clear();
            mouseHeld = mouseDown = mouseUp = false;
            mousePosition = Vector3.zero;
            activeScene = "";
            sceneToLoad = null;
            Lines.Clear();
            PlayerPrefs.DeleteAll();
            Application.platform = RuntimePlatform.Android;
            Application.systemLanguage = SystemLanguage.English;
            SetScreen(1280, 720);
        }

        internal static void LoadScene(string name)
        {
            sceneToLoad = name;
        }

        static void LoadPending()
        {
            string name = sceneToLoad;
            sceneToLoad = null;
            Log("Scene loaded: " + name);
            foreach (var go in objects.Where(o => o.transform.parent == null && !o.dontDestroy).ToList()) go.DestroyNow();
            activeScene = name;
            if (scenes.TryGetValue(name, out var build)) Build(build);
            else Log("Warning: no builder registered for scene " + name);
        }

        internal static void ComponentAdded(Component c)
        {
            components.Add(c);
            if (pending != null) pending.Add(c);
            else if (c is Behaviour b && c.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        /// <summary>
        /// The object and its active children turned active or inactive in the hierarchy.
        /// </summary>
        internal static void ActivationChanged(GameObject go, bool nowActive, bool children = true)
        {
            if (pending != null && nowActive) return;
            foreach (var c in go.components.ToList())
            {
                if (!(c is Behaviour b) || c.destroyed) continue;
                if (nowActive)
                {
                    if (!b.awoken) Wake(b);
                    else if (b.enabled) Call(b, "OnEnable");
                }
                else if (b.awoken)
                {
                    if (b.enabled) Call(b, "OnDisable");
                    if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            }
            if (!children) return;
            foreach (var child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, nowActive);
            }
        }

        static IEnumerable<T> Live<T>() => components.ToList().OfType<T>();

        static void Each(string method)
        {
            foreach (var b in Live<MonoBehaviour>())
            {
                if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Call(b, method);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.Ready(endOfFrame)) co.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>
        /// Calls a script's message method (public or not, declared on its class or a base) with
        /// the given arguments; a method that returns an iterator runs as a coroutine.
        /// </summary>
        internal static void Call(Component target, string method, params object[] args)
        {
            if (!(target is MonoBehaviour mb)) return;
            var m = FindMethod(target.GetType(), method, args.Length);
            if (m == null) return;
            var result = m.Invoke(target, args.Length == 0 ? null : args);
            if (result is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
        }

        /// <summary>
        /// Sends a message to every script on the object, as animation events and physics do.
        /// </summary>
        internal static void Send(GameObject go, string method, params object[] args)
        {
            foreach (var c in go.components.ToList())
            {
                if (!c.destroyed) Call(c, method, args);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                if (found != null) break;
            }
            return methods[key] = found;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = Host.FrameTime;
        public static float unscaledDeltaTime { get; internal set; } = Host.FrameTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        Y = 121,
        F12 = 293,
    }

    public static class Input
    {
        public static Vector3 mousePosition => Host.mousePosition;
        /// <summary>
        /// Only button 0 is tracked here, so any other button index reads as not pressed. Unity
        /// also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && Host.mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && Host.mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && Host.mouseUp;
        public static bool GetKeyDown(KeyCode key) => Host.keysDown.Contains(key);
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is 1280 by 720 until the host sets another size, whereas Unity reports the
        /// size of the real display or window.
        /// </summary>
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android,
        IPhonePlayer,
        WSAPlayerARM,
    }

    public enum SystemLanguage
    {
        English,
        Russian,
        German,
    }

    public static class Application
    {
        /// <summary>
        /// Android by default, as the players run it; the host may set another.
        /// </summary>
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        /// <summary>
        /// Nothing here reads this value, so setting it leaves frames at their fixed length. In
        /// Unity it sets the frame rate the player aims for.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            // Only logs the address and opens nothing, unlike Unity, which hands the URL to the
            // system's browser or handler.
            Host.Log("OpenURL: " + url);
        }

        /// <summary>
        /// Writes a blank PNG of the screen size times the factor, named as asked, in the working
        /// folder.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int w = Screen.width * Math.Max(1, superSize), h = Screen.height * Math.Max(1, superSize);
            File.WriteAllBytes(filename, Png.Blank(w, h));
            Host.Log($"Screenshot: {filename} {w}x{h}");
        }
    }

    /// <summary>
    /// Saved preferences, kept in a file: PLAYERPREFS_PATH, else playerprefs.txt beside the program.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")
            ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                {
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public static void SetFloat(string key, float value) => Values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        public static void SetString(string key, string value) => Values[key] = value;

        /// <summary>
        /// Values reach the file only when Save is called. Unity also writes its preferences out on
        /// its own when the application quits, which this stub does not.
        /// </summary>
        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }

        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }

    /// <summary>
    /// Loads text assets from the Resources folder beside the running program (.csv or .txt);
    /// anything else, or a missing file, is null.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path) => Load<TextAsset>(path);

        public static T Load<T>(string path) where T : Object
        {
            // Any type other than TextAsset gives null here, unlike Unity, which also loads
            // prefabs, sprites, audio and other assets from Resources.
            if (typeof(T) != typeof(TextAsset)) return null;
            foreach (var ext in new[] { ".csv", ".txt" })
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = path } as T;
            }
            return null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log(message?.ToString());
        /// <summary>
        /// Unity logs a warning as a message of its own type. Here it becomes a plain log line that
        /// only its "Warning: " prefix sets apart.
        /// </summary>
        public static void LogWarning(object message) => Host.Log("Warning: " + message);
    }

    static class Png
    {
        /// <summary>
        /// A white image of that size as PNG bytes.
        /// </summary>
        internal static byte[] Blank(int width, int height)
        {
            var raw = new byte[(width * 3 + 1) * height];
            for (int i = 0; i < raw.Length; i++) raw[i] = (byte)(i % (width * 3 + 1) == 0 ? 0 : 255);
            var packed = new MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(packed, System.IO.Compression.CompressionLevel.Fastest, true)) z.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var len = new byte[4];
            BigEndian(len, 0, data.Length);
            s.Write(len);
            s.Write(typed);
            uint crc = 0xFFFFFFFF;
            foreach (var b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var crcBytes = new byte[4];
            BigEndian(crcBytes, 0, (int)~crc);
            s.Write(crcBytes);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>
        /// The load happens when the frame ends: what is not kept across loads is destroyed, the
        /// scene's registered builder runs, and the active scene takes its name.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Host.LoadScene(sceneName);
        }

        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };
    }
}
