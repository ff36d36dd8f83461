/*
 * Manages one full-screen cover canvas that dims everything behind the current popup, plus a toast
 * and a busy overlay driven by dispatcher events. ShowUIWithCoverEvent shows or hides a popup.
 * Stacked popups are tracked in stackLayer and sorted by their position in it, while a non-stacked
 * popup goes to order 100, and on show the cover is sorted one below the popup. Hiding a stacked
 * popup re-shows the one below it, and a scene load resets all of this state.
 */
using Common.UI.Popup;
using Common.Utilities;
using GameEvent;
using GameEvent.Events.Popup;
using Home;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScreenCoverManager : MonoBehaviour
{
    private EventDispatcher eventDispatcher;
    [SerializeField] private Canvas thisCanvas;
    [SerializeField] private Canvas coverCanvas;
    [SerializeField] private Image coverImage;
    /// <summary>
    /// Stacked popups in opening order; the last one is on top and owns the cover.
    /// </summary>
    [SerializeField] private List<RectTransform> stackLayer = new List<RectTransform>();
    /// <summary>
    /// Canvas of the current non-stacked popup; its override sorting is dropped when the next cover
    /// event arrives.
    /// </summary>
    private Canvas lastUnstackCanvas;
    [SerializeField] private GameObject coverInProcess;
    [SerializeField] private MessageToastUi toastObject;

    private void Awake()
    {
        eventDispatcher = Singleton<EventDispatcher>.Instance;
        eventDispatcher.AddListener<ShowToastEvent>(OnShowToast);
        eventDispatcher.AddListener<ShowProcessCoverEvent>(OnShowProcessCover);

        SceneManager.sceneLoaded += SceneManager_sceneLoaded;
    }

    private void OnShowProcessCover(ShowProcessCoverEvent @event)
    {
        // While the busy overlay shows, GameEventSystem is disabled, and it is re-enabled when the
        // overlay hides.
        GameEventSystem.Enable = !@event.IsShow;
        coverInProcess.SetActive(@event.IsShow);
    }

    private void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        // The old scene's popups are gone, so the stack and the non-stacked reference are dropped
        // and the cover is hidden; the canvas is given GameCameraUI.CameraUI as its camera.
        thisCanvas.worldCamera = GameCameraUI.CameraUI;
        lastUnstackCanvas = null;
        stackLayer.Clear();
        DisableCoverCanvas();
    }

    private void OnEnable()
    {
        eventDispatcher.AddListener<ShowUIWithCoverEvent>(ShowUIWithCoverHandler);
    }

    private void ShowUIWithCoverHandler(ShowUIWithCoverEvent @event)
    {
        var popupTransform = @event.PopupTransform;
        if (lastUnstackCanvas != null)
        {
            lastUnstackCanvas.overrideSorting = false;
            lastUnstackCanvas = null;
        }
        if (@event.isShow)
        {
            popupTransform.gameObject.SetActive(true);
            // alpha is on a 0-255 scale once cast to byte, so the default 230 gives a dark cover.
            coverImage.color = new Color32(0, 0, 0, (byte)@event.alpha);
            if (@event.isStackLayer && !stackLayer.Contains(popupTransform))
            {
                stackLayer.Add(popupTransform);
            }
            if (!popupTransform.GetComponent<Canvas>())
            {
                popupTransform.gameObject.AddComponent<Canvas>();
            }
            var canvas = popupTransform.GetComponent<Canvas>();
            canvas.pixelPerfect = false;
            canvas.overrideSorting = true;
            canvas.sortingLayerName = "UI";
            if (@event.isStackLayer)
            {
                // Order is twice the stack size, which leaves a slot for the cover. The first
                // popup gets 2 with the cover at 1, and the second gets 4 with the cover at 3, so
                // the cover sits between the top popup and the ones under it.
                canvas.sortingOrder = stackLayer.Count * 2;
            }
            else
            {
                lastUnstackCanvas = canvas;
                // A non-stacked popup is placed at 100, above any stack of fewer than 50, with the
                // cover at 99.
                canvas.sortingOrder = 100;
            }

            // A canvas that overrides sorting needs its own GraphicRaycaster for its buttons to
            // receive clicks.
            if (!popupTransform.GetComponent<GraphicRaycaster>())
            {
                canvas.gameObject.AddComponent<GraphicRaycaster>();
                canvas.overrideSorting = true;
            }
            coverCanvas.sortingOrder = canvas.sortingOrder - 1;
            coverCanvas.enabled = true;
        }
        else
        {
            // A null transform only hides the cover and closes no popup.
            if (popupTransform == null)
            {
                coverCanvas.enabled = false;
                return;
            }
            popupTransform.gameObject.SetActive(false);
            if (stackLayer.Contains(popupTransform))
            {
                stackLayer.Remove(popupTransform);
            }
            if (stackLayer.Count > 0)
            {
                // Re-showing the new top uses the event defaults, so the cover alpha goes back to
                // 230 and the popup is reordered at stack count times two. It is already listed,
                // so it is not added twice. Closing B from [A, B] leaves [A], with A at 2 and the
                // cover at 1.
                ShowUIWithCoverHandler(new ShowUIWithCoverEvent(stackLayer[stackLayer.Count - 1]));
            }
            else
            {
                coverCanvas.enabled = false;
            }
        }
    }

    public void BlockScreen(bool isDark)
    {
        // Order 1000 puts the cover above every popup order this class assigns to a stack of fewer
        // than 500; the dark option uses alpha 225 of 255.
        coverImage.color = new Color32(0, 0, 0, (byte)(isDark ? 225 : 0));
        coverCanvas.enabled = true;
        coverCanvas.sortingLayerName = "UI";
        coverCanvas.sortingOrder = 1000;
    }

    public void DisableCoverCanvas()
    {
        coverCanvas.enabled = false;
    }

    private void OnShowToast(ShowToastEvent @event)
    {
        toastObject.ShowMessage(@event.Message);
    }
}
