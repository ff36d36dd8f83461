/*
 * Awake registers handlers on two buses, EventDispatcher listeners and UniRx MessageBroker
 * subscriptions, and OnDestroy removes both. Most handlers show their popup through
 * EventDispatcherPortal.ShowUIWithCoverEvent and then fill it from the event's data. Some handlers
 * only convert one event type into another and forward it, so several events share one handler.
 * ShowHeroSkill, ShowUnlockSpell and ShowHeroPowerUp are public and can also be called directly.
 */
using Common.Utilities;
using GameEvent;
using GameEvent.Events;
using GameEvent.Events.Common;
using GameEvent.Events.LuckySummonBox;
using GameEvent.Events.Popup;
using GameEvent.Events.Reward;
using GameEvent.Events.Hero;
using GameEvent.Events.Inventory;
using Database;
using LuckySummon.Ui;
using Popup;
using UniRx;
using UnityEngine;

namespace Common.UI.Popup
{
    /// <summary>
    /// Opens the menu's shared popups when their events arrive, on either event bus: out of resource, message,
    /// expand the inventory, the won items, the several rewards revealed one by one, a hero that joined, a
    /// hero's skill, the subscriptions and a special pack's contents.
    /// </summary>
    public class PopupManager : MonoBehaviour
    {
        /// <summary>
        /// Popup instances set in the Inspector; each handler shows one of them and fills it.
        /// </summary>
        [SerializeField] private PopupOutOfResource popupOutOfResource;
        [SerializeField] private MessagePopup messagePopup;
        [SerializeField] private PopupExpandInventory popupExpandInventory;
        [SerializeField] private PopupShowItemV1 popupShowItem;
        [SerializeField] private PopupShowMultilItem popupShowMultiItem;
        [SerializeField] private PopupShowHero popupShowHero;
        [SerializeField] private HeroSkillPopUp heroSkillPopup;
        [SerializeField] private Subscription.Ui.SubscriptionPanelManager subscriptionPanel;
        [SerializeField] private Scene_Main_Menu.Special_Shop.Special.SpecialItemDetailPanelUiHandler specialItemDetail;
        [SerializeField] private PopupUnlockSpell popupUnlockSpell;
        [SerializeField] private PopupHeroPowerUp popupHeroPowerUp;

        /// <summary>
        /// Kept from Awake so OnDestroy removes the listeners from the same dispatcher they were
        /// added to.
        /// </summary>
        private EventDispatcher _eventDispatcher;
        /// <summary>
        /// Holds every MessageBroker subscription made in Awake, so one Dispose in OnDestroy ends
        /// them all.
        /// </summary>
        private readonly CompositeDisposable _disposables = new CompositeDisposable();

        private void Awake()
        {
            _eventDispatcher = Singleton<EventDispatcher>.Instance;
            // Each listener added here has a matching RemoveListener in OnDestroy; a new listener
            // needs both, or the handler stays registered after this object is gone.
            _eventDispatcher.AddListener<OpenPopupOutOfResource>(OnOutOfResource);
            _eventDispatcher.AddListener<OutOfPlayerResourceValueEvent>(OnOutOfResourceValue);
            _eventDispatcher.AddListener<OpenMessagePopupEvent>(OnMessage);
            _eventDispatcher.AddListener<ShowMessagePopup>(OnShowMessage);
            _eventDispatcher.AddListener<OpenPopupExpandSlotEvent>(OnExpandSlot);
            _eventDispatcher.AddListener<ShowPopupHero>(OnShowHero);
            _eventDispatcher.AddListener<GameEvent.Events.Sidebar.IconHeroClickEvent>(OnIconHeroClick);
            // OpenPopupOutOfResource and OpenMessagePopupEvent are handled on both buses, so a
            // message sent on either opens the same popup; one sent on both runs the handler once
            // per bus.
            MessageBroker.Default.Receive<OpenPopupOutOfResource>().Subscribe(OnOutOfResource).AddTo(_disposables);
            MessageBroker.Default.Receive<OpenMessagePopupEvent>().Subscribe(OnMessage).AddTo(_disposables);
            MessageBroker.Default.Receive<OpenPopupShowRewardV1Event>().Subscribe(OnShowReward).AddTo(_disposables);
            MessageBroker.Default.Receive<OpenPopupMultilItem>().Subscribe(OnShowMultiReward).AddTo(_disposables);
            // The lambda unpacks the event into ShowHeroSkill's two parameters.
            MessageBroker.Default.Receive<SkillSelectEvent>().Subscribe(@event => ShowHeroSkill(@event.HeroId, @event.SkillId)).AddTo(_disposables);
            _eventDispatcher.AddListener<SkillUpgradeEvent>(OnSkillUpgrade);
            MessageBroker.Default.Receive<Subscription.Logic.ShowSubscriptionPanelEvent>()
                .Subscribe(@event => EventDispatcherPortal.ShowUIWithCoverEvent(subscriptionPanel.transform.rectTransform(), true)).AddTo(_disposables);
            MessageBroker.Default.Receive<GameEvent.Events.HeroShop.ShowPanelDetailItemSpecialEvent>().Subscribe(OnShowSpecialPack).AddTo(_disposables);
        }

