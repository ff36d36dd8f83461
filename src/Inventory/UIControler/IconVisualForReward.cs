/*
 * Draws one reward icon for an item, hero, creep or spell. It switches between an item layout and
 * a hero layout and fills sprites, counts and stars from database managers fetched lazily from
 * DatabaseManager.Instance. The reward-type overload decodes a type, id and count triple and
 * routes it to the matching ShowIcon. The item and hero overloads also record the shown Item or
 * Hero. Star bars and the item glow are set one frame later through UniRx timers held in a
 * CompositeDisposable that OnDisable clears. RewardIconClickEvent carries a clicked icon's item,
 * hero and slot.
 */
using Common;
using Common.Analytics;
using Common.UI.BuffScrollView;
using Database.Socket;
using GameEvent;
using GameEvent.Events.Common;
using Hero.Data;
using Hero.Manager;
using Hero.Models;
using Hero.UI_Controler;
using Inventory.Datafile;
using Inventory.LogicManger;
using Managers.Inventory;
using Models.Inventory;
using Spine.Unity;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Inventory.UIControler
{
    public class IconVisualForReward : MonoBehaviour
    {
        [SerializeField] private Image iconFragment;
        [SerializeField] private Image itemIcon;
        [SerializeField] private Image itemBackGround;
        [SerializeField] private Text itemValueText;
        [SerializeField] private Text itemExpValueText;
        [SerializeField] private HeroStarManager starbarManager;
        [SerializeField] private GameObject itemVisualObj;
        [SerializeField] private GameObject heroIconVisual;

        [Header("Hero Visual")]

        [Space(10), SerializeField] private Image heroIconBg;
        [SerializeField] private Image heroIcon;
        [SerializeField] private Image levelBg;
        [SerializeField] private Text levelText;
        [SerializeField] private HeroStarManager heroStar;

        [Space(10)]
        [SerializeField] private GameObject effectObject;
        [SerializeField] private SkeletonGraphic effect;
        [SerializeField] private GameObject objTextExp;
        [SerializeField] private GameObject objSlotBg;


        /// <summary>
        /// Each manager is cached the first time an overload that needs it runs, and stays null
        /// until then.
        /// </summary>
        private ItemDatabaseManager itemDatabaseManager;
        private CreepSystem.Manager.CreepDatabaseManager creepDatabaseManager;
        private HeroDatabaseManager heroDatabaseManager;
        private PlayerData.PlayerDatabaseManager playerDatabaseManager;

        /// <summary>
        /// The item overloads set Hero to None, and the hero overload sets Item to null. Spell and
        /// creep icons leave both fields as they were.
        /// </summary>
        protected Models.BaseItem Item;
        protected HeroId Hero;
        /// <summary>
        /// Holds the one-frame timers and the next-reward timer. Clearing it in OnDisable drops
        /// callbacks that have not fired yet.
        /// </summary>
        protected CompositeDisposable disposable = new CompositeDisposable();

        public Models.BaseItem ItemData
        {
            get => Item;
            set => Item = value;
        }
        public HeroId HeroId { get => Hero; set => Hero = value; }

        private void OnEnable()
        {

        }

        private void OnDisable()
        {
            disposable.Clear();
        }

        public void ShowIcon(GameRewardType rewardType, int rewardID, int count)
        {
            switch (rewardType)
            {
                case GameRewardType.None:
                    break;
                case GameRewardType.Item:
                    ShowIcon(rewardID, count);
                    break;
                case GameRewardType.Hero:
                    // Hero rewards pack star and level into count as star = count/100 and level =
                    // count%100. For example, 512 gives star 5 and level 12.
                    ShowIcon(((HeroId)rewardID), count/100, count%100);
                    break;
                case GameRewardType.Creep:
                    ShowIcon(((CreepSystem.Models.CreepId)rewardID));
                    break;
                case GameRewardType.Spell:
                    ShowIcon((Gameplay.SpellType)rewardID);
                    break;
                default:
                    break;
            }
        }

        public void ShowIcon(Scene_Main_Menu.Special_Shop.Data.ItemIdWithvalue itemData)
        {
            ShowIcon(itemData.ItemId, itemData.ItemValue);
        }

        public void ShowIcon(int itemId,int itemValue)
        {
            if (itemDatabaseManager == null)
            {
                itemDatabaseManager = Database.DatabaseManager.Instance.ItemDatabaseManager;
            }
            // If the lookup returns null, the next overload returns without changing the display.
            Models.BaseItem item = itemDatabaseManager.GetItemById(itemId);
            ShowIcon(item, itemValue);
        }

        public void ShowIcon(Models.BaseItem item, int value = 0)
        {

            // A null item leaves the current display and the stored Item and Hero untouched.
            if (item == null)
                return;
            Item = item;
            Hero = HeroId.None;
            if (itemDatabaseManager == null)
            {
                itemDatabaseManager = Database.DatabaseManager.Instance.ItemDatabaseManager;
            }

            ItemVisual itemVisual = itemDatabaseManager.GetItemVisual(item.ItemId);

            Models.ItemType type = item.Type;

            itemVisualObj.SetActive(true);
            heroIconVisual.SetActive(false);
            // The fragment overlay is shown for Fragment items, and for HeroFragmentItem items
            // except id 6011.
            iconFragment.gameObject.SetActive(type == Models.ItemType.Fragment || (type == Models.ItemType.HeroFragmentItem && item.ItemId != 6011));
            itemBackGround.gameObject.SetActive(true);
            // The background object stays active, but its Image is drawn only for NormalItem. The
            // border sprite is still chosen by star.
            itemBackGround.enabled = type == Models.ItemType.NormalItem;
            itemBackGround.sprite = itemDatabaseManager.GetItemBorder(item.ItemStar);

            starbarManager.gameObject.SetActive(type == Models.ItemType.NormalItem || type == Models.ItemType.HeroFragmentItem);
            starbarManager.SetStar(item.ItemStar);
            objTextExp.SetActive(type == Models.ItemType.HeroExpItem);
            objSlotBg.SetActive(true);

            itemIcon.sprite = itemVisual.Icon;
            itemValueText.text = CommonStaticFields.NumberToString(value);
            // A value of 0, which is the default, hides the count text.
            itemValueText.gameObject.SetActive(value > 0);

            // The glow is applied one frame later with the captured item. If ShowIcon runs again
            // before then, both timers fire in order and the later item's glow wins.
            Observable.TimerFrame(1).Subscribe(l => { HanlerItemEffect(item); }).AddTo(disposable);

            switch (type)
            {
                case Models.ItemType.Fragment:
                    iconFragment.sprite = itemDatabaseManager.GetFragmentBg(item.ItemStar);
                    iconFragment.enabled = true;
                    break;
                case Models.ItemType.HeroExpItem:
                    // Items typed HeroExpItem must be ExpItem instances for this cast.
                    itemExpValueText.text = (((ExpItem)item).ExpValue) + string.Empty;
                    break;
                case Models.ItemType.HeroFragmentItem:
                    iconFragment.sprite = itemDatabaseManager.GetHeroFragmentBgSprite();
                    iconFragment.enabled = true;
                    break;
                default:
                    iconFragment.enabled = false;
                    break;
            }
        }
        /// <summary>
        /// The count reads owned/required, green when owned meets the requirement and red
        /// otherwise. For example, 3/5 is red and 5/5 is green. The item must not be null, since
        /// its ItemValue is read after ShowIcon.
        /// </summary>
        public void ShowMaterialIcon(Models.BaseItem item, int requireNumber = 0)
        {
            ShowIcon(item);
            int currentNumberItem = item.ItemValue;
            itemValueText.gameObject.SetActive(true);

            itemValueText.text = $"{currentNumberItem}/{requireNumber}";
            itemValueText.color = currentNumberItem >= requireNumber ? Color.green : Color.red;
        }

        public void ShowIcon(MinimalHeroData heroData)
        {
            ShowIcon(heroData.id, heroData.star, heroData.level);
        }

        /// <summary>
        /// Switches to the hero layout. The star value picks both the background sprite and the
        /// level-border sprite, and the star bar is set one frame later.
        /// </summary>
        public void ShowIcon(HeroId heroid, int star = 1, int level = 1)
        {
            Hero = heroid;
            Item = null;
            if (heroDatabaseManager == null)
            {
                heroDatabaseManager = Database.DatabaseManager.Instance.HeroDatabaseManager;
            }
            HeroVisual heroVisual = heroDatabaseManager.GetHeroVisual(heroid);
            Sprite heroBg = heroDatabaseManager.GetHeroIconBg(star);

            Sprite levelbg = heroDatabaseManager.GetLevelBorder(star);

            itemVisualObj.SetActive(false);
            heroIconVisual.SetActive(true);
            heroIconBg.sprite = heroBg;
            heroIcon.sprite = heroVisual.HeroIcon;
            levelBg.sprite = levelbg;

            Observable.TimerFrame(1).Subscribe((l) => { heroStar.SetStar(star); }).AddTo(disposable);

            levelText.text = $"Lv.{level}";
        }

        /// <summary>
        /// Spell and creep icons hide every item extra: stars, counts, fragment overlay, slot
        /// background, exp label and glow. Only the icon sprite is shown.
        /// </summary>
        public void ShowIcon(Gameplay.SpellType spellType)
        {
            if (playerDatabaseManager == null)
                playerDatabaseManager = Database.DatabaseManager.Instance.PlayerDatabaseManager;
            itemVisualObj.SetActive(true);
            heroIconVisual.SetActive(false);
            iconFragment.gameObject.SetActive(false);
            itemBackGround.enabled = false;
            starbarManager.gameObject.SetActive(false);
            itemExpValueText.gameObject.SetActive(false);
            itemValueText.gameObject.SetActive(false);
            objSlotBg.SetActive(false);
            objTextExp.SetActive(false);
            var value = playerDatabaseManager.GetSpellData(spellType);

            itemIcon.sprite = value.spellIcon;
            if (effectObject!=null)
                effectObject.SetActive(false);
        }
        /// <summary>
        /// Uses the same stripped layout as the spell icon, with the sprite taken from the creep
        /// visual.
        /// </summary>
        public void ShowIcon(CreepSystem.Models.CreepId creepId)
        {
            if (creepDatabaseManager==null)
            {
                creepDatabaseManager = Database.DatabaseManager.Instance.CreepDatabaseManager;
            }
            itemVisualObj.SetActive(true);
            heroIconVisual.SetActive(false);
            iconFragment.gameObject.SetActive(false);
            itemBackGround.enabled = false;
            starbarManager.gameObject.SetActive(false);
            itemExpValueText.gameObject.SetActive(false);
            itemValueText.gameObject.SetActive(false);
            objSlotBg.SetActive(false);
            objTextExp.SetActive(false);
            var value = creepDatabaseManager.GetCreepVisual(creepId);

            itemIcon.sprite = value.Icon;
            if (effectObject != null)
                effectObject.SetActive(false);
        }
        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        /// <summary>
        /// The glow object shows only for items of 4 or more stars that are not ExpItem. At 4 or
        /// more stars, the looping animation named star plus "sao" is set on track 0, for example
        /// "5sao" for 5 stars. Its trackTime comes from GameSingleton's ItemFxTimeAnchor instead of
        /// starting at zero.
        /// </summary>
        public void HanlerItemEffect(Models.BaseItem item)
        {
            if (effectObject!=null)
            {
                effectObject.SetActive(item.ItemStar >= 4 && !(item is ExpItem));

                if (item.ItemStar >= 4)
                {
                    string idle = item.ItemStar + "sao";
                    // The animation is skipped when the skeleton has no AnimationState.
                    if (effect.AnimationState != null)
                        effect.AnimationState.SetAnimation(0, idle, true).trackTime=GameSingleton.Instance.ItemFxTimeAnchor.GetAnimationTime();
                }
            }           
        }

        public void OnItemDisplayed()
        {
            
            // Publishes GoNextRewardItem 0.1 seconds after the call. If the icon is disabled
            // first, the timer is dropped and nothing is published.
            Observable.Timer(System.TimeSpan.FromSeconds(0.1f)).Subscribe((l) =>
            {
                MessageBroker.Default.Publish(new GameEvent.Events.Common.GoNextRewardItem());
            }).AddTo(disposable);
        }
    }


    /// <summary>
    /// Carries the clicked icon's shown item (or null), hero (or None) and slot index.
    /// </summary>
    public class RewardIconClickEvent
    {
        public Models.BaseItem Item;
        public HeroId Hero;
        public int itemSlot;
        public RewardIconClickEvent(Models.BaseItem item, HeroId hero, int itemSlot)
        {
            Item = item;
            Hero = hero;
            this.itemSlot = itemSlot;
        }
    }
}
