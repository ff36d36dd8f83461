/*
 * Holds the next battle's settings in an asset that outlives scenes: the mode, the map or floor,
 * the win rewards, and the summon and cooldown settings that GameplayManager passes to each side's
 * spawner. ClearData resets only the ids and the rewards; the mode, background and tuning keep
 * their values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// The settings of the next battle: the screen that starts a battle fills them before it loads the scene
    /// "Gameplay", which reads them.
    /// </summary>
    [CreateAssetMenu(fileName = "Gameplay Parameters", menuName = "Data/Gameplay Parameters")]
    public class GameplayParameters : ScriptableObject
    {
        public GameMode GameMode;
        public GameplayBackground gameplayBackground;
        public int MapID;
        public int FloorId;
        public int ExpCampainBonus;
        public List<RewardAndGiftStruct> ListWinReward = new List<RewardAndGiftStruct>();

        public int maxAliveHero = 3;
        public float invokeCooldown = 5;
        public int startDeadCooldown = 15;
        public int timeStepToRaiseDeadCooldown = 10;
        public int deadCooldownIncreasement = 10;
        public int bonusDamageAfterDestroyTower;
        public int bonusArmorAfterDestroyTower;
        public float delayEachWave;
        public float delayEachUnit;
        public int waveCountToSpawnCannon;

        public void ClearData()
        {
            MapID = 0;
            FloorId = 0;
            ExpCampainBonus = 0;
            // Makes a new list instead of clearing the old one, so a list handed out earlier keeps
            // its items.
            ListWinReward = new List<RewardAndGiftStruct>();
        }

        public void AddWinReward(RewardAndGiftStruct reward)
        {
            ListWinReward.Add(reward);
        }
    }
}
