// Stand-in for the Unity player loop. Host has no Unity counterpart: it is the door through which
// the host program (example/, tests/) plays the engine's part: it registers scenes and prefabs,
// feeds the pointer and keys, and runs frames. Each frame: queued native messages, new scripts'
// Start, trigger physics, Update, due Invokes, end-of-frame destroys and a requested scene load.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static bool PointerDown, PointerOverGui;
        public static Vector2 PointerPosition;
        public static KeyCode KeyDown;
        public static string ActiveScene { get; private set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static string sceneToLoad;
        internal static int hold;
        static readonly Queue<(string, string, string)> nativeMessages = new Queue<(string, string, string)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // The native plug-in reaches the engine through UnitySendMessage, as on the device.
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void SendMessageCallback(string objectName, string methodName, string message);
        static readonly SendMessageCallback unitySendMessage = (o, m, s) => nativeMessages.Enqueue((o, m, s));

        [DllImport("__Internal")]
        static extern void SetUnitySendMessage_(SendMessageCallback callback);

        /// <summary>Makes an asset: no messages, not found by Find, kept through scene loads.</summary>
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name) { isAsset = true };
            objects.Remove(prefab);
            return prefab;
        }

        /// <summary>Starts the game in the given scene.</summary>
        public static void Start(string scene)
        {
            SetUnitySendMessage_(unitySendMessage);
            LoadScene(scene);
        }

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            while (nativeMessages.Count > 0)
            {
                var (objectName, method, message) = nativeMessages.Dequeue();
                GameObject.Find(objectName)?.SendMessage(method, message);
            }
            foreach (var script in scripts.ToArray())
            {
                if (script.enabledNow && !script.started)
                {
                    script.started = true;
                    Call(script, "Start");
                }
            }
            Collider.Step();
            foreach (var script in scripts.ToArray())
            {
                if (script.enabledNow && script.started) Call(script, "Update");
            }
            foreach (var invoke in invokes.ToArray())
            {
                if (invoke.due > Time.time) continue;
                invokes.Remove(invoke);
                if (!invoke.target.gameObject.destroyed) Call(invoke.target, invoke.method);
            }
            DestroyQueued();
            if (sceneToLoad != null) LoadScene(sceneToLoad);
            KeyDown = KeyCode.None;
        }

        /// <summary>Destroys every object, kept ones too, so that a test starts from nothing.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
            {
                if (go.transform.parent == null) Destroy(go);
            }
            destroyQueue.Clear();
            invokes.Clear();
            nativeMessages.Clear();
            sceneToLoad = null;
        }

        static void LoadScene(string scene)
        {
            sceneToLoad = null;
            foreach (var go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.keep) Destroy(go);
            }
            ActiveScene = scene;
            // Objects that the scene builds get Awake and OnEnable once it is whole, as a scene
            // file's objects would.
            hold++;
            Scenes[scene]();
            hold--;
            foreach (var go in objects.ToArray())
            {
                if (go.transform.parent == null) Sync(go);
            }
        }

        static void DestroyQueued()
        {
            while (destroyQueue.Count > 0)
            {
                var go = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (!go.destroyed) Destroy(go);
            }
        }

        static void Destroy(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) Destroy(child.gameObject);
            foreach (var component in go.components)
            {
                if (!(component is MonoBehaviour script)) continue;
                if (script.enabledNow) Call(script, "OnDisable");
                script.enabledNow = false;
                if (script.awoken) Call(script, "OnDestroy");
                scripts.Remove(script);
            }
            go.destroyed = true;
            colliders.RemoveAll(c => c.gameObject == go);
            invokes.RemoveAll(i => i.target.gameObject == go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            objects.Remove(go);
        }

        // Brings every script under go in line with its object's state: Awake on first activation,
        // then OnEnable; OnDisable when it goes inactive.
        internal static void Sync(GameObject go)
        {
            if (hold > 0 || go.isAsset) return;
            bool active = go.activeInHierarchy;
            foreach (var component in go.components.ToArray())
            {
                if (!(component is MonoBehaviour script) || script.enabledNow == active || go.destroyed) continue;
                if (active && !script.awoken)
                {
                    script.awoken = true;
                    Call(script, "Awake");
                    if (!go.activeInHierarchy) continue;
                }
                script.enabledNow = active;
                Call(script, active ? "OnEnable" : "OnDisable");
            }
            foreach (var child in go.transform.children.ToArray()) Sync(child.gameObject);
        }

        internal static bool Has(object target, string methodName)
        {
            return Find(target.GetType(), methodName) != null;
        }

        // A message by name, whatever its visibility; a missing argument takes the parameter's
        // default value.
        internal static void Call(object target, string methodName, params object[] args)
        {
            MethodInfo method = Find(target.GetType(), methodName);
            if (method == null) return;
            var parameters = method.GetParameters();
            var values = new object[parameters.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = i < args.Length ? args[i] : parameters[i].DefaultValue;
            }
            method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, values, null);
        }

        static MethodInfo Find(Type type, string methodName)
        {
            if (methods.TryGetValue((type, methodName), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                found = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == methodName);
            }
            return methods[(type, methodName)] = found;
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return 1f / 60; } }
        public static float time { get; internal set; }
    }

    public enum KeyCode { None, S }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Host.KeyDown == key; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class ScreenCapture
    {
        // There is no renderer here: the path it was given is printed.
        public static void CaptureScreenshot(string filename) { Console.WriteLine("[screenshot] " + filename); }
    }

    public static class Resources
    {
        public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        public static Object Load(string path, Type systemTypeInstance)
        {
            return Assets.TryGetValue(path, out var asset) && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static void UnloadUnusedAssets() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Host.sceneToLoad = sceneName; }
    }
}
