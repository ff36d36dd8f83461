/*
 * Runs the CongThanhChien map screen. It creates one map icon per map entry, places each at a
 * fixed anchor, and opens the prepare panel when an icon is clicked. Awake builds the icons once.
 * Each OnEnable subscribes to map-icon click messages, asks CTManager to run its time-based resets
 * of hero play counts and the shop, redraws the icons and then rebuilds the team. OnDisable clears
 * the subscription so enabling the screen again does not subscribe twice.
 */
using System.Collections.Generic;
using Common.Utilities;
using CommonComponents.Managers;
using Database;
using Extensions;
using GameEvent;
using Hero.Manager;
using UIControlder;
using UniRx;
using UnityEngine;

namespace CongThanhChien.TowerSystem.UiControler
{
    public class CTSceneContronler : MonoBehaviour
    {
        [SerializeField] private RectTransform       mapIconParent;
        [SerializeField] private List<RectTransform> positionIconMapList;
        [SerializeField] private GameObject          mapIconPrefab;
        [Space(10)]
        [SerializeField] private CTPreparePanelUi    preparePanelUi;
        [Space(10)]
        [SerializeField] private RectTransform       shopRectTransform;
        
        private List<CTMapItemUi>    iconMapList;
        private CTManager            ctManager;
        private CompositeDisposable  disposable;

        private void Awake()
        {
            ctManager  = Singleton<CTManager>.Instance;
            disposable = new CompositeDisposable();
            
            InitMapIcon();
        }

        private void Start() { }

        private void OnEnable()
        {
            MessageBroker.Default.Receive<CTEventMapIconClicked>().Subscribe(OnMapIconClicked).AddTo(disposable);
            ctManager.CheckTimeAndResetHeroPlayCount();
            ctManager.CheckTimeNResetShop();
            Refresh();
            ValidateTeam();
        }

        private void OnDisable()
        {
            disposable.Clear();
        }

        private void OnMapIconClicked(CTEventMapIconClicked  @event)
        {
            // mapId is set before the panel is shown and refreshed because RefreshUi reads it.
            preparePanelUi.mapId = @event.mapId;
            EventDispatcherPortal.ShowUIWithCoverEvent(preparePanelUi.transform.rectTransform(), true, true, 230);
            preparePanelUi.RefreshUi();
        }

        public void Refresh()
        {
            RefreshMapIcon();
        }

        #region Private method

        private void InitMapIcon()
        {
            var mapData    = ctManager.GetMapDataList();
            var mapDataCount = mapData.Count;
            // Existing icons are kept so only the missing ones are created below.
            if(iconMapList == null)
            {
                iconMapList = new List<CTMapItemUi>();
            }
            var currentMapItemCount = iconMapList.Count;
            if(currentMapItemCount < mapDataCount)
            {
                // Fills in the icons missing between the current count and the map count, for
                // example three new icons when there are 5 maps and 2 icons.
                TrashMan.AddMissingItemToList(currentMapItemCount, mapDataCount, mapIconPrefab
                                            , mapIconParent
                                            ,out List<CTMapItemUi> newHeroUiItemList
                                            , Vector3.one);
                
                iconMapList.AddRange(newHeroUiItemList);
            }
            
            // Each icon's MapId is its list index, and positionIconMapList needs at least as many
            // entries as there are icons or the indexing throws.
            for(var i =0; i< iconMapList.Count;i++)
            {
                iconMapList[i].MapId = i;
                iconMapList[i].transform.rectTransform().SetParentAndResetTransform(positionIconMapList[i]);
            }
        }

        /// <summary>
        /// Removes team members that fail the play count check, then tries to add every owned hero
        /// that passes and is not already in the team.
        /// </summary>
        private void ValidateTeam()
        {
            var heroDatabaseManager = Singleton<DatabaseManager>.Instance.HeroDatabaseManager;
            var currentTeam = heroDatabaseManager.GetTeam(TeamId.CongThanhChien);
            // The eligible heroes are collected before any removal happens.
            var currentHeroList = heroDatabaseManager.GetAllHerOwn().FindAll(hero => ctManager.IsHeroPlayCountVail(hero.HeroId));
            
            foreach(var heroId in currentTeam)
            {
                if(!ctManager.IsHeroPlayCountVail(heroId))
                {
                    heroDatabaseManager.RemoveHeroFromBossTeam(TeamId.CongThanhChien, heroId, false, true);
                }
            }

            if(currentHeroList != null && currentHeroList.Count > 0)
            {
                foreach(var hero in currentHeroList)
                {
                    if(!currentTeam.Contains(hero.HeroId))
                    {
                        heroDatabaseManager.SetHeroToBossTeam(TeamId.CongThanhChien, hero.HeroId);
                    }
                }
            }
        }
        
        private void RefreshMapIcon()
        {
            // Each icon decides its own look from the id of the last unlocked map.
            var currentMapLocked = ctManager.GetIdLastMapUnlocked();

            foreach(var mapIcon in iconMapList)
            {
                mapIcon.RefreshUi(currentMapLocked);
            }
        }

        #endregion

        #region Button's onclick event

        public void ShowShop()
        {
            EventDispatcherPortal.ShowUIWithCoverEvent(shopRectTransform, true, true, 230);
        }
        #endregion
    }
}
