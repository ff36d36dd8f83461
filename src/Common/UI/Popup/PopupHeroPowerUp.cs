/*
 * Panel for raising a hero by one star. Refresh(heroId) has to run before the power-up button is
 * used, because it stores the hero id that UpgradeHero reads. For a hero at HERO_LEVEL_MAX and
 * below HERO_STAR_MAX, Refresh fills the current and next-star icons and the gold, optional gem
 * and optional fragment costs for the current star, and enables the button only when the player
 * holds every cost. UpgradeHero hides the panel, re-checks fragments and costs against live data,
 * then asks HeroManager to upgrade and dispatches HeroUpgradeEvent.
 */
using Hero.Data;
using Hero.Manager;
using Hero.Models;
using Hero.UI_Controler;
using Common.Utilities;
using Database;
using GameConfigs;
using GameEvent;
using GameEvent.Events.Hero;
using GameEvent.Events.Popup;
using Managers.Inventory;
using PlayerData;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Assets.Scripts.Hero.Data;

namespace Common.UI.Popup
{
    using Scene_Main_Menu.Special_Shop.Data;

    public class PopupHeroPowerUp : MonoBehaviour
    {
        [SerializeField] private Button btnClose;
        [SerializeField] private Button btnPowerUp;
        [SerializeField] private HeroIconUi currentHeroIcon;
        [SerializeField] private HeroIconUi nextStarHeroIcon;
        [SerializeField] private ShowResourceValue goldValue;
        [SerializeField] private ShowResourceValue gemValue;
        [SerializeField] private ShowResourceValue heroFragmentValue;

        private HeroManager heroManager;
        private HeroDatabaseManager heroDatabaseManager;
        private EventDispatcher eventDispatcher;
        /// <summary>
        /// Assigned only in Refresh; UpgradeHero depends on it.
        /// </summary>
        private HeroId heroId;

        private void Awake()
        {
            heroManager = Singleton<HeroManager>.Instance;
            heroDatabaseManager = Singleton<DatabaseManager>.Instance.HeroDatabaseManager;
            eventDispatcher = Singleton<EventDispatcher>.Instance;
            
            btnClose.onClick.AddListener(() =>
            {
                eventDispatcher.Dispatch(new ShowUIWithCoverEvent(transform.rectTransform(), false, true));
            });

            btnPowerUp.onClick.AddListener(UpgradeHero);
        }

        private void UpgradeHero()
        {
            // The panel is hidden before any check, so it also closes when the upgrade is refused.
            eventDispatcher.Dispatch(new ShowUIWithCoverEvent(transform.rectTransform(), false, true));

            var heroInfo = heroManager.GetHero(heroId).GetCopy();
            var upgradeData = heroDatabaseManager.GetupgradeData(heroInfo.HeroStar);

            var heroFragmentPair = upgradeData.HeroFragmentValue;
            // Fragments are checked only when the upgrade data defines a positive amount; a
            // shortfall publishes a message popup and returns before the resource check.
            if (heroFragmentPair != null && heroFragmentPair.ItemValue > 0)
            {
                var heroFragmentOwn = Singleton<InventoryManager>.Instance.GetHeroFragementValue();
                if (heroFragmentOwn < heroFragmentPair.ItemValue)
                {
                    MessageBroker.Default.Publish(new GameEvent.Events.Popup.OpenMessagePopupEvent("Need more Hero Fragment"));
                    return;
                }
            }
            // When the cost list is not met, nothing happens beyond the panel having closed.
            if (Singleton<PlayerManager>.Instance.IsValueVaild(upgradeData.UpgradeCostList))
            {
                heroManager.UpgradeHero(heroId, upgradeData);
                eventDispatcher.Dispatch(new HeroUpgradeEvent(heroId));
            }
        }

        public void Refresh(HeroId heroId)
        {
            // Looked up lazily because Refresh can be called before this object's Awake has run,
            // for example while it is still inactive.
            if (heroManager == null)
                heroManager = Singleton<HeroManager>.Instance;
            var heroTemp = heroManager.GetHero(heroId);
            var heroInfo = heroTemp.GetCopy();
            this.heroId = heroInfo.HeroId;

            if (heroDatabaseManager == null)
                heroDatabaseManager = Singleton<DatabaseManager>.Instance.HeroDatabaseManager;

            // The panel is filled only for a hero at max level and below max star; otherwise it
            // keeps its previous contents and the power-up button stays off.
            btnPowerUp.interactable = false;
            if (heroInfo.HeroLevel == Singleton<GameConfigManager>.Instance.GetValue().HERO_LEVEL_MAX &&
                heroInfo.HeroStar < Singleton<GameConfigManager>.Instance.GetValue().HERO_STAR_MAX)
            {
                // The preview uses the hero's data at the next star and level 1.
                var heroNextStar = heroDatabaseManager.GetHero(heroId, heroInfo.HeroStar + 1, 1);

                currentHeroIcon.Hero = heroInfo;
                currentHeroIcon.Refresh(heroDatabaseManager.HeroVisualsDataBase[heroId].HeroIcon, heroDatabaseManager.GetHeroIconBg(heroInfo.HeroStar), heroDatabaseManager.GetLevelBorder(heroInfo.HeroStar));
                nextStarHeroIcon.Hero = heroNextStar;
                nextStarHeroIcon.Refresh(heroDatabaseManager.HeroVisualsDataBase[heroId].HeroIcon, heroDatabaseManager.GetHeroIconBg(heroInfo.HeroStar + 1), heroDatabaseManager.GetLevelBorder(heroInfo.HeroStar + 1));

                var upgradeData = heroDatabaseManager.GetupgradeData(heroInfo.HeroStar);

                // The first cost entry is shown as gold; a second entry, present only when the
                // list has exactly two items, is shown as gems.
                goldValue.SetValue(upgradeData.UpgradeCostList[0]);
                var heroValue = upgradeData.HeroFragmentValue;
                heroFragmentValue.gameObject.SetActive(heroValue != null && heroValue.ItemValue > 0);
                if (heroValue != null && heroValue.ItemValue > 0)
                    heroFragmentValue.SetValue(upgradeData.HeroFragmentValue);
                gemValue.gameObject.SetActive(upgradeData.UpgradeCostList.Count == 2);
                if (upgradeData.UpgradeCostList.Count == 2)
                    gemValue.SetValue(upgradeData.UpgradeCostList[1]);
                // This reflects affordability at refresh time only, which is why UpgradeHero
                // checks again on click.
                btnPowerUp.interactable = Singleton<PlayerManager>.Instance.IsValueVaild(upgradeData.UpgradeCostList);
            }
        }
    }
}
