// Stand-in for the Unity engine, not the engine itself: objects, components and transforms, with
// Instantiate, Destroy, DontDestroyOnLoad and Find, as the scripts in src/ call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every game object in Engine.world, each with its Transform first and its other
    /// components after it. Instantiate copies a subtree through CopyOf, points references at the
    /// copies and has Engine awaken them. Destroy and SetActive hand objects to Engine for removal
    /// or for their lifecycle messages.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>
        /// The copy that Instantiate makes of a component; a part with state of its own copies it.
        /// </summary>
        internal virtual Object Copy()
        {
            return (Object)MemberwiseClone();
        }

        /// <summary>
        /// Copies the object with its children and components, and points each copied reference to a
        /// part of the original at that part's copy.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = GameObject.CopyOf(source, copies);
            foreach (Component c in copies.Values.OfType<Component>())
            {
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Only a field that holds a part directly is pointed at that part's copy;
                        // parts kept in an array or list still point at the originals, whereas
                        // Unity also remaps serialized arrays and lists.
                        if (f.GetValue(c) is Object o && copies.TryGetValue(o, out Object part))
                            f.SetValue(c, part);
                    }
                }
            }
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (GameObject g in copies.Values.OfType<GameObject>())
                Engine.Awaken(g);
            return (T)copies[original];
        }

        /// <summary>
        /// The object goes at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // This is a plain reference check: unlike Unity, whose == makes a destroyed object
            // equal null, nothing here turns null once destroyed.
            if (obj != null)
                Engine.doomed.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? (target as Component).gameObject).kept = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.world.Where(Engine.Alive).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        internal bool prefab;
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.world.Add(this);
        }

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool isPrefab => prefab || transform.parent != null && transform.parent.gameObject.isPrefab;

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            Engine.Awaken(this);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// This object's components, then its children's, depth first.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            // Components on inactive objects are included here; by default Unity leaves out
            // objects that are not active.
            return Subtree().SelectMany(g => g.components).OfType<T>().ToArray();
        }

        /// <summary>
        /// OnDisable runs for the parts that stop running, and Awake and OnEnable for those that start.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value)
                return;
            if (!value)
            {
                foreach (GameObject g in Subtree().Where(Engine.Alive).ToList())
                    Engine.Disable(g);
            }
            active = value;
            if (value)
            {
                foreach (GameObject g in Subtree().ToList())
                    Engine.Awaken(g, true);
            }
        }

        /// <summary>
        /// Calls the method on every script of the object, as the engine's physics does with its contacts.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            if (Engine.Alive(this))
            {
                foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                    Engine.Send(b, methodName, value);
            }
        }

        /// <summary>
        /// The name must match whole: a name holding '/' is not read as a path through the
        /// hierarchy, as Unity reads it.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.world.FirstOrDefault(g => g.name == name && Engine.Alive(g));
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (Transform child in transform)
            {
                foreach (GameObject g in child.gameObject.Subtree())
                    yield return g;
            }
        }

        internal static GameObject CopyOf(GameObject source, Dictionary<Object, Object> copies)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            copies[source] = g;
            copies[source.transform] = g.transform;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            foreach (Component c in source.components.Skip(1))
            {
                var copy = (Component)c.Copy();
                copy.gameObject = g;
                copy.awake = copy.started = false;
                g.components.Add(copy);
                copies[c] = copy;
            }
            foreach (Transform child in source.transform)
                CopyOf(child.gameObject, copies).transform.Attach(g.transform);
            return g;
        }
    }

    public class Component : Object
    {
        internal bool awake;
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled here only stores the flag; in Unity it also calls OnEnable or OnDisable
        /// on a script.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    /// <summary>
    /// The engine calls its messages by name: Awake, OnEnable, Start, FixedUpdate, Update, OnDisable.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        /// <summary>
        /// Setting the parent keeps the world position and rotation.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                Attach(value);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        /// <summary>
        /// Setting it turns the transform about y only, the one turn that the game uses.
        /// </summary>
        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.Euler(0f, (float)(Math.Atan2(value.x, value.z) * 180.0 / Math.PI), 0f);
        }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        internal void Attach(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }
    }
}
