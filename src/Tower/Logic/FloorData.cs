using System;
using System.Collections.Generic;
using Hero.Data;
using Scene_Main_Menu.Special_Shop.Data;
using UnityEngine;

namespace Tower.Logic
{
    /// <summary>
    /// A God Tower floor: its defenders, the factor their stats are scaled by, the exp a win gives and the
    /// rewards it can give.
    /// </summary>
    [Serializable]
    public class FloorData
    {
        public float Factor = 1;
        public int ExpWin;
        public List<FloorHeroData> ListHero = new List<FloorHeroData>();
        public List<ItemIdWithvalue> Rewards = new List<ItemIdWithvalue>();

        /// <summary>
        /// Up to count different rewards of the floor, in a random order.
        /// </summary>
        public List<ItemIdWithvalue> ListReward(int count)
        {
            var pool = new List<ItemIdWithvalue>(Rewards);
            var rewards = new List<ItemIdWithvalue>();
            while (rewards.Count < count && pool.Count > 0)
            {
                int pick = UnityEngine.Random.Range(0, pool.Count);
                rewards.Add(pool[pick]);
                pool.RemoveAt(pick);
            }
            return rewards;
        }

        public ItemIdWithvalue GetRandomReward()
        {
            return Rewards[UnityEngine.Random.Range(0, Rewards.Count)];
        }
    }

    /// <summary>
    /// A defender of a floor: its stars, level, item ids and skill levels.
    /// </summary>
    [Serializable]
    public class FloorHeroData
    {
        public HeroId Id;
        public int HeroStar = 1;
        public int HeroLevel = 1;
        public List<int> HeroItem = new List<int>();
        public List<int> HeroSkillLevel = new List<int>();
    }
}
