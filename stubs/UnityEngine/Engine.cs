// Stand-in for the engine's runtime: the frame loop that calls the scripts' message methods
// (Awake, Start, Update, LateUpdate, OnDestroy, OnApplicationPause, OnGUI), coroutines, scene
// loading, deferred destruction, cloning, pointer-event dispatch and the screen dump. The host
// program registers scene and prefab builders here and drives it; output goes to Engine.Out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;

[assembly: InternalsVisibleTo("Assembly-CSharp")]
[assembly: InternalsVisibleTo("host")]
[assembly: InternalsVisibleTo("tests")]

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        public static TextWriter Out = Console.Out;
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
        // Exceptions thrown by the scripts; the engine reports them and goes on, as it would.
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static bool building;
        private static int prefabDepth;
        private static int pendingLoad = -1;
        // The app is in the background: no frames run.
        private static bool paused;
        internal static AsyncOperation pendingAsync;
        internal static int frameCount;
        internal static GameObject guiOwner;

        public static int Scene { get; private set; } = -1;

        // Forgets every object and all state, for a fresh start of the program.
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Errors.Clear();
            pendingLoad = -1;
            pendingAsync = null;
            paused = false;
            frameCount = 0;
            Scene = -1;
            Time.timeScale = 1f;
            Input.Clear();
            PlayerPrefs.Forget();
            Resources.Forget();
        }

        internal static void Register(GameObject go)
        {
            if (prefabDepth > 0) go.isPrefab = true;
            else objects.Add(go);
        }

        // Runs a builder whose objects form a prefab: kept out of the scene, never awoken.
        internal static GameObject BuildPrefab(Func<GameObject> builder)
        {
            prefabDepth++;
            try { return builder(); }
            finally { prefabDepth--; }
        }

        internal static void Added(Component c)
        {
            if (!building && !c.go.isPrefab && c.go.activeInHierarchy) Awake(c);
        }

        internal static void Activated(GameObject go)
        {
            if (building || go.isPrefab || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) Awake(c);
            foreach (Transform child in go.transform.children.ToArray()) Activated(child.gameObject);
        }

        private static void Awake(Component c)
        {
            if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
        }

        // Calls a message method found by name (private ones too); false when there is none.
        internal static bool Call(Component c, string name, params object[] args)
        {
            MethodInfo m = Method(c.GetType(), name, args.Length);
            if (m == null) return false;
            try
            {
                m.Invoke(c, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
            return true;
        }

        private static void Report(Exception e)
        {
            Errors.Add(e);
            Out.WriteLine("exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }

        private static MethodInfo Method(Type type, string name, int argCount)
        {
            string key = type.FullName + "." + name + "/" + argCount;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        public static void LoadScene(int scene)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!Kept(go)) DestroyNow(go);
            }
            coroutines.RemoveAll(c => c.owner.destroyed);
            pendingAsync = null;
            pendingLoad = -1;
            Scene = scene;
            Out.WriteLine("scene " + scene);
            if (Scenes.TryGetValue(scene, out Action builder))
            {
                building = true;
                try { builder(); }
                finally { building = false; }
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray()) Awake(c);
            }
            FlushDestroyed();
        }

        private static bool Kept(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.gameObject.dontDestroy) return true;
            }
            return false;
        }

        internal static void LoadLater(int scene) { pendingLoad = scene; }

        internal static AsyncOperation LoadAsync(int scene)
        {
            pendingAsync = new AsyncOperation { scene = scene };
            return pendingAsync;
        }

        // One frame: Start, physics, Update, coroutines, LateUpdate, OnGUI, then destruction and
        // loading.
        public static void Frame()
        {
            frameCount++;
            StartNew();
            Physics2D.Step();
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.enabled && Live(mb)) Call(mb, "Update");
            }
            StepCoroutines();
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.enabled && Live(mb)) Call(mb, "LateUpdate");
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.enabled || !Live(mb)) continue;
                guiOwner = mb.gameObject;
                if (Method(mb.GetType(), "OnGUI", 0) != null) mb.gameObject.labels.Clear();
                // OnGUI runs once per frame here, after the object's labels are cleared; Unity
                // calls it several times a frame, once for each GUI event such as layout and
                // repaint.
                Call(mb, "OnGUI");
            }
            guiOwner = null;
            Input.Clear();
            FlushDestroyed();
            if (pendingLoad >= 0)
            {
                LoadScene(pendingLoad);
            }
            else if (pendingAsync != null && pendingAsync.allowSceneActivation)
            {
                AsyncOperation op = pendingAsync;
                LoadScene(op.scene);
                op.isDone = true;
            }
        }

        // Start for the behaviours not yet started; input reaches a scene only after this, as the
        // engine's event system runs after Start.
        private static void StartNew()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.started && mb.enabled)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        public static void Run(float seconds)
        {
            int frames = paused ? 0 : (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        private static bool Live(Component c) { return !c.destroyed && c.go.activeInHierarchy; }

        private static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) list.Add(mb);
                }
            }
            return list;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, string name, object value)
        {
            // An inactive or destroyed owner gets null without a message here; Unity logs an error
            // when a coroutine is started on an inactive object.
            if (!Live(owner)) return null;
            MethodInfo m = Method(owner.GetType(), name, value == null ? 0 : 1) ?? Method(owner.GetType(), name, 1);
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            var co = new Coroutine { owner = owner, methodName = name, startFrame = frameCount };
            try
            {
                co.routine = (IEnumerator)m.Invoke(owner, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == owner && co.methodName == name) co.done = true;
            }
        }

        private static void StepCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.startFrame == frameCount) continue;
                if (!Live(co.owner))
                {
                    co.done = true;
                    continue;
                }
                // Only WaitForSeconds and an unfinished AsyncOperation hold a coroutine back; any
                // other yielded value, a nested coroutine included, resumes it on the next frame,
                // unlike Unity, which waits for a yielded Coroutine to finish.
                object wait = co.routine.Current;
                if (wait is WaitForSeconds)
                {
                    co.waitLeft -= Time.deltaTime;
                    if (co.waitLeft > 1E-4f) continue;
                }
                else if (wait is AsyncOperation op && !op.isDone)
                {
                    continue;
                }
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        private static void Advance(Coroutine co)
        {
            try
            {
                if (co.done || !co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                Report(e);
                return;
            }
            if (co.routine.Current is WaitForSeconds w) co.waitLeft = w.seconds;
        }

        internal static void Destroy(Object obj)
        {
            if (obj is Object && !obj.destroyed && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        private static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c && !c.destroyed)
                {
                    c.destroyed = true;
                    c.go.components.Remove(c);
                    if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                }
                else obj.destroyed = true;
            }
        }

        private static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
            }
            Transform parent = go.transform.parent;
            if (parent != null) parent.children.Remove(go.transform);
            objects.Remove(go);
        }

        internal static Object Instantiate(Object original)
        {
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            }
            Activated(copy);
            return original is Component ? map[original] : copy;
        }

        private static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = source.transform is RectTransform
                ? new GameObject(source.name, typeof(RectTransform))
                : new GameObject(source.name);
            copy.active = source.active;
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children) Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Transform) return;
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Private fields are copied too here, unless marked NonSerialized; Unity copies
                // only the fields it serializes, which are public ones and those marked
                // SerializeField.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // As in the engine, fields it does not serialize are not copied.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
                    f.SetValue(to, value);
                }
            }
        }

        // Pointer input: the events go to the first object, from the named one up through its
        // parents, that has an enabled handler; an object whose collider is disabled gets none.
        public static void Click(string name)
        {
            StartNew();
            GameObject go = Target(name);
            Input.touchCount = 1;
            if (go != null)
            {
                var data = new PointerEventData();
                Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
                Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            }
            Frame();
        }

        public static void Touch()
        {
            Input.touchCount = 1;
            Frame();
        }

        public static void Drag(string name, float dx, float dy)
        {
            const int steps = 5;
            StartNew();
            GameObject go = Target(name);
            if (go == null)
            {
                Frame();
                return;
            }
            var data = new PointerEventData();
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            for (int i = 0; i < steps; i++)
            {
                data.delta = new Vector2(dx / steps, dy / steps);
                Input.touchCount = 1;
                Send<IDragHandler>(go, h => h.OnDrag(data));
                Frame();
            }
            data.delta = Vector2.zero;
            Send<IEndDragHandler>(go, h => h.OnEndDrag(data));
            Send<IDropHandler>(go, h => h.OnDrop(data));
            Frame();
        }

        public static void Key(string name)
        {
            Input.keysDown.Add((KeyCode)Enum.Parse(typeof(KeyCode), name));
            Frame();
        }

        public static void Pause(bool pause)
        {
            paused = pause;
            foreach (MonoBehaviour mb in Behaviours()) Call(mb, "OnApplicationPause", pause);
        }

        private static GameObject Target(string name)
        {
            GameObject go = GameObject.Find(name);
            if (go == null)
            {
                Out.WriteLine("no active object " + name);
                return null;
            }
            Collider2D col = go.GetComponent<Collider2D>();
            return col != null && !col.enabled ? null : go;
        }

        public static bool Send<T>(GameObject go, Action<T> handle)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.components
                    .Where(c => c is T && !c.destroyed && (!(c is Behaviour b) || b.enabled) && (!(c is MonoBehaviour mb) || mb.awoken))
                    .ToArray();
                if (handlers.Length == 0) continue;
                foreach (Component c in handlers)
                {
                    try { handle((T)(object)c); }
                    catch (Exception e) { Report(e); }
                }
                return true;
            }
            return false;
        }

        // The screen: each active object, in hierarchy order, with what it shows.
        public static void Dump()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null) Dump(go, 0);
            }
        }

        private static void Dump(GameObject go, int depth)
        {
            if (go.destroyed || !go.active) return;
            Transform t = go.transform;
            string line = new string(' ', depth * 2) + go.name + " " + t.position;
            float rz = t.eulerAngles.z;
            if (Math.Abs(rz) > 0.01f && Math.Abs(rz - 360f) > 0.01f) line += " rot " + rz.ToString("F1", System.Globalization.CultureInfo.InvariantCulture);
            foreach (Component c in go.components)
            {
                if (c.destroyed || (c is Behaviour b && !b.enabled)) continue;
                string shown = c.Describe();
                if (shown != null) line += " | " + shown;
            }
            foreach (string label in go.labels) line += " | label " + label;
            Out.WriteLine(line);
            foreach (Transform child in t.children.ToArray()) Dump(child.gameObject, depth + 1);
        }
    }

    public static class Application
    {
        private static string dataPath;

        public static string persistentDataPath
        {
            get
            {
                // Here the folder is savedata under the working directory, created on every read,
                // and the setter lets the host move it; in Unity the property is read-only.
                if (dataPath == null) dataPath = Path.Combine(Directory.GetCurrentDirectory(), "savedata");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        public static void LoadLevel(int index) { Engine.LoadLater(index); }

        public static AsyncOperation LoadLevelAsync(int index) { return Engine.LoadAsync(index); }
    }

    public static class Time
    {
        public static float timeScale = 1f;

        /// <summary>
        /// Every frame lasts a fixed thirtieth of a second, scaled by timeScale; in Unity deltaTime
        /// is the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime * timeScale; } }

        // The stand-in's clock is the frame count: every frame takes 1/30 s.
        public static float realtimeSinceStartup { get { return Engine.frameCount * Engine.FrameTime; } }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size that nothing here changes; Unity reports the size of the actual display or
        /// window.
        /// </summary>
        public static int width = 640;
        public static int height = 960;
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only Escape is defined in this stub, unlike Unity's KeyCode, which names every key.
        /// </summary>
        Escape = 27,
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static int touchCount { get; internal set; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        internal static void Clear()
        {
            touchCount = 0;
            keysDown.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Out.WriteLine(message); }
    }

    public static class LayerMask
    {
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 },
        };

        // Layers the project names get the user slots from 8 on, in the order they are asked for.
        public static int NameToLayer(string layerName)
        {
            // Unity returns -1 for a name not set up in the project; here such a name gets the
            // next free number instead, so with only Default present the first name asked for gets
            // 7 + 1 = 8.
            if (!layers.TryGetValue(layerName, out int layer))
            {
                layer = 7 + layers.Count;
                layers[layerName] = layer;
            }
            return layer;
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, int> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

        private static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int eq = line.LastIndexOf('=');
                            if (eq > 0 && int.TryParse(line.Substring(eq + 1), out int v)) values[line.Substring(0, eq)] = v;
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Every SetInt writes the whole file at once here; Unity keeps changes in memory until
            // PlayerPrefs.Save is called or the app quits.
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
        }

        internal static void Forget() { values = null; }
    }

    public static class GUILayout
    {
        public static void Label(string text)
        {
            if (Engine.guiOwner != null) Engine.guiOwner.labels.Add(text);
        }
    }
}

// BaseScene imports this namespace and calls nothing in it; a type keeps the namespace there.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
