// Stand-in for Unity's Transform (engine stand-in): position, rotation, scale, parent and children.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Transform : Component
    {
        internal Vector3 lpos = new Vector3(0, 0, 0), lscale = new Vector3(1, 1, 1);
        internal Quaternion lrot = new Quaternion(0, 0, 0, 1);
        Transform par;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
        public Vector3 localScale { get { return lscale; } set { lscale = value; } }

        public Vector3 position
        {
            get { return par is null ? lpos : par.TransformPoint(lpos); }
            set { lpos = par is null ? value : par.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return par is null ? lrot : par.rotation * lrot; }
            set { lrot = par is null ? value : Inv(par.rotation) * value; }
        }
        public Vector3 lossyScale
        {
            // Scales multiply axis by axis and rotation is ignored, whereas Unity's lossyScale
            // accounts for rotated parents, so results may differ from Unity when a non-uniformly
            // scaled parent is rotated.
            get { var p = par is null ? new Vector3(1, 1, 1) : par.lossyScale; return new Vector3(p.x * lscale.x, p.y * lscale.y, p.z * lscale.z); }
        }
        public Vector3 up { get { return rotation * new Vector3(0, 1, 0); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var l = lpos + lrot * new Vector3(p.x * lscale.x, p.y * lscale.y, p.z * lscale.z);
            return par is null ? l : par.TransformPoint(l);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var l = Inv(lrot) * ((par is null ? p : par.InverseTransformPoint(p)) - lpos);
            return new Vector3(Div(l.x, lscale.x), Div(l.y, lscale.y), Div(l.z, lscale.z));
        }

        public Transform parent
        {
            get { return par; }
            set
            {
                var pos = position; var rot = rotation; var sc = lossyScale;
                parentRaw = value;
                foreach (var g in go.Tree()) foreach (var c in g.comps.ToArray()) EngineHost.Sync(c);
                position = pos; rotation = rot;
                var ps = par is null ? new Vector3(1, 1, 1) : par.lossyScale;
                lscale = new Vector3(Div(sc.x, ps.x), Div(sc.y, ps.y), Div(sc.z, ps.z));
            }
        }

        internal Transform parentRaw
        {
            set
            {
                if (par is not null) par.children.Remove(this);
                par = value;
                if (value is null) return;
                value.children.Add(this);
                if (value.go.prefab) foreach (var g in go.Tree()) g.prefab = true;
            }
        }

        public Transform root { get { return par is null ? this : par.root; } }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
        static Quaternion Inv(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
    }
}
