/*
 * Popup for buying inventory slots with gems: one step of up to SLOT_EXPAND slots, or all
 * remaining slots up to INVENTORY_MAX_SLOT. Awake caches the manager references before OnEnable
 * uses them. OnEnable shows the current count, the count after one step and both gem prices, and
 * colours each price red when the player cannot afford it. Each buy button repeats the same
 * arithmetic on live values, spends gems and adds slots through PlayerManager, then closes the
 * popup whether or not anything was bought.
 */
using Common.Utilities;
using GameConfigs;
using GameEvent;
using GameEvent.Events;
using GameEvent.Events.Popup;
using PlayerData;
using UnityEngine;
using UnityEngine.UI;

namespace Common.UI.Popup
{
    public class PopupExpandInventory : MonoBehaviour
    {
        [SerializeField] private Button btnExpand;
        [SerializeField] private Button btnExpandAll;
        [SerializeField] private Button btnClose;
        [SerializeField] private Text textCurrentSlot;
        [SerializeField] private Text textMaxslot;
        [SerializeField] private Text textNextSlotNumber;
        [SerializeField] private Text textGemExpand;
        [SerializeField] private Text textGemExpandAll;

        [Space(10)]

        private PlayerManager playerManager;
        private GameConfigManager gameConfigManager;

        private void Awake()
        {
            playerManager = Singleton<PlayerManager>.Instance;
            gameConfigManager = Singleton<GameConfigManager>.Instance;
        }

        private void Start()
        {
            btnExpand.onClick.AddListener(ExpandClicked);
            btnExpandAll.onClick.AddListener(ExpandAllClicked);
            btnClose.onClick.AddListener(() =>
            {
                EventDispatcherPortal.Dispatch(new ShowUIWithCoverEvent(transform.rectTransform(), false, true));
            });
        }

        private void OnEnable()
        {
            RefreshUi();
        }

        /// <summary>
        /// When no slots are left to expand, the labels are not touched and keep whatever they
        /// showed last.
        /// </summary>
        private void RefreshUi()
        {
            var currentSlot = playerManager.GetValue(PlayerResourceType.InventorySlot);
            var slotCanBeExpand = gameConfigManager.GetValue().INVENTORY_MAX_SLOT - currentSlot;

            if (slotCanBeExpand > 0)
            {
                // Capped so that one step never passes the maximum: with a max of 100, a current
                // count of 95 and SLOT_EXPAND 10, expandValue is 5 and the next-slot label reads
                // 100.
                var expandValue = Mathf.Min(slotCanBeExpand, gameConfigManager.GetValue().SLOT_EXPAND);
                var gemExpand = expandValue * gameConfigManager.GetValue().GEM_PER_SLOT;
                var gemExpandAll = gameConfigManager.GetValue().GEM_PER_SLOT * slotCanBeExpand;

                textCurrentSlot.text = $"{currentSlot}";
                textMaxslot.text = $"(Max: {gameConfigManager.GetValue().INVENTORY_MAX_SLOT} slots)";
                textNextSlotNumber.text = $"{currentSlot + expandValue}";
                textGemExpand.text = $"{gemExpand}";
                textGemExpandAll.text = $"{gemExpandAll}";

                // Unlike the click handlers, this call omits the third argument; the result only
                // chooses between black and red text.
                textGemExpand.color = playerManager.IsValueVaild(PlayerResourceType.Gem, gemExpand) ? Color.black : Color.red;
                textGemExpandAll.color = playerManager.IsValueVaild(PlayerResourceType.Gem, gemExpandAll) ? Color.black : Color.red;
            }
        }


        private void ExpandClicked()
        {
            var currentInventoryCount = playerManager.GetValue(PlayerResourceType.InventorySlot);
            // Reads the config through the Singleton instead of the cached field, but the math
            // matches RefreshUi.
            var numberSlotCanBeExpand = Singleton<GameConfigManager>.Instance.GetValue().INVENTORY_MAX_SLOT - currentInventoryCount;

            if (numberSlotCanBeExpand > 0)
            {
                var numberExpanding = Mathf.Min(numberSlotCanBeExpand, Singleton<GameConfigManager>.Instance.GetValue().SLOT_EXPAND);
                var gemNeedCost = numberExpanding * Singleton<GameConfigManager>.Instance.GetValue().GEM_PER_SLOT;

                if (playerManager.IsValueVaild(PlayerResourceType.Gem, gemNeedCost, true))
                {
                    // Gems are passed to ConsumeResourceValue as a negative amount, while slots
                    // are passed as a positive amount, so the same call both takes and gives.
                    playerManager.ConsumeResourceValue(PlayerResourceType.Gem, -gemNeedCost, true);
                    playerManager.ConsumeResourceValue(PlayerResourceType.InventorySlot, numberExpanding, true);
                }
            }

            // The popup closes on every path, including when the inventory is already at max or
            // the player cannot pay.
            EventDispatcherPortal.Dispatch(new ShowUIWithCoverEvent(transform.rectTransform(), false, true));
        }

        private void ExpandAllClicked()
        {
            var currentSlot = playerManager.GetValue(PlayerResourceType.InventorySlot);
            var slotCanBeExpand = gameConfigManager.GetValue().INVENTORY_MAX_SLOT - currentSlot;

            if (slotCanBeExpand > 0)
            {
                // Everything is charged at once; for example, with GEM_PER_SLOT 2 and 30 slots
                // left, the cost is 60 gems.
                var gemRequireToExpand = gameConfigManager.GetValue().GEM_PER_SLOT * slotCanBeExpand;
                if (playerManager.IsValueVaild(PlayerResourceType.Gem, gemRequireToExpand, true))
                {
                    playerManager.ConsumeResourceValue(PlayerResourceType.Gem, -gemRequireToExpand, true);
                    playerManager.ConsumeResourceValue(PlayerResourceType.InventorySlot, slotCanBeExpand, true);
                }
            }

            EventDispatcherPortal.Dispatch(new ShowUIWithCoverEvent(transform.rectTransform(), false, true));
        }
    }
}
