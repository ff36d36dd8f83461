using System.Collections;
using Common.Utilities;
using GameEvent;
using UnityEngine;

namespace Common.UI
{
    /// <summary>
    /// The loading screen: it covers each screen switch that a LoadingScreenEvent asks for. It shows, waits the
    /// hold time, runs the load action, hides, then runs the on-complete action. It stays across scene loads.
    /// </summary>
    public class LoadingScreen : MonoBehaviour
    {
        private static LoadingScreen _instance;

        [SerializeField] private GameObject loadingPanel;

        private void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);
                return;
            }
            _instance = this;
            DontDestroyOnLoad(gameObject);
            Singleton<EventDispatcher>.Instance.AddListener<LoadingScreenEvent>(OnLoadingScreenEvent);
        }

        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
                Singleton<EventDispatcher>.Instance?.RemoveListener<LoadingScreenEvent>(OnLoadingScreenEvent);
            }
        }

        private void OnLoadingScreenEvent(LoadingScreenEvent @event)
        {
            StartCoroutine(Load(@event));
        }

        private IEnumerator Load(LoadingScreenEvent @event)
        {
            loadingPanel.SetActive(true);
            yield return null;
            if (@event.HoldOnLoad > 0)
            {
                yield return new WaitForSecondsRealtime(@event.HoldOnLoad);
            }
            @event.OnLoad?.Invoke();
            yield return null;
            loadingPanel.SetActive(false);
            @event.OnComplete?.Invoke();
        }
    }
}
