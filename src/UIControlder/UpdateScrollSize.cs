using UnityEngine;

namespace UIControlder
{
    /// <summary>
    /// Fits a scroll content to the rows under it, so the scroll view covers them all.
    /// </summary>
    public class UpdateScrollSize : MonoBehaviour
    {
        /// <summary>
        /// The height becomes the sum of the rows' heights (inactive rows too when asked); the content can go
        /// back to its top.
        /// </summary>
        public void UpdateSizeVerticalLayout()
        {
            UpdateSizeVerticalLayout(false, false);
        }

        public void UpdateVerticleLayout(bool resetPosition)
        {
            UpdateSizeVerticalLayout(resetPosition, false);
        }

        /// <summary>
        /// The width becomes the sum of the active columns' widths.
        /// </summary>
        public void UpdateHorizontalLayout()
        {
            var content = transform.rectTransform();
            float width = 0;
            for (int i = 0; i < content.childCount; i++)
            {
                var column = content.GetChild(i).rectTransform();
                if (column.gameObject.activeSelf)
                {
                    width += column.sizeDelta.x;
                }
            }
            content.sizeDelta = new Vector2(width, content.sizeDelta.y);
        }

        public void UpdateSizeHorizontalLayout()
        {
            UpdateHorizontalLayout();
        }

        public void UpdateSizeVerticalLayout(bool resetPosition, bool includeInactive)
        {
            var content = transform.rectTransform();
            float height = 0;
            for (int i = 0; i < content.childCount; i++)
            {
                var row = content.GetChild(i).rectTransform();
                if (includeInactive || row.gameObject.activeSelf)
                {
                    height += row.sizeDelta.y;
                }
            }
            content.sizeDelta = new Vector2(content.sizeDelta.x, height);
            if (resetPosition)
            {
                content.anchoredPosition = Vector2.zero;
            }
        }
    }
}
