// Stand-in for the engine's built-in components and services (Unity's Camera, SpriteRenderer,
// Sprite, TextMesh, Rigidbody2D, Collider2D, Physics2D, AudioSource, AudioClip, Material and
// Resources): plain versions that do their job headless. Art is blank; sound is a line of output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public float orthographicSize = 5f;

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    if (go.destroyed || go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        // Orthographic projection of a screen pixel point (z: distance from the camera).
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float pixelWidth = Screen.width * rect.width;
            float pixelHeight = Screen.height * rect.height;
            float vx = (position.x - Screen.width * rect.x) / pixelWidth * 2f - 1f;
            float vy = (position.y - Screen.height * rect.y) / pixelHeight * 2f - 1f;
            Vector3 offset = new Vector3(vx * orthographicSize * pixelWidth / pixelHeight, vy * orthographicSize, position.z);
            return transform.position + transform.rotation * offset;
        }
    }

    public class Sprite : Object
    {
        private const float PixelsPerUnit = 100f;

        public Rect rect { get; private set; }

        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(rect.width / PixelsPerUnit, rect.height / PixelsPerUnit, 0f)); }
        }

        // A blank placeholder of the given size in pixels.
        internal Sprite(string name, float width = 64f, float height = 64f)
        {
            this.name = name;
            rect = new Rect(0f, 0f, width, height);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override string Describe()
        {
            return "sprite " + (sprite == null ? "none" : sprite.name) + " alpha " + color.a.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;

        internal override string Describe() { return "text \"" + text + "\""; }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material(string name) { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;

        // A push about z, taken as a change of spin in degrees per second.
        public void AddTorque(float torque) { angularVelocity += torque; }
    }

    public class Collider2D : Behaviour
    {
        /// <summary>
        /// A collider other than a box counts as a point at its position in this stub, so it
        /// overlaps only a box that covers that point; in Unity a circle or polygon collider has
        /// its own area.
        /// </summary>
        internal virtual Rect Area() { return new Rect(transform.position.x, transform.position.y, 0f, 0f); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        public Vector2 offset;

        internal override Rect Area()
        {
            Vector3 s = transform.lossyScale;
            float w = Math.Abs(size.x * s.x), h = Math.Abs(size.y * s.y);
            Vector3 c = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0f);
            return new Rect(c.x - w / 2f, c.y - h / 2f, w, h);
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        private static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // Gravity, motion and spin for each body, then OnCollisionEnter2D for boxes that start to
        // overlap. Bodies pass through: there is no bounce.
        internal static void Step()
        {
            var colliders = new List<Collider2D>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                if (body != null)
                {
                    body.velocity += gravity * body.gravityScale * Time.deltaTime;
                    go.transform.position = go.transform.position + (Vector3)(body.velocity * Time.deltaTime);
                    go.transform.Rotate(new Vector3(0f, 0f, body.angularVelocity * Time.deltaTime));
                }
                colliders.AddRange(go.components.OfType<Collider2D>().Where(c => c.enabled && !c.destroyed));
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in colliders)
            {
                if (a.GetComponent<Rigidbody2D>() == null) continue;
                foreach (Collider2D b in colliders)
                {
                    if (a == b || a.gameObject == b.gameObject || !Overlap(a.Area(), b.Area())) continue;
                    var pair = (a, b);
                    now.Add(pair);
                    if (touching.Contains(pair) || touching.Contains((b, a)) || now.Contains((b, a))) continue;
                    a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b });
                    b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        private static bool Overlap(Rect a, Rect b)
        {
            return a.x <= b.x + b.width && b.x <= a.x + a.width && a.y <= b.y + b.height && b.y <= a.y + a.height;
        }
    }

    public class AudioClip : Object
    {
        internal AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip == null) return;
            // isPlaying stays true until Stop or Pause in this stub, unlike Unity, where it turns
            // false once a clip that does not loop has played to its end.
            isPlaying = true;
            Engine.Out.WriteLine("sound " + clip.name);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null) Engine.Out.WriteLine("sound " + oneShot.name);
        }

        public void Stop() { isPlaying = false; }

        public void Pause() { isPlaying = false; }
    }

    public static class Resources
    {
        private static string root;
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        // The game's Resources folder: found from the working directory or the program's folder
        // upward.
        public static string Root
        {
            get
            {
                if (root == null)
                {
                    foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    {
                        for (DirectoryInfo d = new DirectoryInfo(start); d != null && root == null; d = d.Parent)
                        {
                            if (Directory.Exists(Path.Combine(d.FullName, "Resources", "Data"))) root = Path.Combine(d.FullName, "Resources");
                        }
                        if (root != null) break;
                    }
                }
                return root;
            }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (Engine.Prefabs.TryGetValue(path, out Func<GameObject> builder))
            {
                if (!prefabs.TryGetValue(path, out GameObject prefab))
                {
                    prefab = Engine.BuildPrefab(builder);
                    prefabs[path] = prefab;
                }
                return prefab;
            }
            string file = Path.Combine(Root, path);
            if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && File.Exists(file + ".json"))
            {
                var options = new JsonSerializerOptions { IncludeFields = true };
                // Each call reads the file and builds a new asset in this stub, unlike Unity,
                // which hands back the same loaded object for repeated loads of one path.
                var asset = (Object)JsonSerializer.Deserialize(File.ReadAllText(file + ".json"), systemTypeInstance, options);
                asset.name = Path.GetFileName(path);
                return asset;
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(AudioClip)) && File.Exists(file))
            {
                return new AudioClip(Path.GetFileName(path));
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Root, path);
            // Only Sprite is loaded here, as one blank sprite per file name in ordinal order; any
            // other type gives an empty array, unlike Unity, which returns every asset of that
            // type in the folder.
            if (typeof(T) != typeof(Sprite) || !Directory.Exists(folder)) return new T[0];
            return Directory.GetFiles(folder)
                .Select(f => Path.GetFileNameWithoutExtension(f))
                .OrderBy(n => n, StringComparer.Ordinal)
                .Select(n => (T)(Object)new Sprite(n))
                .ToArray();
        }

        /// <summary>
        /// The operation is already done when returned in this stub; Unity unloads over later
        /// frames, so isDone can be false at first.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

        internal static void Forget() { prefabs.Clear(); }
    }
}
