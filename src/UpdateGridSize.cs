/*
 * Keeps a GridLayoutGroup's cells as wide as the parent RectTransform minus horizontal padding on
 * both sides. The width is applied once at Start or from the component's context menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateGridSize : MonoBehaviour
{
    private RectTransform _parentRectTransform;
    private GridLayoutGroup _gridLayout;

    [SerializeField] private float _paddingX;
    [SerializeField] private float _paddingY;

    private void Awake()
    {
        _parentRectTransform = transform.parent as RectTransform;
        _gridLayout = GetComponent<GridLayoutGroup>();
    }

    private void Start()
    {
        UpdateWidth();
    }

    [ContextMenu("Update Grid Width")]
    private void UpdateWidth()
    {
        // The editor's menu can run this outside play mode, before Awake has cached the references.
        if (_gridLayout == null)
        {
            Awake();
        }
        float width = _parentRectTransform.rect.width;
        // A 600-wide parent with _paddingX 20 gives 560-wide cells; cell height is kept.
        _gridLayout.cellSize = new Vector2(width - (2 * _paddingX), _gridLayout.cellSize.y);
    }
}
