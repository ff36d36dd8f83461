/*
 * Runs the tower floor panel. When a FloorClickEvent arrives, it records the floor, shows the main
 * button and hides the two clear buttons. The play button then checks, in order, attack chances,
 * inventory space, power and a non-empty tower team. After that it spends power and one chance,
 * fills the shared gameplay parameters and the ally and enemy party assets, and loads the Gameplay
 * scene. Subscriptions live only between OnEnable and OnDisable. currentFloor stays -1 until the
 * first click.
 */
using Common.Utilities;
using GameConfigs;
using GameEvent.Events;
using GameEvent.Events.Popup;
using Gameplay;
using Hero.Data;
using Hero.Manager;
using Inventory.Models;
using Managers.Inventory;
using MapSystem.Model;
using Scene_Main_Menu.Special_Shop.Data;
using System.Linq;
using Tower.Logic;
using Tower.UiControlder;
using Tower.UiControlder.ClearFloorUi;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Tower.UiControlder.ClearFloorUi
{
    public class ButtonClearUiManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject btnMain;
        [SerializeField]
        private GameObject btnClear1;
        [SerializeField]
        private GameObject btnClear2;
        [SerializeField]
        [Space(10)]
        private Button btnPlay;
        [SerializeField]
        private Text powerValueToPlay;
        [SerializeField]
        private GameplayParameters gameplayParameters;
        [SerializeField]
        private PartyDataGameplay partyAllyDataGameplay;
        [SerializeField]
        private PartyDataGameplay partyEnemyDataGameplay;
        /// <summary>
        /// Stays -1 until a FloorClickEvent arrives; OnButtonPlayClicked passes it to TowerManager
        /// unchecked.
        /// </summary>
        private int currentFloor = -1;
        /// <summary>
        /// Holds both message subscriptions and any pending one-frame timer. Clear in OnDisable
        /// disposes them but keeps the container usable for the next OnEnable.
        /// </summary>
        private CompositeDisposable disposable = new CompositeDisposable();

        private void OnEnable()
        {
            MessageBroker.Default.Receive<CloseBtnClearBtn>().Subscribe(OnCloseClearBtn).AddTo(disposable);
            MessageBroker.Default.Receive<FloorClickEvent>().Subscribe(OnFloorClicked).AddTo(disposable);
        }

        private void OnFloorClicked(FloorClickEvent floorClickEvent)
        {
            currentFloor = floorClickEvent.FloorId;
            btnMain.gameObject.SetActive(true);
            btnMain.GetComponent<ButtonClearFloorMain>().currentFloor = currentFloor;

            // The main button's Refresh runs one frame after it was activated and given the floor.
            // The timer is tied to disposable, so it is dropped if this object is disabled first.
            Observable.TimerFrame(1).Subscribe(l => { btnMain.GetComponent<ButtonClearFloorMain>().Refresh(); }).AddTo(disposable);
            btnClear1.SetActive(false);
            btnClear2.SetActive(false);
            Refresh();
        }

        /// <summary>
        /// Returns the panel to the main-button state and leaves currentFloor unchanged.
        /// </summary>
        private void OnCloseClearBtn(CloseBtnClearBtn closeBtnClearBtn)
        {
            btnMain.gameObject.SetActive(true);
            btnClear1.SetActive(false);
            btnClear2.SetActive(false);
        }

        private void Refresh()
        {
            // Shows the same tw_Power value that OnButtonPlayClicked charges per run.
            powerValueToPlay.text = string.Format("{0}", GameConfigManager.Instance.Config.tw_Power);
        }

        private void OnDisable()
        {
            disposable.Clear();
        }


        /// <summary>
        /// Each failed check returns before anything is spent, so power and chances change only on
        /// the path that loads the scene.
        /// </summary>
        public void OnButtonPlayClicked()
        {
            var chanceCanPlay = TowerManager.Instance.GetAtkChance(currentFloor);
            if (chanceCanPlay <= 0)
            {
                MessageBroker.Default.Publish(new OpenMessagePopupEvent("Out of chance"));
                return;
            }

            // A full bag stops the run without any popup from this method.
            bool isFullBag = InventoryManager.Instance.IsInventoryFull(1, true);
            if (isFullBag)
            {
                return;
            }

            var powerNeedToPlay = GameConfigManager.Instance.Config.tw_Power;

            if (PlayerData.PlayerManager.Instance.IsValueVaild(global::GameEvent.Events.PlayerResourceType.Power, powerNeedToPlay))
            {
                var heroDatabaseManager = Database.DatabaseManager.Instance.HeroDatabaseManager;
                var towerHeroIds = Database.DatabaseManager.Instance.HeroDatabaseManager.PlayerHeroData.GetTeam(TeamId.Tower);
                if (heroDatabaseManager.IsEmptyTeam(towerHeroIds))
                {
                    MessageBroker.Default.Publish(new OpenMessagePopupEvent("Your team is empty, setup your team before enter tower!"));
                    return;
                }

                // The cost is passed as a negative delta. For example, tw_Power 5 is sent as -5.
                // This happens only after the empty-team check has passed.
                PlayerData.PlayerManager.Instance.ConsumeResourceValue(global::GameEvent.Events.PlayerResourceType.Power, -powerNeedToPlay);

                TowerManager.Instance.DecreaseAttackChance(currentFloor);
                var itemDatabaseManager = Database.DatabaseManager.Instance.ItemDatabaseManager;
                var inventoryManager = InventoryManager.Instance;

                var floorData = TowerManager.Instance.GetFloorData(currentFloor);
                // One reward is rolled before the battle and stored as the win reward for this
                // run.
                var reward = floorData.GetRandomReward();
                var listHero = floorData.ListHero;

                // Clearing first keeps values from an earlier mode or floor from carrying into
                // this run.
                gameplayParameters.ClearData();
                gameplayParameters.GameMode = GameMode.DarkTower;
                gameplayParameters.FloorId = currentFloor;

                gameplayParameters.ExpCampainBonus = TowerManager.Instance.GetExpWinFoor(currentFloor);
                gameplayParameters.AddWinReward(new RewardAndGiftStruct()
                {
                    rewardID = reward.ItemId,
                    rewardValue = reward.ItemValue
                });

                gameplayParameters.gameplayBackground = GameplayBackground.Vocano;

                // Both parties are emptied before refilling, otherwise heroes from the previous
                // battle would remain in the lists.
                partyAllyDataGameplay.ClearData();
                partyEnemyDataGameplay.ClearData();

                foreach (var heroId in towerHeroIds)
                {
                    // Empty team slots hold HeroId.None and add no unit.
                    if (heroId == HeroId.None)
                        continue;
                    var listItem = inventoryManager.GetHeroItems(heroId).Values.ToList();
                    var heroInfomation = heroDatabaseManager.GetHeroOwn(heroId);
                    // Equipped items are attached to the owned hero before it is turned into a
                    // battle unit.
                    heroInfomation.HeroItems = listItem;
                    partyAllyDataGameplay.listHeroes.Add(heroDatabaseManager.ToHeroUnit(heroInfomation));
                }

                var factorFloor = floorData.Factor;
                foreach (var heroIntents in listHero)
                {
                    // Enemies are built from the floor's hero list and scaled by the floor factor
                    // when converted to units.
                    var fHero = heroDatabaseManager.GetHero(heroIntents.Id, heroIntents.HeroStar,
                        heroIntents.HeroLevel, itemDatabaseManager.GetItemList(heroIntents.HeroItem.ToArray()),
                        heroIntents.HeroSkillLevel);
                    partyEnemyDataGameplay.listHeroes.Add(heroDatabaseManager.ToHeroUnit(fHero, factorFloor));
                }

                // The entered floor is stored on TowerManager before the scene changes.
                TowerManager.Instance.currentFloorEnter = currentFloor;
                CommonComponents.Managers.StackSceneManager.Instance.LoadScene("Gameplay", true);
            }
            else
            {
                MessageBroker.Default.Publish(new OpenPopupOutOfResource(PlayerResourceType.Power));
            }
        }
    }
}
