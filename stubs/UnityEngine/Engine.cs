// Stand-in for the Unity engine (not the engine): the frame loop, scenes, time, input, saved
// settings and quitting. Engine is the host's side: the example registers and starts scenes with it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float frameTime = 0.02f;
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string sceneName;
        public static bool quit;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static string pendingScene;

        /// <summary>The scene's active objects, in the order they were made.</summary>
        public static IEnumerable<GameObject> Active() => objects.Where(o => o.activeInHierarchy).ToList();

        /// <summary>Starts the game at a scene, as a launch of the app does.</summary>
        public static void Launch(string scene)
        {
            quit = false;
            Time.timeScale = 1f;
            Input.Reset();
            PlayerPrefs.Reload();
            Load(scene);
        }

        /// <summary>Takes an object and its children out of the scene: a prefab, for Instantiate only.</summary>
        public static void MakePrefab(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (Transform child in prefab.transform.children)
                MakePrefab(child.gameObject);
        }

        /// <summary>Sets fields by name, private ones too, as the serializer does from scene data.</summary>
        public static void Serialize(object target, params object[] namesAndValues)
        {
            for (int i = 0; i < namesAndValues.Length; i += 2)
                Field(target.GetType(), (string)namesAndValues[i]).SetValue(target, namesAndValues[i + 1]);
        }

        static FieldInfo Field(Type type, string name) =>
            type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(type.BaseType, name);

        /// <summary>Runs one frame; true when it ended by loading a scene.</summary>
        public static bool Frame()
        {
            List<MonoBehaviour> behaviours = Active().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                    Call(behaviour, "Update");
            if (Time.timeScale > 0)
            {
                foreach (Animator animator in Active().SelectMany(o => o.components.OfType<Animator>()))
                    animator.Step();
                Physics.Step();
            }
            foreach (Object obj in toDestroy.ToList())
            {
                if (obj is Component component)
                    component.gameObject.components.Remove(component);
                Remove(obj);
            }
            toDestroy.Clear();
            Time.unscaledTime += frameTime;
            Input.Reset(false);
            if (pendingScene == null)
                return false;
            string scene = pendingScene;
            pendingScene = null;
            Load(scene);
            return true;
        }

        static void Load(string scene)
        {
            foreach (GameObject obj in objects.ToList())
                Remove(obj);
            sceneName = scene;
            scenes[scene]();
            foreach (GameObject obj in objects.ToList())
                Awake(obj);
        }

        static void Remove(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                objects.Remove(gameObject);
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                foreach (Component component in gameObject.components)
                    component.destroyed = true;
                foreach (Transform child in gameObject.transform.children.ToList())
                    Remove(child.gameObject);
            }
        }

        static void Awake(GameObject obj)
        {
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>().ToList())
                Call(behaviour, "Awake");
        }

        /// <summary>
        /// Copies an object with its children and the serialized fields of their components;
        /// references to the original's own parts point at the copy's parts.
        /// </summary>
        internal static GameObject Copy(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, null, map);
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component))
                for (Type type = pair.Key.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly)
                        {
                            object value = field.GetValue(pair.Key);
                            field.SetValue(pair.Value, value is Object part && map.TryGetValue(part, out Object mapped) ? mapped : value);
                        }
            foreach (GameObject obj in map.Values.OfType<GameObject>().ToList())
                Awake(obj);
            return copy;
        }

        static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name) { tag = original.tag, active = original.active };
            copy.transform.SetParent(parent);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components.Skip(1))
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            foreach (Transform child in original.transform.children)
                Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>Sends a message to every script on the object that has the method, private or not.</summary>
        internal static void Send(GameObject obj, string message, object argument)
        {
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>().ToList())
                Call(behaviour, message, argument);
        }

        static void Call(object target, string method, params object[] arguments)
        {
            try
            {
                target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                // As the engine does, an exception in a script is logged and the frame goes on.
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime => Engine.frameTime * timeScale;
        public static float unscaledTime { get; internal set; }
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }

    public enum KeyCode { Escape }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public TouchPhase phase;
    }

    /// <summary>Holds what the host feeds for the next frame: a tap, a key, and axes held until changed.</summary>
    public static class Input
    {
        static bool tapped;
        static KeyCode? key;
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => tapped ? 1 : 0;
        public static Touch GetTouch(int index) => new Touch { phase = TouchPhase.Began };
        public static bool GetMouseButtonUp(int button) => tapped;
        public static bool GetKeyDown(KeyCode code) => key == code;
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;

        public static void Tap(Vector3 screenPoint)
        {
            tapped = true;
            mousePosition = screenPoint;
        }

        public static void Press(KeyCode code) => key = code;
        public static void Hold(string axisName, float value) => axes[axisName] = value;

        internal static void Reset(bool axesToo = true)
        {
            tapped = false;
            key = null;
            if (axesToo)
                axes.Clear();
        }
    }

    /// <summary>Ints and floats kept in a small file, so that a later launch reads what an earlier one saved.</summary>
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(line => line.Split('\t')).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        internal static void Reload() => values = null;
        public static int GetInt(string key) => Values.TryGetValue(key, out string v) && v[0] == 'i' ? int.Parse(v.Substring(1)) : 0;
        public static float GetFloat(string key) => Values.TryGetValue(key, out string v) && v[0] == 'f' ? float.Parse(v.Substring(1), CultureInfo.InvariantCulture) : 0;
        public static void SetInt(string key, int value) => Set(key, "i" + value);
        public static void SetFloat(string key, float value) => Set(key, "f" + value.ToString(CultureInfo.InvariantCulture));

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        static void Set(string key, string value)
        {
            if (Values.TryGetValue(key, out string old) && old == value)
                return;
            Values[key] = value;
            Save();
        }

        static void Save() => File.WriteAllLines(path, Values.Select(p => p.Key + "\t" + p.Value));
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is built at the end of the frame; a name the host did not register is an error.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!Engine.scenes.ContainsKey(sceneName))
                throw new ArgumentException("No scene named " + sceneName);
            Engine.pendingScene = sceneName;
        }
    }
}
