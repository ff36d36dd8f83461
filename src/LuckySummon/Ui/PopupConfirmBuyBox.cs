/*
 * Confirmation popup for buying a paid summon box. The scene manager assigns Box, whose setter
 * redraws the price, name and icon. On confirm it checks that the player has the gem price and
 * room for TotalItemSummon items, then deducts the gems and calls OpenBox. Base confirm handling
 * runs afterwards in every case.
 */
using Common.UI.Popup;
using LuckySummon;
using Managers.Inventory;
using PlayerData;
using UnityEngine;
using UnityEngine.UI;

namespace LuckySummon.Ui
{
    /// <summary>
    /// Popup confirm open sbox
    /// </summary>
    public class PopupConfirmBuyBox : BasePopupUi
    {
        [SerializeField]
        private Text _textGemValue;

        [SerializeField]
        private Text _textBoxName;

        [SerializeField]
        private Image boxIcon;

        [SerializeField]
        private SummonBox _box;

        [SerializeField]
        private Sprite[] boxSprites;

        /// <summary>
        /// Gets or sets the box.
        /// </summary>
        /// <value>The box.</value>
        public SummonBox Box
        {
            get { return _box; }
            set
            {
                _box = value;
                RefreshUi();
            }
        }


        void RefreshUi()
        {
            _textGemValue.text = $"{_box.SummonBoxData.GemOpenBox}";
            _textBoxName.text = $"{_box.BoxType}";
            // The sprite is chosen by the enum's integer value, so the array order must match
            // LuckyBoxType and cover every value.
            boxIcon.sprite = boxSprites[(int)_box.BoxType];
            boxIcon.SetNativeSize();
        }

        protected override void OnConfirmClicked()
        {
            if (Common.Utilities.Singleton<PlayerManager>.Instance.IsValueVaild(GameEvent.Events.PlayerResourceType.Gem,
                _box.SummonBoxData.GemOpenBox))
            {
                // When the inventory is full, nothing is bought and no message is shown; base
                // handling still runs.
                if (!Common.Utilities.Singleton<InventoryManager>.Instance.IsInventoryFull(_box.SummonBoxData.TotalItemSummon))
                {
                    // The negated gem price is passed to the consume call.
                    Common.Utilities.Singleton<PlayerManager>.Instance.ConsumeResourceValue(
                        GameEvent.Events.PlayerResourceType.Gem,
                        -_box.SummonBoxData.GemOpenBox);
                    _box.OpenBox();
                }
            }
            else
            {
                Common.Utilities.Singleton<GameEvent.EventDispatcher>.Instance.Dispatch(
                    new ShowMessagePopup("Het gem roi"));
            }

            base.OnConfirmClicked();
        }
    }
}
