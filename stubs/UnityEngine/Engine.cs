// Stand-in for the game engine (UnityEngine): the frame loop, messages, coroutines, cloning and
// scene loading, on simulated frames of 1/60 s. The player registers a builder for each scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        // Builds a scene by name: creates its objects and sets their fields, as the editor would.
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static int building;
        internal static string levelToLoad;
        static readonly List<Routine> routines = new List<Routine>();
        static List<Action> later = new List<Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        class Routine { public MonoBehaviour owner; public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public object wait; public float until; }

        // Runs on the next frame, as a device's answer would come.
        internal static void Later(Action action) { later.Add(action); }

        public static void Frame()
        {
            Time.realtimeSinceStartup += FrameTime;
            // deltaTime is always 1/60 s times timeScale, and realtimeSinceStartup advances by
            // 1/60 s per frame, unlike Unity, where both follow the measured clock.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            List<Action> due = later; later = new List<Action>();
            foreach (Action a in due) Guard(a);
            for (int i = 0; i < components.Count; i++)
            {
                var b = components[i] as Behaviour;
                if (b != null && b.awoken && !b.started && b.enabledValue && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            if (Time.deltaTime > 0)
            {
                // FixedUpdate runs exactly once per frame while time is moving, unlike Unity,
                // which runs it on its own fixed step, zero or more times per frame.
                EachRunning("FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            EachRunning("Update");
            RunRoutines();
            EndOfFrame();
        }

        static void EachRunning(string message)
        {
            for (int i = 0; i < components.Count; i++)
            {
                var b = components[i] as Behaviour;
                if (b != null && b.started && b.enabledValue && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, message);
            }
        }

        internal static void EndOfFrame()
        {
            while (destroyQueue.Count > 0 || levelToLoad != null)
            {
                while (destroyQueue.Count > 0)
                {
                    Object o = destroyQueue[0];
                    destroyQueue.RemoveAt(0);
                    DestroyNow(o);
                }
                if (levelToLoad != null)
                {
                    string level = levelToLoad;
                    levelToLoad = null;
                    Load(level);
                }
            }
        }

        static void Load(string level)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            Time.timeSinceLevelLoad = 0;
            Application.loadedLevelName = level;
            int first = components.Count;
            building++;
            try
            {
                Action build;
                if (Scenes.TryGetValue(level, out build)) build();
                else Debug.Log("Level '" + level + "' has no builder: an empty scene");
            }
            finally { building--; }
            for (int i = first; i < components.Count; i++)
                if (!components[i].awoken && components[i].gameObject.activeInHierarchy) Wake(components[i]);
        }

        // Clears every object, routine and clock, for a fresh start (tests).
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            destroyQueue.Clear(); routines.Clear(); later.Clear();
            levelToLoad = null;
            Time.time = Time.timeSinceLevelLoad = 0;
            Time.timeScale = 1;
        }

        internal static void Wake(Component c)
        {
            c.awoken = true;
            var b = c as Behaviour;
            if (b == null) return;
            Call(b, "Awake");
            if (b.enabledValue && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Activate(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (active && !c.awoken) Wake(c);
                else if (c is Behaviour b && b.enabledValue && c.awoken) Call(b, active ? "OnEnable" : "OnDisable");
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfValue) Activate(child.gameObject, active);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            var go = o as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
                return;
            }
            var comp = (Component)o;
            if (comp is Behaviour b && comp.awoken)
            {
                if (b.enabledValue && comp.gameObject.activeInHierarchy) Call(b, "OnDisable");
                Call(b, "OnDestroy");
            }
            comp.destroyed = true;
            comp.gameObject.components.Remove(comp);
            components.Remove(comp);
        }

        // Finds a method by name and parameter count, public or private, most derived first.
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + ":" + name + ":" + parameters;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(Component); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters) { found = m; break; }
            methods[key] = found;
            return found;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Report(e); }
        }

        static void Report(Exception e)
        {
            string[] stack = (e.StackTrace ?? "").Split('\n');
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + stack[0].Trim());
        }

        internal static void Call(Behaviour b, string message, object arg = null, bool withArg = false)
        {
            MethodInfo m = FindMethod(b.GetType(), message, withArg ? 1 : 0);
            if (m != null) Invoke(b, m, withArg ? new[] { arg } : null);
        }

        // Sends a message to every script of an active object, with its one argument or without.
        internal static bool Send(GameObject go, string message, object arg)
        {
            bool received = false;
            if (!go.activeInHierarchy) return false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Behaviour)) continue;
                MethodInfo m = FindMethod(c.GetType(), message, 1);
                if (m != null && (arg == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                    Invoke(c, m, new[] { arg });
                else if ((m = FindMethod(c.GetType(), message, 0)) != null) Invoke(c, m, null);
                else continue;
                received = true;
            }
            return received;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            if (Step(r)) routines.Add(r);
            return new Coroutine();
        }

        static bool Step(Routine r)
        {
            while (r.stack.Count > 0)
            {
                IEnumerator e = r.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Report(ex); return false; }
                if (!more) { r.stack.Pop(); continue; }
                if (e.Current is IEnumerator inner) { r.stack.Push(inner); continue; }
                r.wait = e.Current;
                if (r.wait is WaitForSeconds w) r.until = Time.time + w.seconds;
                return true;
            }
            return false;
        }

        static void RunRoutines()
        {
            foreach (Routine r in routines.ToArray())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
                if (r.wait is WaitForSeconds && Time.time < r.until) continue;
                // Waiting on a WWW blocks the whole frame until the request ends, unlike Unity,
                // where the coroutine resumes on a later frame and other code keeps running.
                if (r.wait is WWW www) www.Wait();
                if (!Step(r)) routines.Remove(r);
            }
        }

        // Copies an object with its children and every component's field values; references into
        // the copied hierarchy point at the copies.
        internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            int first = components.Count;
            building++;
            GameObject copy;
            try
            {
                copy = CloneObject(source, null, map);
                foreach (var pair in map)
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            finally { building--; }
            copy.name = source.name + "(Clone)";
            if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation; }
            for (int i = first; i < components.Count; i++)
                if (!components[i].awoken && components[i].gameObject.activeInHierarchy) Wake(components[i]);
            return map[original];
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, activeSelfValue = source.activeSelfValue };
            map[source] = copy;
            map[source.transform] = copy.transform;
            Transform t = copy.transform, s = source.transform;
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            if (parent != null) { t.parentValue = parent; parent.children.Add(t); }
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = copy.AddComponentRaw(c.GetType());
            foreach (Transform child in s.children) CloneObject(child.gameObject, t, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabledValue = b.enabledValue;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(from);
                    if (v is Array a)
                    {
                        var copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++) copy.SetValue(Map(copy.GetValue(i), map), i);
                        f.SetValue(to, copy);
                    }
                    else if (v == null || v is Object || v is string || f.FieldType.IsValueType) f.SetValue(to, Map(v, map));
                }
        }

        static object Map(object v, Dictionary<Object, Object> map)
        {
            Object mapped;
            return v is Object o && map.TryGetValue(o, out mapped) ? mapped : v;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static void LoadLevel(string name) { Engine.levelToLoad = name; }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                // Unity gives a fixed per-platform folder; this stub uses the PERSISTENT_DATA_PATH
                // environment variable or a PersistentData folder in the working directory,
                // creating it if needed.
                if (string.IsNullOrEmpty(path)) path = System.IO.Path.Combine(Environment.CurrentDirectory, "PersistentData");
                System.IO.Directory.CreateDirectory(path);
                return path;
            }
        }

        // Writes a blank PNG of the screen's size.
        public static void CaptureScreenshot(string filename)
        {
            string path = System.IO.Path.Combine(persistentDataPath, filename);
            // Unity captures the rendered frame; this stub writes only a blank image.
            System.IO.File.WriteAllBytes(path, Png.Blank(Screen.width, Screen.height));
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("ERROR " + message); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        // Reads Resources/<path>.txt beside the assembly.
        public static Object Load(string path)
        {
            // Only .txt files are found, so any other asset type gives null, unlike Unity.
            string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!System.IO.File.Exists(file)) return null;
            return new TextAsset { name = path, text = System.IO.File.ReadAllText(file) };
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
    }

    // A real HTTP GET (HttpClient honours HTTP_PROXY); error is set when it fails.
    public class WWW
    {
        readonly System.Threading.Tasks.Task request;
        public string url { get; private set; }
        public string error { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            request = System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    using var http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                    var response = await http.GetAsync(url);
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e) { error = e.GetBaseException().Message; }
            });
        }

        internal void Wait() { request.Wait(); }
    }
}
