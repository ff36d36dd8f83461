using GameEvent.Events;
using Inventory.UIControler;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Inventory.UIControler
{
    /// <summary>
    /// A reward icon that can be clicked: a click on an item asks the screen for that item's popup.
    /// </summary>
    public class IconClickable : IconVisualForReward
    {
        [SerializeField] protected Button button;
        [SerializeField] private ActionType clickAction;

        public Button Button => button;

        private void Awake()
        {
            button.onClick.AddListener(() =>
            {
                if (Item != null)
                {
                    MessageBroker.Default.Publish(new ItemClickEvent(clickAction, Item));
                }
            });
        }

        /// <summary>
        /// Shows the item without a count.
        /// </summary>
        public void ShowIcon(int itemId)
        {
            ShowIcon(itemId, 0);
        }
    }

    public class IconRewardForcus
    {
        public int slotId;

        public IconRewardForcus(int slot)
        {
            slotId = slot;
        }
    }

    public class RefreshPageEvent
    {
    }
}
