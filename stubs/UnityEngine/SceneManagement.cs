// Stand-in for the Unity engine: scenes. With no scene files, loading a scene unloads the objects not kept with
// DontDestroyOnLoad and creates the root objects that the host registered for that scene name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => true;
        public bool IsValid() => name != null;
    }

    public static class SceneManager
    {
        private static Scene _active = new Scene { name = "Main", buildIndex = 0 };

        /// <summary>The root component types of each scene, as the host knows them (the player's "scene" command sets them).</summary>
        public static readonly Dictionary<string, Type[]> SceneRoots = new Dictionary<string, Type[]>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static event Action<Scene> sceneUnloaded;

        public static Scene GetActiveScene() => _active;

        public static int sceneCount => 1;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            var previous = _active;
            if (mode == LoadSceneMode.Single)
            {
                Engine.UnloadScene();
                sceneUnloaded?.Invoke(previous);
                _active = new Scene { name = sceneName, buildIndex = previous.buildIndex + 1 };
            }
            if (SceneRoots.TryGetValue(sceneName, out var roots))
            {
                foreach (var type in roots)
                {
                    new GameObject(type.Name).AddComponent(type);
                }
            }
            Debug.Log("Scene loaded: " + sceneName);
            var handlers = sceneLoaded;
            if (handlers != null)
            {
                foreach (Action<Scene, LoadSceneMode> handler in handlers.GetInvocationList())
                {
                    Engine.Guard(() => handler(new Scene { name = sceneName, buildIndex = _active.buildIndex }, mode));
                }
            }
        }

        public static void LoadScene(int sceneBuildIndex) => LoadScene("Scene" + sceneBuildIndex);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName, mode);
            return new AsyncOperation();
        }
    }
}
