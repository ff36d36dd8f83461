/*
 * Keeps a stack of scene names for back navigation and a persistent home for cross-scene choices:
 * the selected boss type and a stage and map pair. LoadScene saves data, pushes the active scene's
 * name and dispatches a loading-screen event whose callback performs the load. BackPress saves,
 * then pops and loads the top name in the same way. The object survives scene loads, and Awake
 * keeps only the first instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BossSystem.Data;
using Common.Utilities;
using Database;
using UnityEngine;
using GameEvent;
using UnityEngine.SceneManagement;


namespace CommonComponents.Managers
{
    public class StackSceneManager : MonoBehaviour
    {
        private static StackSceneManager _instance;
        /// <summary>
        /// Holds the names of scenes to return to, most recent on top; LoadScene with pushToStack
        /// fills it and BackPress empties it.
        /// </summary>
        private Stack<string> _sceneStack;
        private MapScreenInfoStruct _mapScreenInfo;
        private BossType _bossTypeSelected;


        public BossType BossTypeSelected
        {
            get => _bossTypeSelected;
            set => _bossTypeSelected = value;
        }

        public static StackSceneManager Instance
        {
            get
            {
                // AddComponent runs Awake at once on the new object, so the stack and map info are
                // initialised before this returns.
                if (_instance == null)
                {
                    GameObject singleton = new GameObject();
                    _instance = singleton.AddComponent<StackSceneManager>();
                    singleton.name = "Sigleton - StackSceneManager";
                }

                return _instance;
            }
            set => _instance = value;
        }

        private void Awake()
        {
            // A second copy, such as one placed in a reloaded scene, destroys its own GameObject
            // so that the first instance and its stack are kept.
            if (_instance != null && _instance.GetInstanceID() != this.GetInstanceID())
            {
                Destroy(this.gameObject);
                return;
            }
            _instance = this;
            _sceneStack = new Stack<string>();
            // -1 for both ids is the cleared state, the same one ClearMapScreenInfo restores.
            _mapScreenInfo = new MapScreenInfoStruct(-1, -1);

            DontDestroyOnLoad(this);
        }

        public void OnDestroy()
        {
            // Only the registered instance clears the static field, so a destroyed duplicate does
            // not erase it.
            if (_instance == this)
            {
                _instance = null;
            }
        }

        public void WarmUp()
        {

        }

        public string GetPreviousScene()
        {
            // Pops the entry and so removes it; Stack.Pop throws InvalidOperationException when
            // the stack is empty.
            return _sceneStack.Pop();
        }

        public void BackPress(bool showLoading = true, Action actOnBack = null)
        {
            Singleton<DatabaseManager>.Instance.SaveData();
            // The pop and load happen inside the loading-screen callback, after data has been
            // saved. With an empty stack, actOnBack still runs but no scene loads.
            EventDispatcherPortal.Dispatch<LoadingScreenEvent>(new LoadingScreenEvent(LoadingType.LoadScene, () =>
            {
                if (actOnBack != null)
                {
                    actOnBack();
                }

                if (_sceneStack.Count > 0)
                {
                    var sceneBackName = _sceneStack.Pop();
                    LoadScene(sceneBackName);
                }
            }));


        }

        public void AddSceneToStack(string sceneName)
        {
            _sceneStack.Push(sceneName);
        }

        public void LoadScene(string sceneName, bool pushToStack = true, bool showLoading = true, Action act = null, float holdOnLoad = 0f)
        {
            Singleton<DatabaseManager>.Instance.SaveData();
            // LoadScene("Map") called from a scene named "Menu" pushes "Menu", so a later
            // BackPress returns there.
            if (pushToStack)
            {
                AddSceneToStack(SceneManager.GetActiveScene().name);
            }

            EventDispatcherPortal.Dispatch<LoadingScreenEvent>(new LoadingScreenEvent(LoadingType.LoadScene, () =>
            {
                if (act != null)
                {
                    act();
                }

                // With one string argument, the overload without optional parameters is the better
                // match, so this calls the direct loader below rather than this method again.
                LoadScene(sceneName);

            }, holdOnLoad));
        }

        public void LoadScene(string sceneName)
        {
            ApplicationHandler.ClearStack();
            SceneManager.LoadScene(sceneName);
        }

        public void ClearStack()
        {
            _sceneStack.Clear();
        }

        public MapScreenInfoStruct MapScreenInfo
        {
            get => _mapScreenInfo;
            set => _mapScreenInfo = value;
        }

        public void ClearMapScreenInfo()
        {
            _mapScreenInfo = new MapScreenInfoStruct(-1, -1);
        }
    }

    /// <summary>
    /// Because this is a struct, MapScreenInfo returns a copy; changing a field means reading the
    /// whole value, editing it and assigning it back.
    /// </summary>
    public struct MapScreenInfoStruct
    {
        private int _stageId;
        private int _mapId;

        public MapScreenInfoStruct(int stageId, int mapId)
        {
            this._stageId = stageId;
            this._mapId = mapId;
        }

        public int StageId
        {
            get => _stageId;
            set => _stageId = value;
        }

        public int MapId
        {
            get => _mapId;
            set => _mapId = value;
        }

        public void SetMapId(int id)
        {
            _mapId = id;
        }
    }
}
