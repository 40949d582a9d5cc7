// Part of the stand-in for the Unity engine: GameObject, a named, tagged node that carries components and children.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;        // a prefab template: not in the scene, no lifecycle
        internal bool keepOnLoad;   // DontDestroyOnLoad
        bool active = true;
        readonly RectTransform rect;

        /// <summary>
        /// Any string is taken as a tag here, whereas Unity throws for a tag not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, (GameObject)null)
        {
            World.Register(this);
        }

        // a child of parent, or with no parent an object the caller places (Instantiate); no lifecycle yet
        internal GameObject(string name, GameObject parent)
        {
            this.name = name;
            rect = new RectTransform();
            Attach(rect);
            if ((object)parent == null) return;
            asset = parent.asset;
            rect.parentT = parent.rect;
            parent.rect.children.Add(rect);
        }

        public Transform transform => rect;
        public GameObject gameObject => this;
        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || asset || !active) return false;
                Transform p = rect.parent;
                return (object)p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            World.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                throw new ArgumentException("a GameObject already has its Transform");
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            World.RefreshComponent(c);
            return c;
        }

        public T GetComponent<T>()
        {
            if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            foreach (Component c in components)
                if (c is T found) return found;
            return default(T);
        }

        /// <summary>
        /// Unlike the generic overload, this one answers from the component list even after the
        /// object is destroyed, where Unity throws MissingReferenceException.
        /// </summary>
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (c.GetType().Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
                if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public void SendMessage(string methodName)
        {
            Send(methodName, null, false);
        }

        public void SendMessage(string methodName, object value)
        {
            Send(methodName, value, true);
        }

        void Send(string methodName, object value, bool hasValue)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = FindReceiver(c.GetType(), methodName, value, hasValue);
                if (m == null) continue;
                received = true;
                object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
                World.Invoke(c, m, args);
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        static MethodInfo FindReceiver(Type type, string methodName, object value, bool hasValue)
        {
            MethodInfo fallback = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    {
                        if (hasValue) return m;
                        fallback = fallback ?? m;
                    }
                    else if (ps.Length == 0)
                    {
                        if (!hasValue) return m;
                        fallback = fallback ?? m;
                    }
                }
            }
            return fallback;
        }

        // by name among the active scene objects, or by a path "a/b/c" ("/a/b" starts at a root)
        public static GameObject Find(string name)
        {
            // the scripts name objects such as "Event/Chest0(CHEST-RANDOM0)": a whole name is found before a path
            foreach (GameObject root in World.roots.ToArray())
            {
                GameObject found = FindIn(root, new[] { name }, false);
                if ((object)found != null) return found;
            }
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in World.roots.ToArray())
            {
                GameObject found = FindIn(root, parts, fromRoot);
                if ((object)found != null) return found;
            }
            return null;
        }

        static GameObject FindIn(GameObject go, string[] parts, bool rootOnly)
        {
            if (!go.activeInHierarchy) return null;
            if (go.name == parts[0])
            {
                GameObject at = go;
                for (int i = 1; i < parts.Length && (object)at != null; i++)
                {
                    GameObject next = null;
                    foreach (Transform child in at.rect.children)
                        if (child.name == parts[i] && child.gameObject.activeInHierarchy) { next = child.gameObject; break; }
                    at = next;
                }
                if ((object)at != null) return at;
            }
            if (rootOnly) return null;
            foreach (Transform child in go.rect.children)
            {
                GameObject found = FindIn(child.gameObject, parts, false);
                if ((object)found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// An undefined tag just yields an empty array here; Unity throws for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject root in World.roots.ToArray()) Collect(root, tag, found);
            return found.ToArray();
        }

        static void Collect(GameObject go, string tag, List<GameObject> found)
        {
            if (!go.activeInHierarchy) return;
            if (go.tag == tag) found.Add(go);
            foreach (Transform child in go.rect.children) Collect(child.gameObject, tag, found);
        }
    }

    // what Unity throws where a script still uses a destroyed object
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }
}
