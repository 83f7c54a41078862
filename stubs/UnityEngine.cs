// Stand-in for the Unity engine: only the members that the game's scripts and the example call.
// No rendering or physics; colliders are boxes around their object's position.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##})");
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() => FormattableString.Invariant($"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})");
    }

    // Holds the Euler angles themselves, each kept in 0 to 360.
    public struct Quaternion
    {
        Vector3 angles;
        static float Wrap(float a) => ((a % 360) + 360) % 360;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { angles = new Vector3(Wrap(x), Wrap(y), Wrap(z)) };
        public Vector3 eulerAngles => angles;
    }

    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        // Copies a GameObject with its children and components. Fields that point inside the
        // original point at the copy; materials are copied; anything else is shared.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            var objects = Engine.Objects.Where(g => g == original || g.transform.IsChildOf(original.transform)).ToList();
            foreach (var g in objects)
            {
                map[g] = g.MemberwiseClone();
                foreach (var c in g.components) map[c] = c.MemberwiseClone();
            }
            foreach (var copy in map.Values.ToList())
                for (var t = copy.GetType(); t != null; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, Remap(f.GetValue(copy), map));
            var clone = (GameObject)map[original];
            clone.name = original.name + "(Clone)";
            clone.transform.parent = null;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (var g in objects) Engine.Objects.Add((GameObject)map[g]);
            return clone;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out var copy)) return copy;
            if (value is Material m) return map[m] = m.MemberwiseClone();
            if (value is Array array && !array.GetType().GetElementType().IsValueType)
            {
                var a = (Array)array.Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
                return a;
            }
            return value;
        }

        /// <summary>
        /// Removes the object at once, unlike Unity, which defers destruction to the end of the
        /// current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is Component c)
                c.gameObject.components = c.gameObject.components.Where(x => x != c).ToArray();
            if (obj is GameObject g)
                Engine.Objects.RemoveAll(x => x == g || x.transform.IsChildOf(g.transform));
            if (obj != null) obj.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal Component[] components = new Component[0];
        public Transform transform;
        public string tag = "Untagged";
        public int layer;
        bool active = true;

        // Every object gets a RectTransform, so UI scripts reach rectTransform on any of them.
        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(RectTransform));
            Engine.Objects.Add(this);
        }

        public bool activeSelf => active;
        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only flips a flag, with no OnEnable or OnDisable calls, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public IEnumerable<Component> GetComponents() => components;

        public Component AddComponent(Type type)
        {
            // Awake and OnEnable are not called, unlike Unity's AddComponent; Start comes on the
            // next Engine.Frame.
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components = components.Append(c).ToArray();
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    // Positions add up along the parents; a parent's rotation does not move its children.
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.Euler(0, 0, 0);
        public Transform parent { get; internal set; }
        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform p)
        {
            var world = position;
            parent = p;
            position = world;
        }

        public bool IsChildOf(Transform p) => parent != null && (parent == p || parent.IsChildOf(p));
        public Transform GetChild(int index) => Engine.Objects.Select(g => g.transform).Where(t => t.parent == this).ElementAt(index);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Console.WriteLine(message);
    }

    public class Collider : Component
    {
        public bool isTrigger;
        /// <summary>
        /// Capsule and mesh colliders are treated as 1×1×1 boxes here, unlike Unity, which uses
        /// their real shapes.
        /// </summary>
        internal Vector3 Size => this is BoxCollider b ? b.size : new Vector3(1, 1, 1);
    }

    public class BoxCollider : Collider { public Vector3 size = new Vector3(1, 1, 1); }
    public class CapsuleCollider : Collider { }
    public class MeshCollider : Collider { public bool convex; }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = { new Material() };
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader, even for an unknown name; Unity returns null when no shader
        /// has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() => Console.WriteLine("Sound: " + clip?.name);
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    // Kept in one plain file in the working directory, a "key=value" line each.
    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values => values ??= System.IO.File.Exists(File)
            ? System.IO.File.ReadAllLines(File).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Writes the whole file on every Set, unlike Unity, which writes to disk only on
            // PlayerPrefs.Save or on quit.
            System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "=" + p.Value));
        }

        public static int GetInt(string key) => Values.TryGetValue(key, out var v) ? int.Parse(v) : 0;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static float GetFloat(string key) => Values.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0;
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : "";
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            System.IO.File.Delete(File);
        }
    }

    // The engine's own part: the scene's objects and the frame loop.
    public static class Engine
    {
        public const float Step = 0.02f;
        public static List<GameObject> Objects = new List<GameObject>();
        static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void Clear()
        {
            Objects.Clear();
            started.Clear();
            touching.Clear();
            Time.timeScale = 1;
        }

        // One frame: trigger messages, then Start once, Update, LateUpdate, on enabled scripts.
        // An object switched off stops overlapping, so its pairs get OnTriggerExit.
        public static void Frame()
        {
            Time.deltaTime = Step * Time.timeScale;
            var active = Objects.Where(g => g.activeInHierarchy).ToList();
            var colliders = active.SelectMany(g => g.components.OfType<Collider>()).ToList();
            var now = new HashSet<(Collider, Collider)>(
                from a in colliders where a.isTrigger
                from b in colliders where !b.isTrigger && a.gameObject != b.gameObject && Overlap(a, b)
                select (a, b));
            foreach (var p in touching.Except(now)) Trigger("OnTriggerExit", p);
            foreach (var p in now.Except(touching)) Trigger("OnTriggerEnter", p);
            touching = now;
            foreach (var m in Scripts(active).Where(started.Add).ToList()) Call(m, "Start");
            foreach (var m in Scripts(active)) Call(m, "Update");
            foreach (var m in Scripts(active)) Call(m, "LateUpdate");
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 d = a.transform.position - b.transform.position, s = a.Size, t = b.Size;
            return Math.Abs(d.x) * 2 < s.x + t.x && Math.Abs(d.y) * 2 < s.y + t.y && Math.Abs(d.z) * 2 < s.z + t.z;
        }

        static IEnumerable<MonoBehaviour> Scripts(IEnumerable<GameObject> objects) =>
            objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.enabled && !m.destroyed).ToList();

        static void Trigger(string message, (Collider trigger, Collider other) p)
        {
            foreach (var m in Scripts(new[] { p.trigger.gameObject })) Call(m, message, p.other);
            foreach (var m in Scripts(new[] { p.other.gameObject })) Call(m, message, p.trigger);
        }

        static void Call(MonoBehaviour script, string method, params object[] args) =>
            script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static string LoadedScene;

        /// <summary>
        /// Only records the name and prints it; the current objects stay, unlike Unity, which
        /// replaces the scene.
        /// </summary>
        public static void LoadScene(string name)
        {
            LoadedScene = name;
            System.Console.WriteLine("Scene loaded: " + name);
        }
    }
}
