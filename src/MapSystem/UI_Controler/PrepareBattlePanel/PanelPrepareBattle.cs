/*
 * Shows the chosen map as a stage-map label with its stars, and starts that map's battle. Play
 * first checks that the inventory has room; when it is full, the full-inventory popup opens
 * instead. Otherwise it resets the shared gameplay parameters and both party assets. It fills the
 * ally party with every owned hero and the enemy party with the map's enemy hero. Then it records
 * the stage and map for the map screen and loads the Gameplay scene. A dispatched
 * ClosePreparePanelEvent hides the panel.
 */
using Common.UI.Popup;
using Common.Utilities;
using CommonComponents.Managers;
using Database;
using GameEvent;
using GameEvent.Events.Popup;
using Gameplay;
using Managers.Inventory;
using UnityEngine;
using UnityEngine.UI;

namespace MapSystem.UI_Controler.PrepareBattlePanel
{
    /// <summary>
    /// The panel before a map's battle: which map ("stage-map") and its stars, and the play button.
    /// </summary>
    public class PanelPrepareBattle : MonoBehaviour
    {
        [SerializeField] private Text textMapName;
        [SerializeField] private MapItemStarManager starManager;
        [SerializeField] private Button btnPlay;
        [SerializeField] private PopupFullInventoryWhenPlay popupFullInventory;
        [SerializeField] private GameplayParameters gameplayParameters;
        [SerializeField] private PartyDataGameplay allyParty;
        [SerializeField] private PartyDataGameplay enemyParty;

        /// <summary>
        /// Set by the caller before RefreshUi or a play click; both read the map through it.
        /// </summary>
        public int CurrentMapId { get; set; }

        private void Awake()
        {
            Singleton<EventDispatcher>.Instance.AddListener<ClosePreparePanelEvent>(OnClosePreparePanel);
            btnPlay.onClick.AddListener(OnPlayClicked);
        }

        private void OnDestroy()
        {
            // The ?. skips the call when the dispatcher instance is null at destroy time.
            Singleton<EventDispatcher>.Instance?.RemoveListener<ClosePreparePanelEvent>(OnClosePreparePanel);
        }

        public void RefreshUi()
        {
            var maps = Singleton<DatabaseManager>.Instance.MapDatabaseManager;
            // Stage index and in-stage position are zero-based, so the first map of the second
            // stage reads "2-1".
            textMapName.text = string.Format("{0}-{1}", maps.GetStageByMapId(CurrentMapId) + 1, maps.GetMapIdInStage(CurrentMapId) + 1);
            starManager.SetStar(maps.GetStar(CurrentMapId));
        }

        /// <summary>
        /// A full bag opens the full-inventory popup; else the owned heroes fight the map's enemy hero, and the map is
        /// kept for the way back.
        /// </summary>
        private void OnPlayClicked()
        {
            if (Singleton<InventoryManager>.Instance.IsInventoryFull(1, false))
            {
                EventDispatcherPortal.ShowUIWithCoverEvent(popupFullInventory.transform.rectTransform(), true);
                return;
            }
            var heroes = Singleton<DatabaseManager>.Instance.HeroDatabaseManager;
            var maps = Singleton<DatabaseManager>.Instance.MapDatabaseManager;
            // The parameters and both parties are cleared before filling, so nothing from an
            // earlier battle stays in them.
            gameplayParameters.ClearData();
            gameplayParameters.GameMode = GameMode.ARAM_Campaign;
            gameplayParameters.MapID = CurrentMapId;
            allyParty.ClearData();
            enemyParty.ClearData();
            foreach (var hero in heroes.GetAllHerOwn())
            {
                allyParty.AddHeroUnit(heroes.ToHeroUnit(hero));
            }
            enemyParty.AddHeroUnit(heroes.ToHeroUnit(heroes.GetHero(maps.GetMapItem(CurrentMapId).HeroEnemy)));
            // Stored before the scene load so the map screen can reopen at this stage and map
            // afterwards.
            StackSceneManager.Instance.MapScreenInfo = new MapScreenInfoStruct(maps.GetStageByMapId(CurrentMapId), CurrentMapId);
            StackSceneManager.Instance.LoadScene("Gameplay", true);
        }

        private void OnClosePreparePanel(ClosePreparePanelEvent @event)
        {
            EventDispatcherPortal.ShowUIWithCoverEvent(transform.rectTransform(), false);
        }
    }
}
