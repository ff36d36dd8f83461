using System;
using System.Collections.Generic;
using Common.Utilities;
using CreepSystem.Models;
using Hero.Data;
using Hero.Models;

namespace Hero.Manager
{
    /// <summary>
    /// The player's heroes, kept in the save folder. GameManager touches it at boot so the singleton exists
    /// before any screen.
    /// </summary>
    public class HeroManager : Singleton<HeroManager>
    {
        private const string DataFile = "/heroes.dat";
        private PlayerHeroData _data;

        private PlayerHeroData Data => _data ?? (_data = FileHelper.LoadPlayerResourceFromFile<PlayerHeroData>(DataFile) ?? new PlayerHeroData());

        public void Warmup()
        {
        }

        public bool IsContainHero(HeroId heroId)
        {
            return Data.Heroes.Exists(hero => hero.HeroId == heroId);
        }

        public BaseHero GetHero(HeroId heroId)
        {
            return Data.Heroes.Find(hero => hero.HeroId == heroId);
        }

        public void AddHero(BaseHero hero)
        {
            Data.Heroes.Add(hero);
            SaveData();
        }

        public void SaveData()
        {
            FileHelper.SaveDataToFile(Data, DataFile);
        }

        [Serializable]
        private class PlayerHeroData : SaveableClass
        {
            public List<BaseHero> Heroes = new List<BaseHero>();
        }
    }
}
