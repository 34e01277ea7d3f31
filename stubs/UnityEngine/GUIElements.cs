// Stand-in for Unity's GUIElement, GUIText and GUITexture (engine stand-in): screen-space text and pictures placed by transform position and scale (0..1 of the screen); nothing is drawn.
namespace UnityEngine
{
    public class GUIElement : Behaviour
    {
        // The element's screen rect: centre at transform.position, size transform.localScale, both in 0..1 of the screen.
        public bool HitTest(Vector3 screenPosition)
        {
            Vector3 c = transform.position, s = transform.localScale;
            float w = Mathf.Abs(s.x) * Screen.width, h = Mathf.Abs(s.y) * Screen.height;
            return new Rect(c.x * Screen.width - w / 2, c.y * Screen.height - h / 2, w, h).Contains(screenPosition);
        }
    }

    public class GUIText : GUIElement
    {
        public string text = "";
        public int fontSize;
    }

    public class GUITexture : GUIElement
    {
        public Texture texture;
    }
}
