// Stand-in for the Unity engine (headless, no rendering, no sound): the frame loop and the player's services.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int tick;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>
        /// Each frame runs only Start, Update, coroutine resumption and deferred destruction, in
        /// that order; Unity also runs FixedUpdate, LateUpdate and rendering.
        /// </summary>
        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                tick++;
                var behaviours = objects.ToList().SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>().ToList();
                foreach (MonoBehaviour b in behaviours)
                    if (!b.destroyed && b.awoken && !b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
                foreach (MonoBehaviour b in behaviours)
                    if (!b.destroyed && b.started && b.isActiveAndEnabled) Call(b, "Update");
                Resume(false);
                Resume(true);
                while (pendingDestroy.Count > 0)
                {
                    Object o = pendingDestroy[0];
                    pendingDestroy.RemoveAt(0);
                    DestroyNow(o);
                }
                coroutines.RemoveAll(c => c.done);
                Input.EndFrame();
                Time.frameCount++;
            }
        }

        // A prefab asset: a template outside the scene, for a host to hand to a scene's fields.
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name, false);
            go.AddComponent<Transform>();
            return go;
        }

        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                RunFrames(1);
            }
            return done();
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (GameObject go in objects.ToList())
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                    if (!b.destroyed && b.awoken && go.activeInHierarchy) Call(b, "OnApplicationPause", paused);
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            UnityEngine.SceneManagement.SceneManager.activeName = "";
            Time.frameCount = 0;
            Screen.SetResolution(1080, 1920, true);
            Input.SetMouseForFrame(Vector3.zero, false, false);
            Input.EndFrame();
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed) c.done = true;
                else if (c.Ready(endOfFrame)) c.Step();
            }
        }

        internal static void Register(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
            if (go.components.Count > 0) foreach (Transform t in go.transform.children) Register(t.gameObject);
        }

        /// <summary>
        /// Sends only Awake, and only once per behaviour; Unity follows Awake with OnEnable for
        /// each enabled behaviour.
        /// </summary>
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToList()) if (c is MonoBehaviour b && !b.destroyed) b.Activate();
            foreach (Transform t in go.transform.children.ToList()) if (t.gameObject.activeSelf) Activate(t.gameObject);
        }

        /// <summary>
        /// Stops coroutines but sends no OnDisable, which Unity would send to each enabled
        /// behaviour.
        /// </summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToList()) if (c is MonoBehaviour b) b.StopAllCoroutines();
            foreach (Transform t in go.transform.children.ToList()) if (t.gameObject.activeSelf) Deactivate(t.gameObject);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform t in go.transform.children.ToList()) DestroyNow(t.gameObject);
                foreach (Component c in go.components.ToList()) Kill(c);
                if (go.transform.parentField != null) go.transform.parentField.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                Kill(c);
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c is MonoBehaviour b)
            {
                b.StopAllCoroutines();
                if (b.awoken) Call(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static void Call(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = Find(b.GetType(), name, args.Length);
            // Any message that returns IEnumerator is run as a coroutine here; Unity allows this
            // for Start but not for Awake or Update.
            if (m != null && m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator e) b.StartCoroutine(e);
        }

        internal static MethodInfo Find(Type type, string name, int n)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, name, n), out m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == n);
            return methods[(type, name, n)] = m;
        }
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Derived from frames at a fixed 60 a second, so 120 frames read as 2 seconds, and
        /// realtimeSinceStartup gives the same; Unity measures both from the clock.
        /// </summary>
        public static float time { get { return frameCount / 60f; } }
        public static float realtimeSinceStartup { get { return time; } }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }

    public static class Input
    {
        static bool down, up;
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 is modelled; Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        public static void SetMouseForFrame(Vector3 position, bool buttonDown, bool buttonUp) { mousePosition = position; down = buttonDown; up = buttonUp; }
        public static void SetKeyUpForFrame(KeyCode key) { keysUp.Add(key); }
        internal static void EndFrame() { down = up = false; keysUp.Clear(); }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = Hugarian
    }

    public static class Application
    {
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets"); } }
        public static bool isPlaying { get { return true; } }
        public static string LastOpenedURL { get; private set; }
        public static void OpenURL(string url) { LastOpenedURL = url; }
        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage l;
                return Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out l) ? l : SystemLanguage.Unknown;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string activeName = "";
        public static Scene GetActiveScene() { return new Scene { name = activeName }; }
        /// <summary>
        /// Only renames the active scene and keeps every object; Unity unloads the current scene's
        /// objects and loads the new scene's.
        /// </summary>
        public static void LoadScene(string sceneName) { activeName = sceneName; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
