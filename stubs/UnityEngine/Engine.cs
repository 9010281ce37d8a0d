// Stand-in for the Unity player (Unity cannot be had here): the host side that play/ and the tests
// drive (register and load scenes, run frames, feed input), the script lifecycle, deferred Destroy,
// Instantiate, coroutines, and the static services Time, Screen, Input, Debug, PlayerPrefs,
// Application and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static string sceneToLoad;
        static AsyncOperation asyncLoad;
        internal static bool building;
        internal static long frame;
        internal static double time => frame * (double)Time.deltaTime;

        public static string SceneName { get; private set; }
        public static bool HasQuit { get; internal set; }
        /// <summary>Script exceptions printed so far, as Unity's console would show them.</summary>
        public static readonly List<string> Errors = new List<string>();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed && !g.isPrefab);

        /// <summary>Marks an object built for a scene as a prefab: out of the scene, no messages.</summary>
        public static GameObject MakePrefab(GameObject prefab)
        {
            foreach (GameObject g in Subtree(prefab))
                g.isPrefab = true;
            return prefab;
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject g in Live().Where(g => g.transform.parent is null && !g.persistent).ToList())
                DestroyNow(g);
            doomed.Clear();
            coroutines.RemoveAll(c => c.owner.destroyed);
            SceneName = name;
            int first = objects.Count;
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            Wake(objects.Skip(first).Where(g => !g.isPrefab && g.activeInHierarchy).ToList());
        }

        /// <summary>One frame: Start, Update, coroutines, NavMesh agents, then the end of frame.</summary>
        public static void Frame()
        {
            frame++;
            Input.BeginFrame();
            foreach (Action answer in nextFrame.ToList())
            {
                nextFrame.Remove(answer);
                answer();
            }
            foreach (MonoBehaviour s in scripts.ToList())
                if (!s.destroyed && s.awoken && !s.started && s.enabled && s.gameObject.activeInHierarchy)
                {
                    s.started = true;
                    Send(s, "Start");
                }
            foreach (MonoBehaviour s in scripts.ToList())
                if (!s.destroyed && s.started && s.enabled && s.gameObject.activeInHierarchy)
                    Send(s, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(c);
                else if (frame >= c.readyFrame && time >= c.readyTime - 1e-6)
                    Step(c);
            }
            foreach (GameObject g in Live().Where(g => g.activeInHierarchy).ToList())
                g.GetComponent<AI.NavMeshAgent>()?.Move(Time.deltaTime);
            EndFrame();
            Input.EndFrame();
        }

        static void EndFrame()
        {
            foreach (var d in doomed.Where(d => d.at <= time + 1e-6).ToList())
            {
                doomed.Remove(d);
                DestroyNow(d.obj);
            }
            if (asyncLoad != null)
            {
                if (asyncLoad.progress >= 0.9f)
                {
                    AsyncOperation op = asyncLoad;
                    asyncLoad = null;
                    LoadScene(op.scene);
                    op.isDone = true;
                }
                else
                    asyncLoad.progress = Math.Min(0.9f, asyncLoad.progress + 0.3f);
            }
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadScene(name);
            }
        }

        // ---- input from the host, delivered in the next frame ----
        public static void Key(KeyCode key) => Input.next.keys.Add(key);
        public static void Touch(params Touch[] touches) => Input.next.touches = touches;

        /// <summary>A tap on a world object: OnMouseEnter, then OnMouseDown on its scripts.</summary>
        public static void Tap(GameObject target)
        {
            // Unlike Unity, which sends these messages only to objects with a collider hit under
            // the pointer, the target gets them directly, whether or not it has a Collider.
            Press();
            foreach (MonoBehaviour s in target.components.OfType<MonoBehaviour>().ToList())
                Send(s, "OnMouseEnter");
            foreach (MonoBehaviour s in target.components.OfType<MonoBehaviour>().ToList())
                Send(s, "OnMouseDown");
        }

        public static void Press() => Input.next.mouse = true;

        public static void AppPause()
        {
            // Only the pause is sent, with true. Unity sends OnApplicationPause(false) when the
            // app resumes, but no call here does that.
            foreach (MonoBehaviour s in Awake())
                Send(s, "OnApplicationPause", true);
        }

        internal static void Quit()
        {
            if (HasQuit)
                return;
            HasQuit = true;
            foreach (MonoBehaviour s in Awake())
                Send(s, "OnApplicationQuit");
        }

        static List<MonoBehaviour> Awake() => scripts.Where(s => !s.destroyed && s.awoken).ToList();

        internal static void NextFrame(Action action) => nextFrame.Add(action);

        // ---- lifecycle ----
        internal static void Attach(GameObject g, Component c)
        {
            c.gameObject = g;
            g.components.Add(c);
            if (c is MonoBehaviour s)
                scripts.Add(s);
        }

        internal static IEnumerable<GameObject> Subtree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                foreach (GameObject g in Subtree(child.gameObject))
                    yield return g;
        }

        /// <summary>Newly active objects: play-on-awake sources start, scripts not yet awake get Awake.</summary>
        internal static void Wake(IEnumerable<GameObject> gameObjects)
        {
            if (building)
                return;
            foreach (GameObject g in gameObjects.ToList())
            {
                if (g.isPrefab || g.destroyed)
                    continue;
                foreach (AudioSource source in g.components.OfType<AudioSource>().ToList())
                    if (source.clip != null && source.playOnAwake)
                        source.Play();
                foreach (MonoBehaviour s in g.components.OfType<MonoBehaviour>().ToList())
                    if (!s.awoken && !s.destroyed)
                    {
                        s.awoken = true;
                        Send(s, "Awake");
                    }
            }
        }

        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = target.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[key] = method;
            }
            if (method == null)
                return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        public static void Report(Exception e)
        {
            string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            string text = $"{e.GetType().Name}: {e.Message}\n  {at}";
            Errors.Add(text);
            Console.WriteLine(text);
        }

        // ---- Destroy ----
        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null || obj.destroyed)
                return;
            doomed.Add((obj, time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
                return;
            if (obj is GameObject root)
            {
                List<GameObject> all = Subtree(root).ToList();
                foreach (GameObject g in all)
                    foreach (MonoBehaviour s in g.components.OfType<MonoBehaviour>().ToList())
                        if (s.awoken && !s.destroyed)
                            Send(s, "OnDestroy");
                Forget(root);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour s && s.awoken)
                    Send(s, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                scripts.Remove(c as MonoBehaviour);
            }
            else
                obj.destroyed = true;
        }

        static void Forget(GameObject root)
        {
            foreach (GameObject g in Subtree(root).ToList())
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                    c.destroyed = true;
            }
            root.transform.parent?.children.Remove(root.transform);
            scripts.RemoveAll(s => s.destroyed);
            objects.RemoveAll(g => g.destroyed);
        }

        /// <summary>A new start of the game: nothing of the last run is left but the saved PlayerPrefs.</summary>
        public static void Boot(string firstScene)
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent is null).ToList())
                Forget(g);
            coroutines.Clear();
            doomed.Clear();
            nextFrame.Clear();
            Errors.Clear();
            sceneToLoad = null;
            asyncLoad = null;
            HasQuit = false;
            Input.next = new Input.State();
            Input.EndFrame();
            PlayerPrefs.Reload();
            Social.Reset();
            foreach (Type t in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == typeof(Engine).Assembly.GetName().Name)).SelectMany(a => a.GetTypes()))
                if (t.IsSubclassOf(typeof(MonoBehaviour)))
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
                        f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            LoadScene(firstScene);
        }

        // ---- Instantiate ----
        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, null, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                var from = (Component)pair.Key;
                var to = (Component)pair.Value;
                for (Type t = from.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    // Only the public fields of a script are copied. Unity also copies private
                    // fields marked SerializeField, and it skips public fields whose types it
                    // cannot serialize; this copy does neither.
                    var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | (from is MonoBehaviour ? 0 : BindingFlags.NonPublic);
                    foreach (FieldInfo f in t.GetFields(flags))
                    {
                        object value = f.GetValue(from);
                        f.SetValue(to, value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value);
                    }
                }
                to.OnCloned();
            }
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Wake(Subtree(clone).Where(g => g.activeInHierarchy));
            return clone;
        }

        static GameObject Copy(GameObject from, Transform parent, Dictionary<Object, Object> map)
        {
            var to = new GameObject(from.name) { tag = from.tag, layer = from.layer, activeSelf = from.activeSelf };
            map[from] = to;
            map[from.transform] = to.transform;
            to.transform.localPosition = from.transform.localPosition;
            to.transform.localRotation = from.transform.localRotation;
            to.transform.localScale = from.transform.localScale;
            if (parent != null)
                to.transform.SetParentLocal(parent);
            foreach (Component c in from.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                Attach(to, copy);
                map[c] = copy;
            }
            foreach (Transform child in from.transform.children)
                Copy(child.gameObject, to.transform, map);
            return to;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                coroutines.Remove(c);
                return;
            }
            c.readyFrame = frame + 1;
            c.readyTime = c.routine.Current is WaitForSeconds w ? time + w.seconds : 0;
        }

        internal static void LoadLater(string name) => sceneToLoad = name;

        internal static AsyncOperation LoadAsync(string name) => asyncLoad = new AsyncOperation { scene = name };
    }

    public static class Time
    {
        /// <summary>
        /// Unlike Unity, where deltaTime follows the real length of each frame, every frame here
        /// lasts a fixed 0.02 seconds, so 50 calls to Frame make one second of game time.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public static class Screen
    {
        /// <summary>
        /// Unity reports the real size of the screen or window; here the size is fixed at 1600 by
        /// 1000.
        /// </summary>
        public static int width => 1600;
        public static int height => 1000;
    }

    /// <summary>
    /// Only Escape is defined, with the same number as Unity's KeyCode.Escape.
    /// </summary>
    public enum KeyCode { Escape = 27 }

    /// <summary>
    /// Unity's TouchPhase also has Began, Stationary, Ended and Canceled; here Moved is the only
    /// phase.
    /// </summary>
    public enum TouchPhase { Moved }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal class State
        {
            public HashSet<KeyCode> keys = new HashSet<KeyCode>();
            public Touch[] touches = new Touch[0];
            public bool mouse;
        }
        internal static State next = new State();
        static State now = new State();

        internal static void BeginFrame()
        {
            now = next;
            next = new State();
        }
        internal static void EndFrame() => now = new State();

        public static bool GetKeyDown(KeyCode key) => now.keys.Contains(key);
        public static int touchCount => now.touches.Length;
        public static Touch[] touches => now.touches;
        public static Touch GetTouch(int index) => now.touches[index];
        /// <summary>
        /// Only the left button (0) can ever read as pressed, unlike Unity, which also reports the
        /// right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && now.mouse;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Unity logs this as an error entry; here it goes to standard output like Log, marked only
        /// by the text prefix.
        /// </summary>
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        /// <summary>OnApplicationQuit reaches every script; the host then ends the program.</summary>
        public static void Quit() => Engine.Quit();
    }

    /// <summary>Kept in a plain text file (key, tab, value) written on every Set.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;

        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")
            ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tower-defence", "playerprefs.txt");

        static Dictionary<string, string> Data => data ??= File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        /// <summary>Reads the file afresh, as a new start of the game does.</summary>
        public static void Reload() => data = null;

        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static int GetInt(string key) => Data.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0;
        public static float GetFloat(string key) => Data.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));

        static void Set(string key, string value)
        {
            Data[key] = value;
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Data.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public class AsyncOperation
    {
        internal string scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Happens at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadLater(sceneName);

        /// <summary>Progress rises over a few frames to 0.9, then the scene loads and isDone turns true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadAsync(sceneName);
    }
}
