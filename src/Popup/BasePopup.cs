/*
 * A minimal popup: setting TextContent writes the string into the title label, and the confirm
 * button deactivates the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Popup
{
    public class BasePopup : MonoBehaviour
    {

        [SerializeField]
        private Text _textTitle;

        [SerializeField]
        private Button _btnConfirm;

        [SerializeField]
        private Button _btnCancel;

        private string _textContent;

        public string TextContent
        {
            get { return _textContent; }
            set
            {
                _textContent = value;
                // Every assignment pushes the new text to the title label at once.
                RefreshUi();
            }
        }

        void Awake()
        {
            _btnConfirm.onClick.AddListener(Close);
        }

        void Start()
        {

        }

        private void RefreshUi()
        {
            _textTitle.text = _textContent;
        }

        private void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
