/*
 * Drives the pre-battle panel for one map. It previews both sides and, on play, builds the
 * gameplay data for each side and loads the Gameplay scene. Callers set mapId before RefreshUi or
 * PrepareDataAndPlay runs, and both read the map through CTManager. RefreshUi lazily fetches the
 * hero database manager, so it must run before PrepareDataAndPlay, which uses that field without
 * fetching it. PrepareDataAndPlay writes the ally and enemy setup into the serialized
 * PartyDataGameplay objects and the GameplayParameters asset before the scene load.
 */
using Common.Utilities;
using CommonComponents.Managers;
using CreepSystem.Data;
using CreepSystem.Manager;
using Database;
using Gameplay;
using GameEvent;
using GameEvent.Events.Popup;
using Hero.Data;
using Hero.Manager;
using PlayerData;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace CongThanhChien.TowerSystem.UiControler
{
    public class CTPreparePanelUi : MonoBehaviour
    {
        [SerializeField] private Button closeButton;
        
        [SerializeField] private CTTeamPreviewUi      allyTeamPreview;
        [SerializeField] private CTTeamPreviewUi      enemyTeamPreview;
        [SerializeField] private RectTransform        pickTeamPanel;
        [SerializeField] private PartyDataGameplay    allyTeamGameplayData;
        [SerializeField] private PartyDataGameplay    enemyTeamGameplayData;

        [SerializeField] private Text textPowerValueToPlay;
        [SerializeField] private Text mapIdText;
        [SerializeField] private GameplayParameters   _gameplayParameters;

        public int mapId;

        private HeroDatabaseManager heroDatabaseManager;
        
        private void OnEnable()
        {
            // Routes back presses to the close button's click handler and passes this object along
            // with the listener.
            ApplicationHandler.AddBackPressListenner(closeButton.onClick.Invoke, gameObject);
        }

        public void Close()
        {
            // Hides this panel through the shared cover event; the same call with true shows a
            // panel, as OpenPickTeamPanel does.
            EventDispatcherPortal.ShowUIWithCoverEvent(transform.rectTransform(), false, true, 230);
        }

        public void OpenPickTeamPanel()
        {
            EventDispatcherPortal.ShowUIWithCoverEvent(pickTeamPanel, true, true, 230);
        }

        public void RefreshUi()
        {
            if(heroDatabaseManager == null)
            {
                heroDatabaseManager = Singleton<DatabaseManager>.Instance.HeroDatabaseManager;
            }
            var ctManager = Singleton<CTManager>.Instance;
            // Shows the resource amount needed to start a battle, taken from the CT database's
            // ResourceToPlay value.
            textPowerValueToPlay.text = $"{ctManager.GetDatabase().ResourceToPlay.Value}";
            var allyHeroList = heroDatabaseManager.GetTeam(TeamId.CongThanhChien);
            // The ally preview is built from the minimal data of the heroes currently in the
            // CongThanhChien team, so it reflects the latest team edits.
            var allyTeam     = ctManager.GetUserTeamData(heroDatabaseManager.GetMinimalHeroDatas(allyHeroList));
            allyTeamPreview.teamData = allyTeam;
            allyTeamPreview.gameObject.SetActive(true);
            allyTeamPreview.RefreshUi();
            var currentMap = ctManager.GetMapData(mapId);
            // The enemy preview comes from the selected map's own data, not from any player state.
            var enemyTeam                 = ctManager.GetTeamDataFromMap(currentMap);
            enemyTeamPreview.teamData = enemyTeam;
            enemyTeamPreview.gameObject.SetActive(true);
            enemyTeamPreview.RefreshUi();
            // mapId is zero-based, so map 0 is labelled "Map 1".
            mapIdText.text = $"Map {mapId + 1}";
        }
        public void PrepareDataAndPlay()
        {
            var ctManager = Singleton<CTManager>.Instance;
            // Returns before anything is cleared or spent when CTManager reports that the play
            // resource check fails.
            if(!ctManager.CheckResourceToPlay())
            {
                return;
            }
            
            var creepIdList                 = ctManager.GetCreeps();
            var creepDatabase = Singleton<DatabaseManager>.Instance.CreepDatabaseManager;
            
            allyTeamGameplayData.ClearData();
            enemyTeamGameplayData.ClearData();
            
            var allyHeroList = heroDatabaseManager.GetTeam(TeamId.CongThanhChien);
            
            // An empty team returns here after the party data was cleared but before the resource
            // is consumed, so no cost is taken.
            if(heroDatabaseManager.IsEmptyTeam(allyHeroList))
            {
                MessageBroker.Default.Publish(new OpenMessagePopupEvent("Setup your team before start!"));
                return;
            }
            
            // The play cost is passed negated, so ConsumeResourceValue receives -5 for a
            // ResourceToPlay value of 5.
            Singleton<PlayerManager>.Instance.ConsumeResourceValue(ctManager.GetDatabase().ResourceToPlay.ResourceType, -ctManager.GetDatabase().ResourceToPlay.Value);
            
            var allyHeroMinimalDatas = heroDatabaseManager.GetMinimalHeroDatas(allyHeroList);

            foreach(var newHeroData in allyHeroMinimalDatas)
            {
                allyTeamGameplayData.AddHeroUnit(heroDatabaseManager.GetHeroUnitData(newHeroData));
            }

            var allyCurrentTower = ctManager.GetFullDataUserTower(ctManager.GetCurrentTower());
            
            // The tower and nexus are optional; when a lookup returns null that side gets no
            // turret or nexus data from this call.
            if(allyCurrentTower != null)
            {
                allyTeamGameplayData.SetTurretData(allyCurrentTower);
            }
            
            var allyCurrentNexus = ctManager.GetFullDataUserTower(ctManager.GetCurrentNexus());
            
            if(allyCurrentNexus != null)
            {
                allyTeamGameplayData.SetNexusData(allyCurrentNexus);
                // Stats from GetNexusStats and the upgrade level are assigned after SetNexusData,
                // so these are the values left in nexusData.
                allyTeamGameplayData.nexusData.BaseStats = ctManager.GetNexusStats(allyCurrentNexus);
                allyTeamGameplayData.nexusData.NexusLevel = allyCurrentNexus.UpgradeLevel;
            }
                
            // Both sides receive creep lists built from the same creep id list.
            allyTeamGameplayData.listCreeps = creepDatabase.GetCreepUnitList(creepIdList);
            
            var currentMap = ctManager.GetMapData(mapId);

            foreach(var newHeroData in currentMap.HeroList)
            {
                enemyTeamGameplayData.AddHeroUnit(heroDatabaseManager.GetHeroUnitData(newHeroData));
            }
            
            // The enemy structures come from the map's own tower and capital ids, while the ally
            // side uses the player's current tower and nexus.
            var currentMapTower = ctManager.GetFullDataTower(currentMap.TowerData.Id,0);
            
            if(currentMapTower != null)
            {
                enemyTeamGameplayData.SetTurretData(currentMapTower);
            }
            
            var currentTownHall = ctManager.GetFullDataTower(currentMap.CapitalData.Id,0);
            
            if(currentTownHall != null)
            {
                enemyTeamGameplayData.SetNexusData(currentTownHall);
                // Unlike the ally side, the enemy nexus level is not assigned here.
                enemyTeamGameplayData.nexusData.BaseStats = ctManager.GetNexusStats(currentTownHall);
            }
                
            enemyTeamGameplayData.listCreeps = creepDatabase.GetCreepUnitList(creepIdList);
            
            var ctDatabase = ctManager.GetDatabase();
            
            // Battle rules are copied from the CT database into the shared parameters asset,
            // together with the map id and its win rewards.
            _gameplayParameters.GameMode         = GameMode.ARAM_Campaign;
            _gameplayParameters.gameplayBackground = GameplayBackground.Cave;
            _gameplayParameters.maxAliveHero       = ctDatabase.MaxHeroOnBattle;
            _gameplayParameters.invokeCooldown         = ctDatabase.CooldownCallHeroTime;
            _gameplayParameters.startDeadCooldown  = ctDatabase.HeroRevivalTime;
            _gameplayParameters.MapID                  = mapId;
            
            _gameplayParameters.timeStepToRaiseDeadCooldown = ctDatabase.TimeStepToRaiseDeadCooldown;
            _gameplayParameters.deadCooldownIncreasement = ctDatabase.DeadCooldownIncreasement;
            _gameplayParameters.bonusDamageAfterDestroyTower = ctDatabase.BonusDamageAfterDestroyTower;
            _gameplayParameters.bonusArmorAfterDestroyTower = ctDatabase.BonusArmorAfterDestroyTower;
            _gameplayParameters.delayEachWave = ctDatabase.DelayBetweenWave;
            _gameplayParameters.delayEachUnit = ctDatabase.DelayEachUnit;
            _gameplayParameters.waveCountToSpawnCannon = ctDatabase.BonusCreepWave;

            _gameplayParameters.ListWinReward = ctManager.GetRewardData(mapId);
            
            // The heroes are reported as entering battle before the scene load begins.
            ctManager.OnHeroesEnterBattle(allyHeroList);
            StackSceneManager.Instance.LoadScene("Gameplay", true);
        }
    }
}
