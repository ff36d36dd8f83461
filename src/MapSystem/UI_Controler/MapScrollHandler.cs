/*
 * Turns horizontal over-scroll of the map ScrollRect into stage changes: past LEFT_THRESHOLD it
 * asks for the previous stage, past RIGHT_THRESHOLD for the next. isActive is cleared before each
 * request and restored only if the request fails, so after a real change scrolling stays blocked
 * until MapSceneUiControler sets IsActive again. The controller comes from
 * MapSceneUiControler.Instance in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MapSystem.UI_Controler
{
public class MapScrollHandler : MonoBehaviour
{
    [SerializeField] private ScrollRect _scrollRect;

    private MapSceneUiControler _mapSceneUiControler;

    private bool isActive = true;

    public ScrollRect ScrollRect
    {
        get { return _scrollRect; }
        set { _scrollRect = value; }
    }

    [SerializeField] private float LEFT_THRESHOLD = -1;
	[SerializeField] private float RIGHT_THRESHOLD = 1.5f;

    public bool IsActive
    {
        get { return isActive; }
        set { isActive = value; }
    }

    private void Awake()
    {
        _scrollRect.onValueChanged.AddListener(OnMapscroll);
        _mapSceneUiControler = MapSceneUiControler.Instance;
    }

    private void OnMapscroll(Vector2 vector2)
    {
        if (!isActive)
            return;
        float normalizePos = _scrollRect.horizontalNormalizedPosition;
        // With the default thresholds, a position of -1.2 asks for the previous stage and 1.6 for
        // the next.
        if (normalizePos < LEFT_THRESHOLD)
        {
            // Xu ly trang thai scroll
            isActive = false;
            if (!_mapSceneUiControler.PreveiousStage()) {
                isActive = true;
            }

        }
        else if (normalizePos > RIGHT_THRESHOLD)
        {
            // Xu ly trang thai scroll
            isActive = false;
            if (!_mapSceneUiControler.NextStage()) {
                isActive = true;
            }
        }

    }

    public void ResetScrollMap(bool leftSide) {
        // Stopping movement first keeps scroll inertia from carrying the view past the reset edge,
        // where 0 is the left edge and 1 the right.
        _scrollRect.StopMovement ();
        _scrollRect.horizontalNormalizedPosition = leftSide? 0 : 1;
    }
}
}
