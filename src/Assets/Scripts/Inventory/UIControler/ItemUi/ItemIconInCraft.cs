/*
 * A clickable icon for one crafting slot. A click publishes the slot's current item, hero and slot
 * index on the global UniRx message broker, then shows the selection border that matches what the
 * slot holds. For hero slots it also writes owned against needed fragments. The slot index is
 * assigned from outside and is sent unchanged in both events. ClearBorder hides both borders.
 */
using Common;
using Common.UI.BuffScrollView;
using Common.Utilities;
using Database.Socket;
using GameEvent;
using GameEvent.Events.Common;
using Hero.Data;
using Hero.Manager;
using Hero.Models;
using Hero.UI_Controler;
using Inventory.LogicManger;
using Managers.Inventory;
using Models.Inventory;
using Spine.Unity;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Inventory.UIControler.ItemUi
{
    public class ItemIconInCraft : IconClickable
    {
        [SerializeField] public GameObject notifiObj;
        [SerializeField] private RectTransform borderItemSelected;
        [SerializeField] private RectTransform borderHeroSelected;
        [SerializeField] private Text fragmentValueText;
        [HideInInspector]
        public int slot;

        private void Awake()
        {
            // Wired in Awake, which runs once per instance, so the click handler is added a single
            // time.
            button.onClick.AddListener(OnItemClick);
        }

        public void OnItemClick()
        {
            MessageBroker.Default.Publish(new global::Inventory.UIControler.RewardIconClickEvent(Item, Hero, slot));
            MessageBroker.Default.Publish(new IconRewardForcus(slot));

            // A slot holding an item shows the item border and a slot holding a hero shows the
            // hero border. A slot with both shows both, and an empty slot shows neither.
            borderItemSelected.gameObject.SetActive(Item != null);
            borderHeroSelected.gameObject.SetActive(Hero != HeroId.None);

            // Position, scale and size are reset on every click, so both borders end up centred
            // and at fixed sizes: 114 for items and 110 for heroes.
            borderItemSelected.anchoredPosition3D = Vector3.zero;
            borderItemSelected.localScale = Vector3.one;
            borderItemSelected.localPosition = Vector3.zero;
            borderItemSelected.sizeDelta = new Vector2(114, 114);


            borderHeroSelected.anchoredPosition3D = Vector3.zero;
            borderHeroSelected.localScale = Vector3.one;
            borderHeroSelected.localPosition = Vector3.zero;
            borderHeroSelected.sizeDelta = new Vector2(110, 110);
        }

        /// <summary>
        /// The owned count comes from InventoryManager and does not depend on heroid. For example,
        /// 12 owned with fragNeeded 30 reads "12/30". Omitting fragNeeded gives a ratio against
        /// 9999.
        /// </summary>
        public void ShowHeroIcon(HeroId heroid, int star = 1, int level = 1, int fragNeeded = 9999)
        {
            ShowIcon(heroid, star, level);

            InventoryManager inventoryManager = Singleton<InventoryManager>.Instance;
            int fragmentAvailable = inventoryManager.GetHeroFragementValue();

            fragmentValueText.text = $"{fragmentAvailable}/{fragNeeded}";
        }

        public void ClearBorder()
        {
            borderHeroSelected.gameObject.SetActive(false);
            borderItemSelected.gameObject.SetActive(false);
        }
    }
}
