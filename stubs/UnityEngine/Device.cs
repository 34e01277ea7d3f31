// Stand-in for Unity's Time, Application, Debug, Input, Screen, Random, Resources and SystemInfo (engine stand-in), fed by EngineHost.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)(EngineHost.inFixed ? EngineHost.fixedTime : EngineHost.time); } }
        public static float deltaTime { get { return EngineHost.inFixed ? fixedDeltaTime : (float)EngineHost.dt; } }
        /// <summary>
        /// Always 0.02 and read-only here. In Unity 0.02 is only the default, and the property can
        /// be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float timeScale { get { return (float)EngineHost.timeScale; } set { EngineHost.timeScale = Math.Max(0, value); } }
        public static float realtimeSinceStartup { get { return (float)EngineHost.realtime; } }
        public static float timeSinceLevelLoad { get { return (float)EngineHost.levelTime; } }
    }

    public enum RuntimePlatform { OSXEditor, IPhonePlayer, Android }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = "";
        /// <summary>
        /// Fixed at Android, whatever the host is. Unity reports the platform the player runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate = -1;
        public static int loadedLevel { get { return EngineHost.loadedLevel; } }
        public static void LoadLevel(int index) { EngineHost.pendingLevel = index; }
        public static void Quit()
        {
            EngineHost.Broadcast("OnApplicationQuit");
            EngineHost.QuitRequested = true;
        }
        /// <summary>
        /// Only logs. Unity opens the URL.
        /// </summary>
        public static void OpenURL(string url) { EngineHost.Print("log: OpenURL " + url); }
        public static void CaptureScreenshot(string filename) { EngineHost.shots.Add(filename); }

        // A black RGB PNG of the screen's size.
        internal static void WriteScreenshot(string filename)
        {
            int w = Screen.width, h = Screen.height;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + w * 3];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            Be(ihdr, 0, w); Be(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", raw.ToArray()); Chunk(png, "IEND", new byte[0]);
            var path = Path.Combine(persistentDataPath ?? "", filename);
            var dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(path, png.ToArray());
        }
        static void Be(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[12 + data.Length];
            Be(b, 0, data.Length);
            Encoding.ASCII.GetBytes(type).CopyTo(b, 4);
            data.CopyTo(b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            Be(b, 8 + data.Length, (int)~crc);
            s.Write(b, 0, b.Length);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Print("log: " + Text(message)); }
        public static void LogWarning(object message) { EngineHost.Print("warning: " + Text(message)); }
        public static void LogError(object message) { EngineHost.Print("error: " + Text(message)); }
        public static void LogException(Exception exception) { EngineHost.Print("error: " + exception); }
        static string Text(object m) { return m is null ? "Null" : m.ToString(); }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { Escape }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static Touch[] touches { get { return (Touch[])(EngineHost.touches ?? new Touch[0]).Clone(); } }
        public static int touchCount { get { return EngineHost.touches?.Length ?? 0; } }
        public static Touch GetTouch(int index) { return EngineHost.touches[index]; }
        public static Vector3 acceleration { get { return EngineHost.acceleration; } }
        public static bool GetKey(KeyCode key) { return key == KeyCode.Escape && EngineHost.escape; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 576;
        public static int height { get; private set; } = 1024;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // fullscreen is ignored and the size changes at once. Unity applies a new resolution
            // only when the current frame ends.
            Screen.width = width; Screen.height = height;
        }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        /// <summary>
        /// max itself is never returned, since NextDouble stays below 1. Unity's float Range
        /// includes max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public static class Resources
    {
        // Assets come from the Resources folder beside the program; the callers load textures: <path>.png as a blank Texture2D of its size.
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", (path ?? "") + ".png");
            if (string.IsNullOrEmpty(path) || !File.Exists(file)) return null;
            Object o = WWW.Image(File.ReadAllBytes(file));
            o.name = Path.GetFileName(path);
            return o as T;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed string. Unity reports the running device's system.
        /// </summary>
        public static string operatingSystem { get { return "Android OS 4.4.2 / API-19 (KOT49H/937116)"; } }
    }
}