        private void OnDestroy()
        {
            // Ends all MessageBroker subscriptions before the dispatcher listeners are removed.
            _disposables.Dispose();
            if (_eventDispatcher != null)
            {
                _eventDispatcher.RemoveListener<OpenPopupOutOfResource>(OnOutOfResource);
                _eventDispatcher.RemoveListener<OutOfPlayerResourceValueEvent>(OnOutOfResourceValue);
                _eventDispatcher.RemoveListener<OpenMessagePopupEvent>(OnMessage);
                _eventDispatcher.RemoveListener<ShowMessagePopup>(OnShowMessage);
                _eventDispatcher.RemoveListener<OpenPopupExpandSlotEvent>(OnExpandSlot);
                _eventDispatcher.RemoveListener<ShowPopupHero>(OnShowHero);
                _eventDispatcher.RemoveListener<GameEvent.Events.Sidebar.IconHeroClickEvent>(OnIconHeroClick);
                _eventDispatcher.RemoveListener<SkillUpgradeEvent>(OnSkillUpgrade);
            }
        }

        private void OnOutOfResource(OpenPopupOutOfResource @event)
        {
            popupOutOfResource.SetType(@event.ResourceType);
            // The resource type's enum name is passed as the format argument, e.g. Gem.
            popupOutOfResource.SetContent(string.Format(GameSettingManager.GetString("TextNotEnoughResource"), @event.ResourceType));
            // The confirm button is turned on at every opening, so the popup starts from the same
            // state whatever a previous call left.
            popupOutOfResource.BtnConfirm.gameObject.SetActive(true);
            // Gold, Gem, Stamina and Power keep the standard popup; every other resource type
            // calls ExceptionResourceType on it.
            switch (@event.ResourceType)
            {
                case PlayerResourceType.Gold:
                case PlayerResourceType.Gem:
                case PlayerResourceType.Stamina:
                case PlayerResourceType.Power:
                    break;
                default:
                    popupOutOfResource.ExceptionResourceType();
                    break;
            }
            EventDispatcherPortal.ShowUIWithCoverEvent(popupOutOfResource.transform.rectTransform(), true);
        }

        private void OnOutOfResourceValue(OutOfPlayerResourceValueEvent @event)
        {
            // Adapts the value event to the type-only handler; only its ResourceType is passed on.
            OnOutOfResource(new OpenPopupOutOfResource(@event.ResourceType));
        }

        private void OnMessage(OpenMessagePopupEvent @event)
        {
            // Unlike the other popups, this one is activated directly rather than through
            // ShowUIWithCoverEvent.
            messagePopup.gameObject.SetActive(true);
            messagePopup.TextContent = @event.Message;
        }

        private void OnShowMessage(ShowMessagePopup @event)
        {
            // Wraps the message in OpenMessagePopupEvent so both message events share one handler.
            OnMessage(new OpenMessagePopupEvent(@event.Message));
        }

        private void OnExpandSlot(OpenPopupExpandSlotEvent @event)
        {
            // The expand popup takes no data from the event; it is only shown.
            EventDispatcherPortal.ShowUIWithCoverEvent(popupExpandInventory.transform.rectTransform(), true);
        }

