// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.SceneManagement):
// objects with components, prefab copies, frames that the host steps, scene loads, PlayerPrefs and Resources.
// Nothing is drawn or heard: images, texts, animations and sounds only keep their state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
        public static GameObject Instantiate(GameObject original, Transform parent) => (GameObject)Engine.Clone(original, parent);
        /// <summary>
        /// Destruction happens at once here, while Unity waits until the end of the frame; only a
        /// GameObject can be passed, since a component fails the cast, whereas Unity removes just
        /// that component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroy((GameObject)obj);
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept, destroyed;
        /// <summary>
        /// A new object's tag is null here, not Untagged as in Unity; FindGameObjectWithTag gives
        /// null for a tag that no object has, where Unity throws for a tag that is not defined.
        /// </summary>
        public string tag;
        public bool activeSelf { get; private set; } = true;
        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            Add(new RectTransform());
            Engine.roots.Add(this);
        }
        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }
        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>() => Engine.Tree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        public static GameObject FindGameObjectWithTag(string tag) => Engine.All().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentsInChildren<T>().FirstOrDefault();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition, eulerAngles, localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            // Local position, rotation and scale are kept as they are, so the object moves with
            // its new parent, unlike Unity's parent setter, which keeps the world position.
            set
            {
                if (parentTransform == null) Engine.roots.Remove(gameObject); else parentTransform.children.Remove(this);
                parentTransform = value;
                if (value == null) Engine.roots.Add(gameObject); else value.children.Add(this);
            }
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // Moves in world units: the step is divided by the scale of every parent.
        public void Translate(float x, float y, float z)
        {
            for (var p = parentTransform; p != null; p = p.parentTransform)
            {
                x /= p.localScale.x;
                y /= p.localScale.y;
                z /= p.localScale.z;
            }
            localPosition += new Vector3(x, y, z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        // A child of a horizontal layout group is as tall as its parent.
        public Rect rect => new Rect { height = parentTransform?.GetComponent<UI.HorizontalLayoutGroup>() != null ? ((RectTransform)parentTransform).rect.height : sizeDelta.y };
    }

    public struct Rect
    {
        public float height;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Min(float a, float b) => Math.Min(a, b);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Time
    {
        public static float deltaTime, timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in memory only and are lost when the process ends, unlike Unity, which saves
        /// them.
        /// </summary>
        static Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }

    public static class Resources
    {
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        // Reads Resources/<path>.json: its keys name component types, its values give their public fields.
        public static Object Load(string path, Type systemTypeInstance)
        {
            var holder = new GameObject(Path.GetFileName(path));
            Engine.roots.Remove(holder);
            // A missing file throws FileNotFoundException here, where Unity's Resources.Load
            // returns null.
            foreach (var entry in JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json"))).RootElement.EnumerateObject())
            {
                var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(entry.Name)).First(t => t != null);
                var component = holder.Add((Component)Activator.CreateInstance(type));
                foreach (var value in entry.Value.EnumerateObject())
                {
                    var field = type.GetField(value.Name);
                    field.SetValue(component, value.Value.Deserialize(field.FieldType, options));
                }
            }
            return holder.components.First(systemTypeInstance.IsInstanceOfType);
        }
    }

    public class Animation : Behaviour
    {
        public string lastPlayed;
        public void Play(string animation) => lastPlayed = animation;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        /// <summary>
        /// isPlaying stays true until Stop or Pause, since no time passes for a clip here, unlike
        /// Unity, where it turns false when a clip that does not loop ends.
        /// </summary>
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;
    }

    public class Sprite : Object { }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    // The engine's own part, which the host drives: the scene's objects, frames, key presses and scene loads.
    public static class Engine
    {
        class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float wait;
        }

        public static List<GameObject> roots = new List<GameObject>();
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static bool quit;
        internal static string scene, pending;
        static List<Coroutine> coroutines = new List<Coroutine>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> Tree(GameObject g) => g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)).Prepend(g);
        internal static IEnumerable<GameObject> All() => roots.ToList().SelectMany(Tree);

        // Ends the scene (all but the objects kept by DontDestroyOnLoad) and builds the one registered under that name.
        public static void Load(string name)
        {
            pending = null;
            foreach (var g in roots.Where(g => !g.kept).ToList()) Destroy(g);
            scene = name;
            scenes[name]();
        }

        // One frame: Awake and Start for new behaviours, Update, then the coroutines; a scene load ends it.
        public static void Step(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            var waiting = coroutines.ToList();
            var live = All().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
            var fresh = live.Where(b => !b.started).ToList();
            // Awake waits for the next Step and skips disabled behaviours, unlike Unity, which
            // runs it inside Instantiate or the scene load, and for disabled behaviours too.
            foreach (var b in fresh) Call(b, "Awake");
            foreach (var b in fresh)
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in live)
                if (!b.gameObject.destroyed && b.gameObject.activeInHierarchy && b.enabled) Call(b, "Update");
            foreach (var c in waiting)
            {
                // A coroutine stops here only when its object is destroyed, not also when the
                // object is deactivated, as it would in Unity.
                if (c.owner.gameObject.destroyed) coroutines.Remove(c);
                else if ((c.wait -= Time.deltaTime) <= 0) Resume(c);
            }
            keys.Clear();
            if (pending != null) Load(pending);
        }

        static void Call(MonoBehaviour b, string method)
        {
            var key = (b.GetType(), method);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(b, null);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Resume(c);
        }

        static void Resume(Coroutine c)
        {
            if (c.routine.MoveNext()) c.wait = (c.routine.Current as WaitForSeconds)?.seconds ?? 0;
            else coroutines.Remove(c);
        }

        internal static void Destroy(GameObject g)
        {
            foreach (var o in Tree(g).ToList())
            {
                o.destroyed = true;
                foreach (var b in o.components.OfType<MonoBehaviour>().Where(b => b.started)) Call(b, "OnDestroy");
            }
            g.transform.parentTransform?.children.Remove(g.transform);
            roots.Remove(g);
        }

        // Copies an object with its children and components; references inside the copied hierarchy point at the copies.
        internal static Object Clone(Object original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original as GameObject ?? ((Component)original).gameObject, map);
            copy.name += "(Clone)";
            if (parent != null) copy.transform.parent = parent;
            // Only public fields are carried over, so private fields keep the values a new
            // instance gets, while Unity copies every serialized field, including private ones
            // marked SerializeField.
            foreach (var (source, target) in map.Where(p => p.Key is Component))
                foreach (var field in source.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    field.SetValue(target, Remap(field.GetValue(source), map));
            return map[original];
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components.Skip(1)) map[c] = copy.Add((Component)Activator.CreateInstance(c.GetType()));
            foreach (var child in original.transform.children) Copy(child.gameObject, map).transform.parent = copy.transform;
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            if (value is not Object[] array) return value;
            var copies = (Object[])array.Clone();
            for (int i = 0; i < copies.Length; i++) copies[i] = (Object)Remap(copies[i], map);
            return copies;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Behaviour
    {
        public string text;
    }

    public class HorizontalLayoutGroup : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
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
        public static void LoadScene(string sceneName) => Engine.pending = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.scene };
    }
}
