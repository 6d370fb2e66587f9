// Stand-in for Unity's object model (Object, GameObject, Component, MonoBehaviour): the object
// tree, tags, Find, SetActive, Instantiate of prefabs and end-of-frame Destroy. The messages these
// raise (Awake, OnEnable, OnDisable, OnDestroy) are sent through Host, which plays the engine loop.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static GameObject Instantiate(GameObject original)
        {
            return Clone(original, null, original.transform.localPosition, original.transform.localRotation);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, null, position, rotation);
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Clone(original, parent, original.transform.localPosition, original.transform.localRotation);
        }

        /// <summary>
        /// Only a GameObject can be destroyed here, and a Component throws InvalidCastException.
        /// Unity's Destroy removes just that component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Host.destroyQueue.Add((GameObject)obj);
        }

        /// <summary>
        /// A Component throws InvalidCastException here; Unity's DontDestroyOnLoad also takes a
        /// component and keeps its object's root.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).transform.root.gameObject.keep = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            var found = new List<T>();
            foreach (var go in Host.objects)
            {
                // This takes only the first matching component of each active object, whereas
                // Unity returns every one.
                if (go.activeInHierarchy && go.GetComponent<T>() != null) found.Add(go.GetComponent<T>());
            }
            return found.ToArray();
        }

        // A copy of the tree: each script a new instance of its type with the original's public
        // fields, references into the copied tree pointed at the copies.
        static GameObject Clone(GameObject original, Transform parent, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            Host.hold++;
            var copy = CopyTree(original, map);
            foreach (var pair in map)
            {
                if (!(pair.Key is Component) || pair.Key is Transform) continue;
                for (var type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    // Only public instance fields are copied; Unity's instantiation also copies
                    // private fields marked SerializeField.
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(pair.Key);
                        field.SetValue(pair.Value, value != null && map.TryGetValue(value, out var mapped) ? mapped : value);
                    }
                }
            }
            copy.name = original.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
                copy.transform.localPosition = position;
                copy.transform.localRotation = rotation;
            }
            else
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            Host.hold--;
            Host.Sync(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components)
            {
                if (component is Transform) continue;
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            }
            foreach (var child in original.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset, destroyed, keep;
        public bool activeSelf { get; internal set; } = true;
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Host.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Host.Sync(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = (T)Attach(new T());
            Host.Sync(this);
            return component;
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (isAsset) return component;
            if (component is MonoBehaviour script) Host.scripts.Add(script);
            if (component is Collider collider) Host.colliders.Add(collider);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (component is T match) return match;
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            foreach (var component in components.ToArray()) Host.Call(component, methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (var component in components.ToArray()) Host.Call(component, methodName, value);
        }

        public static GameObject Find(string name)
        {
            // Find matches the whole name only; Unity's Find also accepts a path such as
            // Parent/Child.
            return Host.objects.Find(go => go.name == name && go.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag just finds nothing and gives null in this stub, unlike Unity, which
            // throws.
            return Host.objects.Find(go => go.tag == tag && go.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public void SendMessage(string methodName)
        {
            gameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            gameObject.SendMessage(methodName, value);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, enabledNow, started;

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add((this, methodName, Time.time + time));
        }
    }
}
