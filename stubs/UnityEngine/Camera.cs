// Stand-in for Unity's Camera (engine stand-in): orthographic, 100 screen pixels a world unit, at the origin unless a tagged MainCamera moves it.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        const float PixelsPerUnit = 100f;
        static Camera fallback;

        public static Camera main
        {
            get
            {
                var c = EngineHost.Objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(x => x is not null && x.enabled);
                if (c is not null) return c;
                if (!Alive(fallback)) { var g = EngineHost.Prefab("Main Camera"); g.transform.position = new Vector3(0, 0, -10); fallback = g.AddComponent<Camera>(); }
                return fallback;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, c.z + p.z);
        }
    }
}
