// Stand-in for the UnityEngine engine, which cannot be had here; it is not the engine. It has no physics
// simulation and no renderer: it keeps the scene's objects and components, sends the engine's messages to
// the scripts by name, runs frames and coroutines in game time and keeps PlayerPrefs in a text file.
// Engine is the stand-in's own hook for the start, which builds the scenes and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;

        int id = ++lastId;

        internal bool destroyed;

        public string name;

        public int GetInstanceID()
        {
            return id;
        }

        // A destroyed object counts as false, as in the engine.
        public static implicit operator bool(Object o)
        {
            return o != null && !o.destroyed;
        }

        public static Object Instantiate(Object original)
        {
            Transform t = ((GameObject) original).transform;
            return Instantiate(original, t.position, t.rotation);
        }

        // Clones the object with its children and components into the scene, then wakes it.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = ((GameObject) original).Clone();
            clone.name += "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.roots.Add(clone);
            Engine.Wake(clone);
            return clone;
        }

        public static void Destroy(Object obj)
        {
            // Destruction takes effect at once here; Unity delays it until after the current
            // Update loop.
            obj.Remove();
        }

        public static void Destroy(Object obj, float t)
        {
            Engine.later.Add(Tuple.Create(obj, Engine.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject) target).kept = true;
        }

        // The components of the given type on the scene's active objects.
        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
        }

        internal virtual void Remove()
        {
            destroyed = true;
        }

        internal Object Copy()
        {
            var copy = (Object) MemberwiseClone();
            copy.id = ++lastId;
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        public int layer;

        public readonly Transform transform;

        internal readonly List<Component> components = new List<Component>();

        internal bool kept;

        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Animation animation
        {
            get { return (Animation) GetComponent(typeof(Animation)); }
        }

        public Rigidbody rigidbody
        {
            get { return (Rigidbody) GetComponent(typeof(Rigidbody)); }
        }

        public Collider collider
        {
            get { return (Collider) GetComponent(typeof(Collider)); }
        }

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is sent here, unlike Unity, which sends them when an object
            // becomes active or inactive.
            active = value;
            if (value && Engine.roots.Contains(transform.root.gameObject))
            {
                Engine.Wake(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake is not called when a component is added; it waits for Engine.Wake. Unity calls
            // Awake at once on an active object.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponent(type) ?? transform.children.Select(c => c.gameObject.GetComponentInChildren(type)).FirstOrDefault(c => c != null);
        }

        /// <summary>
        /// Only exact names are matched here; Unity's Find also accepts a path with "/".
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.Objects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        // Calls the method on every script of the object, public or private, while it is active.
        public void SendMessage(string methodName, object value)
        {
            // A method that no script has is ignored here; Unity's default SendMessage reports an
            // error when there is no receiver.
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
            {
                if (script && activeInHierarchy)
                {
                    script.Call(methodName, value);
                }
            }
        }

        internal GameObject Clone()
        {
            var clone = new GameObject(name) { layer = layer, active = active };
            clone.transform.localPosition = transform.localPosition;
            clone.transform.rotation = transform.rotation;
            foreach (Component c in components)
            {
                // The copy keeps the original's field values as they are; Unity points references
                // to objects inside the cloned hierarchy at their clones.
                var copy = (Component) c.Copy();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }

            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone().transform.parent = clone.transform;
            }

            return clone;
        }

        internal override void Remove()
        {
            // No OnDestroy is sent here, unlike Unity, which sends it to each script of a
            // destroyed object.
            base.Remove();
            components.ForEach(c => c.destroyed = true);
            transform.children.ToList().ForEach(c => c.gameObject.Remove());
            if (transform.parent == null)
            {
                Engine.roots.Remove(this);
            }
            else
            {
                transform.parent = null;
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public Animation animation
        {
            get { return gameObject.animation; }
        }

        public Rigidbody rigidbody
        {
            get { return gameObject.rigidbody; }
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public Component GetComponentInChildren(Type type)
        {
            return gameObject.GetComponentInChildren(type);
        }

        internal override void Remove()
        {
            base.Remove();
            gameObject.components.Remove(this);
        }
    }

    // Only the position follows the parent; a child keeps its offset from it.
    public class Transform : Component
    {
        Transform parentTransform;

        internal readonly List<Transform> children = new List<Transform>();

        internal Vector3 localPosition;

        public Quaternion rotation;

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform root
        {
            get { return parent == null ? this : parent.root; }
        }

        public void Translate(Vector3 translation)
        {
            position = position + translation;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;

        internal bool started;

        // Runs the routine up to its first yield now; the engine resumes it when its wait is over.
        public void StartCoroutine(IEnumerator routine)
        {
            // Only WaitForSeconds delays the routine; any other yielded value resumes it in the
            // next frame, and nothing is returned to stop it with.
            if (routine.MoveNext())
            {
                var wait = routine.Current as WaitForSeconds;
                Engine.routines.Add(Tuple.Create(this, routine, Engine.time + (wait == null ? 0 : wait.seconds)));
            }
        }

        internal void Call(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Engine
    {
        internal const float frameTime = 1f / 60;

        // The scenes that Application.LoadLevel loads: each builds its objects and returns its roots.
        public static readonly Dictionary<string, Func<GameObject[]>> scenes = new Dictionary<string, Func<GameObject[]>>();

        // Runs in each frame after FixedUpdate, where the engine's physics would report contacts.
        public static Action physics;

        internal static readonly List<GameObject> roots = new List<GameObject>();

        internal static readonly List<Tuple<MonoBehaviour, IEnumerator, double>> routines = new List<Tuple<MonoBehaviour, IEnumerator, double>>();

        internal static readonly List<Tuple<Object, double>> later = new List<Tuple<Object, double>>();

        // Game time; frames of 1/60 s add up with rounding, so waits end within a microsecond.
        internal static double time;

        internal static string nextLevel;

        public static void Reset()
        {
            roots.ToList().ForEach(r => r.Remove());
            routines.Clear();
            later.Clear();
            time = 0;
            nextLevel = null;
            Application.loadedLevelName = null;
            Time.timeScale = 1;
            GUI.drawn.Clear();
            GUI.tapped = null;
            iPhoneKeyboard.current = null;
            Input.acceleration = Vector3.zero;
            Input.axes.Clear();
            Screen.orientation = ScreenOrientation.Unknown;
            System.Array.Clear(Physics.ignored);
            PlayerPrefs.values = null;
        }

        public static void Frame()
        {
            time += Time.deltaTime;
            List<MonoBehaviour> scripts = Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started).ToList())
            {
                script.started = true;
                Send(new[] { script }, "Start");
            }

            if (Time.timeScale > 0)
            {
                // Exactly one FixedUpdate runs for each frame; Unity runs zero or more, depending
                // on the fixed time step and the elapsed time.
                Send(scripts, "FixedUpdate");
                physics?.Invoke();
            }

            Send(scripts, "Update");
            foreach (var routine in routines.ToList())
            {
                if (!routine.Item1 || !routine.Item1.gameObject.activeInHierarchy)
                {
                    routines.Remove(routine);
                }
                else if (routine.Item3 <= time + 1e-6)
                {
                    routines.Remove(routine);
                    routine.Item1.StartCoroutine(routine.Item2);
                }
            }

            foreach (var due in later.Where(d => d.Item2 <= time + 1e-6).ToList())
            {
                later.Remove(due);
                Object.Destroy(due.Item1);
            }

            GUI.drawn.Clear();
            Send(scripts, "OnGUI");
            if (nextLevel != null)
            {
                Load();
            }
        }

        // Replaces every object not kept by DontDestroyOnLoad with the next scene, then wakes it.
        static void Load()
        {
            roots.Where(r => !r.kept).ToList().ForEach(r => r.Remove());
            Application.loadedLevelName = nextLevel;
            nextLevel = null;
            roots.AddRange(scenes[Application.loadedLevelName]());
            roots.ToList().ForEach(Wake);
        }

        static void Send(IEnumerable<MonoBehaviour> scripts, string methodName)
        {
            foreach (MonoBehaviour script in scripts)
            {
                if (script && script.gameObject.activeInHierarchy)
                {
                    script.Call(methodName);
                }
            }
        }

        static IEnumerable<GameObject> Tree(GameObject g)
        {
            return new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));
        }

        internal static IEnumerable<GameObject> Objects()
        {
            return roots.ToList().SelectMany(Tree);
        }

        // Awake runs once for each script, when its object is first active in the scene.
        internal static void Wake(GameObject g)
        {
            foreach (MonoBehaviour script in Tree(g).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
            {
                if (!script.awoken && script && script.gameObject.activeInHierarchy)
                {
                    script.awoken = true;
                    script.Call("Awake");
                }
            }
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }

        // The level replaces the scene at the end of the frame.
        public static void LoadLevel(string name)
        {
            Engine.nextLevel = name;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;

        public static float deltaTime
        {
            // A fixed 1/60 s frame scaled by timeScale; Unity measures the real time of each
            // frame.
            get { return Engine.frameTime * timeScale; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum ScreenOrientation
    {
        Unknown,
        Portrait
    }

    public static class Screen
    {
        public static readonly int width = 640;

        public static readonly int height = 960;

        public static int sleepTimeout;

        public static ScreenOrientation orientation;
    }

    // What the start sets: the device's tilt and the input axes.
    public static class Input
    {
        public static Vector3 acceleration;

        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0;
        }
    }

    // Kept in PlayerPrefs.txt in the working folder, one key=value a line; Save writes it.
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";

        internal static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get { return values ??= File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>(); }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string value) && int.TryParse(value, out int number) ? number : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Physics
    {
        internal static readonly bool[,] ignored = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignored[layer1, layer2];
        }
    }

    public static class LayerMask
    {
        // The project's layer names, filled by the start.
        public static readonly string[] names = new string[32];

        public static int NameToLayer(string layerName)
        {
            return System.Array.IndexOf(names, layerName);
        }
    }

    public enum ForceMode
    {
        Force,
        VelocityChange
    }

    // Nothing moves the body by itself; a force acts for one frame on a mass of 1.
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity = velocity + (mode == ForceMode.VelocityChange ? force : force * Engine.frameTime);
        }

        public void AddForce(float x, float y, float z, ForceMode mode)
        {
            AddForce(new Vector3(x, y, z), mode);
        }
    }

    // A box of the given size around its object's position.
    public class Collider : Component
    {
        public bool isTrigger;

        public Vector3 size = new Vector3(1, 1, 1);

        public Bounds bounds
        {
            get { return new Bounds { center = transform.position, extents = size * 0.5f }; }
        }
    }

    public struct Bounds
    {
        public Vector3 center;

        public Vector3 extents;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Animation : Component
    {
        public void Play(string animation)
        {
            Console.WriteLine("animation " + animation + " on " + gameObject.name);
        }
    }

    public class AudioSource : Component
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Console.WriteLine("sound " + clip.name + " at " + position);
        }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission
        {
            set { Console.WriteLine("particles " + (value ? "on" : "off") + " on " + gameObject.name); }
        }
    }

    // Blank named placeholders for the game's art and sounds.
    public class Texture : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class GUISkin : Object
    {
    }

    // Keeps what the last OnGUI pass drew: label and box texts, buttons as [texture name].
    public static class GUI
    {
        public static GUISkin skin;

        public static Matrix4x4 matrix;

        public static readonly List<string> drawn = new List<string>();

        // The button that the player touches; Button answers true once for it.
        public static string tapped;

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void Label(Rect position, string text)
        {
            drawn.Add(text);
        }

        public static void Box(Rect position, string text)
        {
            drawn.Add(text);
        }

        public static bool Button(Rect position, Texture image)
        {
            drawn.Add("[" + image.name + "]");
            if (image.name != tapped)
            {
                return false;
            }

            tapped = null;
            return true;
        }
    }

    // The on-screen keyboard; the start finishes the open one with the typed text.
    public class iPhoneKeyboard
    {
        public static iPhoneKeyboard current;

        public string text;

        public bool done;

        public static iPhoneKeyboard Open(string text)
        {
            return current = new iPhoneKeyboard { text = text };
        }
    }
}
