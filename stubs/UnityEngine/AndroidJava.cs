// Stand-in for Unity's AndroidJavaClass / AndroidJavaObject (engine stand-in): no Java here, each call is logged; a runnable argument is run.
using System;
using System.Linq;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string path;

        public AndroidJavaObject(string className, params object[] args)
        {
            path = className;
            if (!(this is AndroidJavaClass)) Record("new " + className + "(" + Args(args) + ")");
        }

        static string Args(object[] args)
        {
            return string.Join(", ", (args ?? new object[0]).Select(a => a is AndroidJavaObject o ? o.path : a is AndroidJavaRunnable ? "Runnable" : a is string s ? "\"" + s + "\"" : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture)));
        }
        static void Record(string what) { EngineHost.Print("log: AndroidJava " + what); }

        static T Result<T>(string path)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(path, true);
            return default(T);
        }
        AndroidJavaObject(string path, bool returned) { this.path = path; }

        public void Call(string methodName, params object[] args)
        {
            Record(path + "." + methodName + "(" + Args(args) + ")");
            // Each runnable argument runs at once on the calling thread. With real Java, the
            // called code decides when, or whether, it runs.
            foreach (var r in (args ?? new object[0]).OfType<AndroidJavaRunnable>()) r();
        }
        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return Result<T>(path + "." + methodName + "(" + Args(args) + ")");
        }
        public T Get<T>(string fieldName) { Record(path + "." + fieldName); return Result<T>(path + "." + fieldName); }
        public T GetStatic<T>(string fieldName) { return Get<T>(fieldName); }
        /// <summary>
        /// Frees nothing. The real Dispose releases the Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
