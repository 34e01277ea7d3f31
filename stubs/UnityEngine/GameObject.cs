// Stand-in for Unity's GameObject (engine stand-in): tag, active state, components, messages, find by tag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps its components in a list with the Transform first. An object created while a level is
    /// being built is held back until the build ends. Added components and SetActive run Awake and
    /// the enable messages through the host's Sync.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, prefab, deferred, kept;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            deferred = EngineHost.building;
            EngineHost.all.Add(this);
            if (deferred) EngineHost.built.Add(this);
            Attach(typeof(Transform));
        }

        public Transform transform { get { return (Transform)comps[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy { get { var p = transform.parent; return self && !destroyed && (p is null || p.go.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            foreach (var g in Tree()) foreach (var c in g.comps.ToArray()) EngineHost.Sync(c);
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (var ch in transform.children.ToArray()) foreach (var g in ch.go.Tree()) yield return g;
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            EngineHost.comps.Add(c);
            return c;
        }

        public Component AddComponent(Type type)
        {
            var c = Attach(type);
            EngineHost.Sync(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return comps.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return comps.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, false); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, true); }
        void SendMessage(string methodName, object value, bool hasArg)
        {
            bool found = false; // inactive objects get no messages
            if (activeInHierarchy) foreach (var c in comps.ToArray())
                if (c is MonoBehaviour m && !c.destroyed)
                    found |= EngineHost.Call(m, methodName, hasArg, value);
            if (!found)
                Debug.LogError("SendMessage: no receiver for " + methodName + " on " + name);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        /// <summary>
        /// A tag that is not defined gives an empty result here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineHost.Objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
    }
}
