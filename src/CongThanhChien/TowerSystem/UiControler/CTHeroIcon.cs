/*
 * Shows one hero as a selectable icon for the TeamId.CongThanhChien team and toggles its
 * membership when tapped. Awake registers a QuickTap listener. On a tap it removes the hero from
 * that team if it is in it. Otherwise it adds the hero when SetActive(true) was last called, or
 * publishes a message popup. Either way it then calls Refresh. Refresh lazily fetches the hero
 * database manager and CTManager singletons, so it must run once before a tap or OnIconClicked,
 * which read heroDatabaseManager without fetching it. It then redraws the icon, background, level,
 * stars, team mark and life images from the stored hero data and play counts.
 */
using System.Collections.Generic;
using Common.Utilities;
using Database;
using Hero.Manager;
using Hero.Models;
using Hero.UI_Controler;
using UnityEngine.Events;

namespace CongThanhChien.TowerSystem.UiControler
{
    using HedgehogTeam.EasyTouch;
    using CommonComponents.UIControler_V2;
    using Inventory.Models;
    using GameEvent;
    using GameEvent.Events.Popup;
    using GameEvent.Events.Sidebar;
    using Hero.Data;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    public class CTHeroIcon : MonoBehaviour
    {
        [SerializeField] private Image          heroIcon;
        [SerializeField] private Image          heroIconBg;
        [SerializeField] private HeroStarManager starUi;
        
        [SerializeField] private Text           heroLevelText; 
        [SerializeField] private Image          heroLevelTextBg;
        
        [SerializeField] private GameObject     heroInTeamMark;
        
        [Space(10), Header("Life ui")]
        [SerializeField] private Sprite         lifeOn;
        [SerializeField] private Sprite         lifeOff;
        [SerializeField] private List<Image>    lifeUiList;
        
        [Space(10), Header("Click Handler")] 
        [SerializeField] private QuickTap tapHandler;

        [Space(10), Header("Public components")]
        public HeroId heroId;
        public RectTransform heroSelectedMark;

        private HeroDatabaseManager heroDatabaseManager;
        /// <summary>
        /// Cached by Refresh; the tap handler branches on this cached value instead of querying the
        /// team again.
        /// </summary>
        private bool                _isInTeam;
        private CTManager _ctManager;
        /// <summary>
        /// Written only through SetActive and false by default, so until it is set to true a tap on
        /// a hero outside the team shows the rest popup instead of adding it.
        /// </summary>
        private bool isActive;

        private void Awake()
        {
            tapHandler.onTap.AddListener(OnIconDoubleTap);
        }

        public void SetActive(bool active)
        {
            isActive = active;
        }

        private void OnIconDoubleTap(Gesture arg0)
        {
            if(_isInTeam)
            {
                heroDatabaseManager.RemoveHeroFromBossTeam(TeamId.CongThanhChien, heroId, true, false);
            }
            else
            {
                if(isActive)
                {
                    heroDatabaseManager.SetHeroToBossTeam(TeamId.CongThanhChien, heroId);
                }
                else
                {
                    MessageBroker.Default.Publish(new OpenMessagePopupEvent("This hero needs a break, try again tomorrow!"));
                }
            }
            
            // Runs after every branch so the team mark and the cached _isInTeam follow a change;
            // it also runs after the popup branch, where nothing changed.
            Refresh();
        }

        public void OnIconClicked()
        {
            // Sends two notifications: a UniRx message carrying only the id, and an
            // EventDispatcher event carrying the full hero record fetched from the database
            // manager.
            MessageBroker.Default.Publish(new CTEventIconHeroClicked(heroId));
            EventDispatcher.Instance.Dispatch(new IconHeroClickEvent(heroDatabaseManager.GetHero(heroId),
                                                                     true));
        }

        public void Refresh()
        {
            if(heroDatabaseManager == null)
            {
                heroDatabaseManager = Singleton<DatabaseManager>.Instance.HeroDatabaseManager;
            }

            if(_ctManager == null)
            {
                _ctManager = Singleton<CTManager>.Instance;
            }
            // The in-team flag is read here before the visuals so the tap handler sees the current
            // membership.
            _isInTeam = heroDatabaseManager.IsHeroInTeam(TeamId.CongThanhChien, heroId);
            heroInTeamMark.SetActive(_isInTeam);
            
            var heroVisual = heroDatabaseManager.GetHeroVisual(heroId);
            var heroOwn    = heroDatabaseManager.GetHeroOwn(heroId);

            heroIcon.sprite         = heroVisual.HeroIcon;
            heroIconBg.sprite       = heroDatabaseManager.GetHeroIconBg(heroOwn.HeroStar);
            heroLevelText.text      = $"{heroOwn.HeroLevel}";
            heroLevelTextBg.sprite  = heroDatabaseManager.GetLevelBorder(heroOwn.HeroStar);
            starUi.SetStar(heroOwn.HeroStar);
            
            var currentPlayApVal = _ctManager.GetHeroPlayCount(heroId);
            var currentPlayCount = _ctManager.GetDatabase().HeroPlayCount;
            for(var i = 0; i < lifeUiList.Count; i++)
            {
                // A life image turns off once its index plus the value from GetHeroPlayCount
                // reaches HeroPlayCount. With HeroPlayCount 3, a value of 1 and three images,
                // indices 0 and 1 stay on and index 2 turns off.
                lifeUiList[i].sprite = i + currentPlayApVal >= currentPlayCount ? lifeOff : lifeOn;
            }
        }
    }
}
