/*
 * Runs one battle scene. Awake reads the mode from the parameters asset, Start sets up both sides
 * and starts the tick, and the first nexus to fall ends the game. Each side gets its nexus stats
 * and level, its heroes for its army and spawner, and a listener on its nexus's death. The enemy
 * side always spawns on its own; the ally side does so only in ARAM_Campaign. A win adds each
 * listed reward to the inventory and reports to the tower, the map's stars or the campaign,
 * depending on the mode. Win or lose, BackPress is called after delayBackOnEnd seconds.
 */
using System;
using CommonComponents.Managers;
using CongThanhChien.TowerSystem;
using Common.Utilities;
using Database;
using Gameplay.Combat;
using Managers.Inventory;
using Tower.Logic;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// The fight: it builds both sides from the shared parameters and parties (each side's nexus, its heroes to
    /// summon), counts the ticks, and ends when a nexus falls. A win gives the listed rewards and tells the mode
    /// that started the fight; then the player is taken back.
    /// </summary>
    public class GameplayManager : MonoBehaviour
    {
        public static GameplayManager Instance { get; private set; }
        /// <summary>
        /// These are static, so they outlive the scene; Awake resets them for each new battle.
        /// </summary>
        public static GameMode GameMode;
        public static bool isGameOver;

        public Action<EGameplayEvents> gameEvent;
        public Action tickTock;

        [SerializeField] GameplayParameters parameters;
        [SerializeField] PartyDataGameplay allyParty;
        [SerializeField] PartyDataGameplay enemyParty;
        [SerializeField] ArmyManager allyArmy;
        [SerializeField] ArmyManager enemyArmy;
        [SerializeField] HeroSpawnManager allySpawner;
        [SerializeField] HeroSpawnManager enemySpawner;
        [SerializeField] Nexus allyNexus;
        [SerializeField] Nexus enemyNexus;
        [SerializeField] float tickTime = 1;
        [SerializeField] float delayBackOnEnd = 3;

        private void Awake()
        {
            Instance = this;
            isGameOver = false;
            GameMode = parameters.GameMode;
        }

        private void Start()
        {
            // Relies on AllyManager and EnemyManager having set their Instance in Awake, which
            // Unity runs for the loaded scene before any Start.
            SetUpSide(true, allyParty, allyNexus, allyArmy, allySpawner, AllyManager.Instance, GameMode == GameMode.ARAM_Campaign);
            SetUpSide(false, enemyParty, enemyNexus, enemyArmy, enemySpawner, EnemyManager.Instance, true);
            // The first tick fires tickTime seconds after Start and then every tickTime seconds.
            // The method is found by its name, so renaming TickTock stops the ticks without any
            // error.
            InvokeRepeating("TickTock", tickTime, tickTime);
            gameEvent?.Invoke(EGameplayEvents.Start);
            // The nexuses can be hit only after both sides are set up and the Start event has gone
            // out.
            allyNexus.IsTargetable = true;
            enemyNexus.IsTargetable = true;
        }

        private void SetUpSide(bool isAlly, PartyDataGameplay party, Nexus nexus, ArmyManager army, HeroSpawnManager spawner,
            PartyManager partyManager, bool isAutoSpawn)
        {
            // A side that brings its capital fights with its stats; else the nexus keeps its own.
            if (party.nexusData.BaseStats.Health > 0)
            {
                nexus.GetBaseStats(party.nexusData.BaseStats);
            }
            nexus.SetParty(isAlly, party.nexusData.Nexus != null ? (int)party.nexusData.Nexus.Id : 0, party.nexusData.NexusLevel);
            partyManager.SetNexus(nexus);
            // A fallen ally nexus means the enemy wins, and the other way round.
            nexus.OnCharacterDie += character => EndGame(!isAlly);
            army.Init(isAlly, party.listHeroes);
            spawner.Init(army, party.listHeroes, isAutoSpawn, parameters.maxAliveHero, parameters.invokeCooldown,
                parameters.startDeadCooldown, parameters.timeStepToRaiseDeadCooldown, parameters.deadCooldownIncreasement);
        }

        private void TickTock()
        {
            tickTock?.Invoke();
        }

        private void EndGame(bool isAllyWin)
        {
            // Only the first call ends the game, even if both nexuses fall or one reports its
            // death twice.
            if (isGameOver)
            {
                return;
            }
            isGameOver = true;
            // The ticks stop before the result goes out, so no listener gets a tick after the end.
            CancelInvoke("TickTock");
            gameEvent?.Invoke(isAllyWin ? EGameplayEvents.AllyWin : EGameplayEvents.AllyLose);
            Debug.Log(isAllyWin ? "Battle won" : "Battle lost");
            if (isAllyWin)
            {
                foreach (var reward in parameters.ListWinReward)
                {
                    Singleton<InventoryManager>.Instance.AddItem(reward.rewardID, reward.rewardValue);
                }
                switch (GameMode)
                {
                    case GameMode.DarkTower:
                        TowerManager.Instance.OnFloorWon(parameters.FloorId, parameters.ExpCampainBonus);
                        break;
                    // Example: a health rate of 0.5 gives 1 star (1.5 with the fraction dropped),
                    // 0.9 gives 2, full health gives 3, and any rate under a third still gives 1.
                    // A map id below zero goes to the next case.
                    case GameMode.ARAM_Campaign when StackSceneManager.Instance.MapScreenInfo.MapId >= 0:
                        // A map's battle: a star per third of the ally nexus's health left, at least one.
                        Singleton<DatabaseManager>.Instance.MapDatabaseManager.RecordStars(parameters.MapID, Mathf.Max(1, (int)(allyNexus.GetHealthRate() * 3)));
                        break;
                    case GameMode.ARAM_Campaign:
                        Singleton<CTManager>.Instance.OnMapWon(parameters.MapID);
                        break;
                }
            }
            // Called by its name after the delay, whether the battle was won or lost.
            Invoke("BackToPreviousScene", delayBackOnEnd);
        }

        private void BackToPreviousScene()
        {
            StackSceneManager.Instance.BackPress();
        }
    }
}
