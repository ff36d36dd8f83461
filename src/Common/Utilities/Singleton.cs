using UnityEngine;

namespace Common.Utilities
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;
        private static object _lock = new object();
        private static bool applicationIsQuitting = false;

        public static T Instance
        {
            get
            {
                // After a destroy, a live instance (a scene's own, or the one a duplicate left) is
                // still found; only none at all gives null, so no new one is made while quitting.
                if (applicationIsQuitting && _instance == null && FindObjectOfType(typeof(T)) == null)
                {
                    return null;
                }

                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = (T)FindObjectOfType(typeof(T));

                        if (FindObjectsOfType(typeof(T)).Length > 1)
                        {
                            return _instance;
                        }

                        if (_instance == null)
                        {
                            GameObject singleton = new GameObject();
                            _instance = singleton.AddComponent<T>();
                            singleton.name = "(singleton) " + typeof(T).ToString();

#if !UNITY_WEBGL
                            DontDestroyOnLoad(singleton);
#endif

                        }
                    }

                    return _instance;
                }
            }
        }

        public void OnDestroy()
        {
            applicationIsQuitting = true;
        }
    }
}
