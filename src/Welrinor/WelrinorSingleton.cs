using UnityEngine;

namespace Welrinor
{
    /// <summary>
    /// Scene-wide single instance that survives scene loads; subclasses overriding Awake, OnDestroy
    /// or OnApplicationQuit must call the base versions.
    /// </summary>
    public class WelrinorSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static bool HasInstance
        {
            get { return _instance != null;}
        }
        public static T Instance
        {
            get
            {
                // Instance requiered for the first time, we look for it
                if (_instance != null)
                {
                    return _instance;
                }
                //only one thread do this work, in case access this class by other threads
                lock (_lock)
                {
                    _instance = (T)FindObjectOfType(typeof(T));
                }
                // After quitting, a missing instance returns null quietly instead of logging.
                if (_instance == null && !applicationIsQuitting)
                {
                    Debug.LogError("[Singleton] Please initialized the instance of " + typeof(T) +
                        " by dragging prefab in first scene. Child class must call base Awake, OnDestroy and onApplicationQuit");
                }
                return _instance;

            }
        }
        private static T _instance;
        private static object _lock = new object();
        private static bool applicationIsQuitting = false;
        public virtual void Awake()
        {
            if (_instance)
            {
                // A later copy destroys itself, so the first instance survives.
                DestroyImmediate(gameObject);
            }
            else
            {
                _instance = this as T;
                DontDestroyOnLoad(gameObject);
            }
        }

        public virtual void OnDestroy()
        {
            // Only the kept instance's destroy sets the flag, which silences later missing-instance
            // errors; a copy destroying itself in Awake leaves it.
            if (_instance == this)
            {
                applicationIsQuitting = true;
            }
        }
        public virtual void OnApplicationQuit()
        {
            applicationIsQuitting = true;
        }
    }
}
