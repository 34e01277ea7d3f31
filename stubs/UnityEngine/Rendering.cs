// Stand-in for Unity's rendering and sound components (engine stand-in): Renderer, SpriteRenderer, Sprite, Texture, Texture2D, Material, Animator, AudioSource, ParticleSystem; nothing is drawn or heard, only state is kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 }

    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    // A blank texture: size and name only.
    public class Texture2D : Texture
    {
        internal int w, h;
        public Texture2D(int width, int height) { w = width; h = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public override int width { get { return w; } }
        public override int height { get { return h; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // pivot given 0..1 of the rect, kept in pixels as Unity reports it
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Renderer : Component
    {
        bool on = true;
        Material[] mats;
        public bool enabled { get { return on; } set { on = value; } }
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Material[] materials { get { return mats ?? (mats = new[] { new Material() }); } set { mats = value; } }
        public Material material { get { return materials[0]; } set { materials = new[] { value }; } }
        // In view of the main camera (orthographic, screen-sized): the object's position is inside it.
        public bool isVisible
        {
            get
            {
                Camera cam = Camera.main;
                if (!on || cam == null || !gameObject.activeInHierarchy) return false;
                Vector3 lo = cam.ScreenToWorldPoint(new Vector3(0, 0, 0));
                Vector3 hi = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
                Vector3 p = transform.position;
                return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class ParticleSystemRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public void Play(string stateName) { }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        // Plays until Stop; a disabled or inactive source neither plays nor starts.
        public bool isPlaying { get { return playing && enabled && gameObject.activeInHierarchy; } }
        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy) { Debug.LogWarning("AudioSource.Play: " + name + " is disabled or inactive"); return; }
            playing = true;
        }
        public void Stop() { playing = false; }
    }
}
