/*
 * Drives the floor sweep button. On a floor click, or on a FloorDataChanged for the current floor,
 * it offers min(attack chances, maxNumberClear) clears and scales the power and scroll costs by
 * that count. The button is enabled only when the floor is already cleared, both resources suffice
 * and the count reaches minNumberClear. A click checks again, publishes CleardFloorEvent with the
 * count cached by Refresh, and deducts power and scrolls.
 */
using Common.Utilities;
using Inventory.Models;
using GameConfigs;
using GameEvent.Events;
using GameEvent.Events.Popup;
using Managers.Inventory;
using PlayerData;
using Tower.Logic;
using Tower.UiControlder;
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Assets.Scripts.Tower.UiControlder.ClearFloorUi
{
    public class ClearFloorButtonUiHanlder : MonoBehaviour
    {
        /// <summary>
        /// Inspector bounds on how many clears one press performs.
        /// </summary>
        [SerializeField]
        private int minNumberClear;
        [SerializeField]
        private int maxNumberClear;

        [SerializeField]
        private Button clickRect;

        [SerializeField]
        private Text powerValueNeeded;
        [SerializeField]
        private Text scrollValueNeeded;

        [SerializeField]
        private Text currentScrollValue;
        [SerializeField]
        private Text clearValue;

        [SerializeField]
        private GameObject scrollOwnedObj;
        [SerializeField]
        private GameObject btnObj;

        /// <summary>
        /// Set only in Refresh's enabled branch. OnButtonClicked uses it for both the event and the
        /// charges, while its own checks use a freshly computed count.
        /// </summary>
        private int clearCount;
        public int CurrentFloor { get; set; }

        private TowerManager towerManager;

        private CompositeDisposable disposable = new CompositeDisposable();

        private void OnEnable()
        {
            MessageBroker.Default.Receive<FloorClickEvent>().Subscribe(OnFloorClicked).AddTo(disposable);
            MessageBroker.Default.Receive<FloorDataChanged>().Subscribe(OnFloorDataChange).AddTo(disposable);

        }

        /// <summary>
        /// Changes to other floors are ignored.
        /// </summary>
        private void OnFloorDataChange(FloorDataChanged floorDataChanged)
        {
            if (floorDataChanged.FloorId == CurrentFloor)
            {
                Refresh();
            }
        }

        private void OnDisable()
        {
            disposable.Clear();
        }


        private void OnFloorClicked(FloorClickEvent floorClickEvent)
        {
            CurrentFloor = floorClickEvent.FloorId;
            Refresh();
        }

        public void Refresh()
        {
            var chance = TowerManager.Instance.GetAtkChance(CurrentFloor);
            var floorCleardCount = TowerManager.Instance.UserData.CurrentFloorCleared;

            // With 7 chances and a max of 5, it offers 5 clears. With 2 chances, it offers 2,
            // which the check below disables if minNumberClear is 3.
            int numberClear = Math.Min(chance, maxNumberClear);

            var power = PlayerManager.Instance.GetValue(PlayerResourceType.Power);
            var scroll = InventoryManager.Instance.GetItem(GameConfigManager.Instance.Config.tw_ItemClearFloorId);
            var powerNeeded = GameConfigManager.Instance.Config.tw_Power * numberClear;
            var scrollNeeded = GameConfigManager.Instance.Config.tw_Scroll * numberClear;

            powerValueNeeded.text = string.Format("{0}", powerNeeded);
            scrollValueNeeded.text = string.Format("{0}", scrollNeeded);
            clearValue.text = string.Format("X{0}", numberClear);

            // A missing scroll item is shown as 0 owned.
            currentScrollValue.text = string.Format("{0}", scroll == null ? 0 : scroll.ItemValue);

            // The floor must not be above the highest cleared floor. For example, with
            // CurrentFloorCleared 4, floor 5 is disabled while floor 4 is allowed.
            if (floorCleardCount < CurrentFloor || power < powerNeeded || scroll == null || scroll.ItemValue < scrollNeeded || numberClear < minNumberClear)
            {
                clickRect.interactable = false;
                btnObj.SetActive(false);
            }
            else
            {
                clearCount = numberClear;
                // The scroll indicator shows only when the chance count itself lies within [min,
                // max].
                scrollOwnedObj.SetActive(chance >= minNumberClear && chance <= maxNumberClear);
                clickRect.interactable = true;
                btnObj.SetActive(true);
            }
        }

        /// <summary>
        /// Scrolls are checked first and get their own popup. When power suffices but the inventory
        /// check reports full, neither branch runs and nothing is published.
        /// </summary>
        public void OnButtonClicked()
        {
            var power = PlayerManager.Instance.GetValue(PlayerResourceType.Power);
            var chance = TowerManager.Instance.GetAtkChance(CurrentFloor);
            int numberClear = Math.Min(chance, maxNumberClear);

            var powerNeeded = GameConfigManager.Instance.Config.tw_Power * numberClear;
            var scrollNeeded = GameConfigManager.Instance.Config.tw_Scroll * numberClear;
            var scroll = InventoryManager.Instance.GetItem(GameConfigManager.Instance.Config.tw_ItemClearFloorId);

            if (scroll == null || scroll.ItemValue < scrollNeeded)
            {
                MessageBroker.Default.Publish(
                    new OpenMessagePopupEvent("You need more Clear Scroll!")
                    );

                return;
            }

            if (power >= powerNeeded && !InventoryManager.Instance.IsInventoryFull(1, true))
            {
                // The event goes out before power and scrolls are deducted.
                MessageBroker.Default.Publish(
                    new CleardFloorEvent(CurrentFloor, clearCount)
                    );

                // With tw_Power 6 and clearCount 3, this consumes -18 power. Scrolls follow the
                // same pattern with tw_Scroll.
                PlayerManager.Instance.ConsumeResourceValue(
                  PlayerResourceType.Power, -1 * clearCount * GameConfigManager.Instance.Config.tw_Power);

                InventoryManager.Instance.ChangeItemValue(
                    GameConfigManager.Instance.Config.tw_ItemClearFloorId,
                    -clearCount * GameConfigManager.Instance.Config.tw_Scroll
                );

            }
            else if (power < powerNeeded)
            {
                MessageBroker.Default.Publish(new OpenPopupOutOfResource(PlayerResourceType.Power));
            }
        }
    }

}
