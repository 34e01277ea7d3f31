// Stand-in for Unity's Component, Behaviour and MonoBehaviour (engine stand-in): shortcuts, enabled, Invoke, coroutines.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

        public Rigidbody2D rigidbody2D { get { return go.rigidbody2D; } }
        public AudioSource audio { get { return go.audio; } }
        public GUIText guiText { get { return go.guiText; } }
        public Renderer renderer { get { return go.renderer; } }
        public ParticleSystem particleSystem { get { return go.particleSystem; } }
    }

    public class Behaviour : Component
    {
        internal bool on = true, live, started;
        public bool enabled
        {
            get { return on; }
            set { if (on == value) return; on = value; if (go is not null) EngineHost.Sync(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add(new EngineHost.Pending { owner = this, name = methodName, due = EngineHost.time + time, seq = ++EngineHost.created });
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = EngineHost.Find(GetType(), methodName, false);
            var e = m == null ? null : m.Invoke(this, null) as IEnumerator;
            if (e == null) Debug.LogError("StartCoroutine: no coroutine " + methodName + " on " + GetType().Name);
            return StartCoroutine(e);
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal bool done;
    }
}