        private void OnShowReward(OpenPopupShowRewardV1Event @event)
        {
            EventDispatcherPortal.ShowUIWithCoverEvent(popupShowItem.transform.rectTransform(), true);
            // The item list must be set before Refresh draws it with the double-reward flag.
            popupShowItem.ItemIdList = @event.Items;
            popupShowItem.Refresh(@event.IsDoubleReward);
        }

        private void OnShowMultiReward(OpenPopupMultilItem @event)
        {
            EventDispatcherPortal.ShowUIWithCoverEvent(popupShowMultiItem.transform.rectTransform(), true);
            popupShowMultiItem.RewardItemList = @event.ItemList;
            // HideItems clears what a previous opening left before ShowNextItem reveals the first
            // reward of the new list.
            popupShowMultiItem.HideItems();
            popupShowMultiItem.ShowNextItem();
        }
    
        /// <summary>
        /// Shows a hero's skill at the level the player's hero has (the first level for a hero not owned).
        /// </summary>
        public void ShowHeroSkill(Hero.Data.HeroId heroId, int skillId)
        {
            var hero = Singleton<Hero.Manager.HeroManager>.Instance.GetHero(heroId);
            EventDispatcherPortal.ShowUIWithCoverEvent(heroSkillPopup.transform.rectTransform(), true);
            // Interactable is reset to true on every opening.
            heroSkillPopup.Interactable = true;
            // SkillLevels is indexed by skillId, so for an owned hero skillId must be a valid
            // index into that list.
            heroSkillPopup.RefreshUi(heroId, skillId, hero == null ? 0 : hero.SkillLevels[skillId]);
        }

        /// <summary>
        /// Shows the cost of unlocking a spell, which the popup's button then spends.
        /// </summary>
        public void ShowUnlockSpell(Gameplay.SpellType spellType)
        {
            EventDispatcherPortal.ShowUIWithCoverEvent(popupUnlockSpell.transform.rectTransform(), true);
            // Refresh fills the popup after it is shown, from the spell type alone.
            popupUnlockSpell.Refresh(spellType);
        }

        /// <summary>
        /// Shows the star power-up of one of the player's heroes.
        /// </summary>
        public void ShowHeroPowerUp(Hero.Data.HeroId heroId)
        {
            EventDispatcherPortal.ShowUIWithCoverEvent(popupHeroPowerUp.transform.rectTransform(), true);
            // Only the hero id is passed; the popup looks up the rest itself in Refresh.
            popupHeroPowerUp.Refresh(heroId);
        }

        private void OnSkillUpgrade(SkillUpgradeEvent @event)
        {
            // A skill upgrade reopens the skill popup, so it shows the skill's new level read from
            // the player's hero.
            ShowHeroSkill(@event.HeroId, @event.SkillId);
        }

        private void OnShowSpecialPack(GameEvent.Events.HeroShop.ShowPanelDetailItemSpecialEvent @event)
        {
            EventDispatcherPortal.ShowUIWithCoverEvent(specialItemDetail.transform.rectTransform(), true);
            // The pack carried by the event is handed over unchanged for the panel to draw.
            specialItemDetail.Refresh(@event.Pack);
        }

        private void OnShowHero(ShowPopupHero @event)
        {
            // The hero is built from id, star and level by the hero database and set before
            // Refresh reads it.
            popupShowHero.Hero = Singleton<DatabaseManager>.Instance.HeroDatabaseManager.GetHero(@event.HeroId, @event.Star, @event.Level);
            EventDispatcherPortal.ShowUIWithCoverEvent(popupShowHero.transform.rectTransform(), true);
            popupShowHero.Refresh();
        }

        private void OnIconHeroClick(GameEvent.Events.Sidebar.IconHeroClickEvent @event)
        {
            // Clicks without IsShowDetail are ignored here.
            if (@event.IsShowDetail)
            {
                // The clicked hero's id, star and level are copied into a ShowPopupHero event, so
                // the same handler builds the popup.
                OnShowHero(new ShowPopupHero(@event.Hero.HeroId, @event.Hero.HeroStar, @event.Hero.HeroLevel));
            }
        }
    }
}
