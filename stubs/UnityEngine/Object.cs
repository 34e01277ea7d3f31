// Stand-in for Unity's Object (engine stand-in): names, destroyed-equals-null, Destroy, Instantiate (clones a GameObject tree), Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Gives engine objects Unity's null rules: a destroyed object equals null and tests false.
    /// Destroy is queued for the host's end of frame. Instantiate clones a GameObject tree and
    /// copies transforms, enabled flags and serializable fields. It points references inside the
    /// tree at their clones, then syncs each clone so Awake and OnEnable run.
    /// </summary>
    public class Object
    {
        internal bool destroyed, dying;
        string _name = "";
        static int nextId;
        readonly int id = ++nextId;

        public string name
        {
            get { var c = this as Component; return c is not null && c.go is not null ? c.go.name : _name; }
            set { var c = this as Component; if (c is not null && c.go is not null) c.go.name = value; else _name = value; }
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object o) { return o is Object b ? this == b : o is null && destroyed; }
        public override int GetHashCode() { return id; }

        internal static bool Alive(Object o) { return o is not null && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (Alive(obj)) EngineHost.pendingDestroys.Add(new KeyValuePair<Object, double>(obj, EngineHost.time + t));
        }
        public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            var g = obj as GameObject ?? (obj as Component)?.go;
            if (g is not null) g.transform.root.gameObject.kept = true;
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        static Object[] FindObjectsOfType(Type type)
        {
            var r = new List<Object>();
            foreach (var g in EngineHost.Objects)
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) r.Add(g);
                foreach (var c in g.comps) if (!c.destroyed && type.IsInstanceOfType(c)) r.Add(c);
            }
            return r.ToArray();
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var src = original as GameObject ?? (original as Component)?.go;
            if (!Alive(original) || src is null) throw new ArgumentException("Instantiate: the original is destroyed, or not an object or component");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CloneTree(src, map, pairs);
            root.name = src.name + "(Clone)";
            foreach (var p in pairs)
            {
                if (p.Key is Transform st)
                {
                    var dt = (Transform)p.Value;
                    dt.lpos = st.lpos; dt.lrot = st.lrot; dt.lscale = st.lscale;
                }
                else
                {
                    if (p.Key is Behaviour sb) ((Behaviour)p.Value).on = sb.on;
                    CopyFields(p.Key, p.Value, map, 0);
                }
            }
            root.transform.lpos = position; root.transform.lrot = rotation;
            foreach (var p in pairs) EngineHost.Sync(p.Value);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject s, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var d = new GameObject(s.name);
            d.tag = s.tag; d.self = s.self;
            foreach (var c in s.comps.ToArray())
            {
                if (c.destroyed) continue;
                Component n = c is Transform ? d.transform : d.Attach(c.GetType());
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            map[s] = d;
            foreach (var ch in s.transform.children.ToArray())
            {
                var dc = CloneTree(ch.go, map, pairs);
                dc.transform.parentRaw = d.transform;
            }
            return d;
        }

        static readonly Type[] coreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(object) };

        // Unity's rule for scripts: public or [SerializeField] fields, not [NonSerialized], not readonly; the engine's own types copy every field.
        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (var t = src.GetType(); t != null && Array.IndexOf(coreTypes, t) < 0; t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map, depth));
                }
            }
        }

        static object Remap(object v, Dictionary<object, object> map, int depth)
        {
            // Delegates here, and objects of classes without [Serializable] at the end, are shared
            // with the clone, whereas Unity does not serialize them and leaves such fields at
            // their initial values.
            if (v is null || v is string || v.GetType().IsValueType || v is Delegate) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var b = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < a.Length; i++) b.SetValue(Remap(a.GetValue(i), map, depth), i);
                return b;
            }
            var type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(type);
                foreach (var x in (IList)v) n.Add(Remap(x, map, depth));
                return n;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && depth < 7 && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var n = Activator.CreateInstance(type);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }
    }
}
