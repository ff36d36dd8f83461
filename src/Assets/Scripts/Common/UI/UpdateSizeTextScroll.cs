/*
 * Sizes this RectTransform's height to fit the text of a linked Text component. It counts lines by
 * newline characters and allows at least 50 units of height, and it runs once in Awake and again
 * whenever UpdateHeight is called.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Common.UI
{
    public class UpdateSizeTextScroll : MonoBehaviour
    {
        [SerializeField] private Text _textContent;

        private void Awake()
        {
            UpdateHeight();
        }

        /// <summary>
        /// Height is font size times line count, and width is unchanged. Font size 20 with 4 lines
        /// gives 80, while 2 lines give 40, which is raised to 50. Only explicit newlines count as
        /// lines.
        /// </summary>
        public void UpdateHeight()
        {
            var textRaw = _textContent.text;
            var textArrayPart = textRaw.Split('\n');
            var lineCount = textArrayPart.Length;
            var _fontSize = _textContent.fontSize;
            float totalHeight = _fontSize * lineCount;
            Debug.Log("_lineCount " + lineCount);
            Debug.Log("_fontSize " + _fontSize);

            if (totalHeight < 50)
            {
                totalHeight = 50f;
            }

            transform.rectTransform().sizeDelta = new Vector2(transform.rectTransform().sizeDelta.x, totalHeight);
        }
    }
}
