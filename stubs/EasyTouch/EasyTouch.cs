// Stand-in for the EasyTouch plug-in: drag events from touches that begin over a Collider2D, EasyButton as a named GUI button, EasyJoystick's axis.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Gesture
{
    public Vector2 position;
    public Vector2 deltaPosition;
    public GameObject pickObject;

    // z is a world z when worldZ, else the distance from the camera.
    public Vector3 GetTouchToWordlPoint(float z, bool worldZ = false)
    {
        Camera cam = Camera.main;
        return cam.ScreenToWorldPoint(new Vector3(position.x, position.y, worldZ ? z - cam.transform.position.z : z));
    }
}

public class EasyTouch : MonoBehaviour
{
    public static EasyTouch instance;
    public static event Action<Gesture> On_DragStart;
    public static event Action<Gesture> On_Drag;
    public static event Action<Gesture> On_DragEnd;

    public bool enable = true;
    // The object each finger's touch began over, and whether that touch has started a drag.
    readonly Dictionary<int, GameObject> picked = new Dictionary<int, GameObject>();
    readonly HashSet<int> dragging = new HashSet<int>();

    public static void SetEnabled(bool enable) { if (instance != null) instance.enable = enable; }

    void Awake()
    {
        if (instance != null && instance != this) { Destroy(gameObject); return; }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy() { if (instance == this) instance = null; }

    void Update()
    {
        if (!enable) return;
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            GameObject obj;
            if (t.phase == TouchPhase.Began)
            {
                picked.Remove(t.fingerId);
                dragging.Remove(t.fingerId);
                GameObject p = Pick(t.position);
                if (p != null) picked[t.fingerId] = p;
                continue;
            }
            if (!picked.TryGetValue(t.fingerId, out obj)) continue;
            Gesture g = new Gesture { position = t.position, deltaPosition = t.deltaPosition, pickObject = obj };
            if (t.phase == TouchPhase.Moved)
            {
                if (dragging.Add(t.fingerId) && On_DragStart != null) On_DragStart(g);
                if (On_Drag != null) On_Drag(g);
            }
            else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                picked.Remove(t.fingerId);
                if (dragging.Remove(t.fingerId) && On_DragEnd != null) On_DragEnd(g);
            }
        }
    }

    // The enabled Collider2D under the screen point that is nearest the camera (lowest z).
    static GameObject Pick(Vector2 screen)
    {
        Camera cam = Camera.main;
        if (cam == null) return null;
        Vector3 w = cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, -cam.transform.position.z));
        GameObject best = null;
        foreach (Collider2D c in UnityEngine.Object.FindObjectsOfType<Collider2D>())
            if (c.enabled && c.OverlapPoint(new Vector2(w.x, w.y)) && (best == null || c.transform.position.z < best.transform.position.z))
                best = c.gameObject;
        return best;
    }

    public static void ResetStandIn()
    {
        instance = null;
        On_DragStart = null; On_Drag = null; On_DragEnd = null;
    }
}

public class EasyButton : MonoBehaviour
{
    public bool enable = true;
    public Texture2D NormalTexture;
    public GameObject receiverGameObject;
    public string upMethodName;
    public Vector2 Scale = Vector2.one;

    // Shown as a GUI button captioned with the GameObject's name; a press sends upMethodName to the receiver.
    void OnGUI()
    {
        if (!enabled || !enable) return;
        Rect r = NormalTexture != null ? new Rect(0, 0, NormalTexture.width * Scale.x, NormalTexture.height * Scale.y) : new Rect(0, 0, 100, 50);
        if (GUI.Button(r, gameObject.name) && receiverGameObject != null && !string.IsNullOrEmpty(upMethodName))
            receiverGameObject.SendMessage(upMethodName);
    }
}

public class EasyJoystick : MonoBehaviour
{
    // No on-screen joystick is drawn here, so the axis stays at rest.
    public Vector2 JoystickAxis;
}
