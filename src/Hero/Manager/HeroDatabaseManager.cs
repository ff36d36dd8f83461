using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using Database.CategoriesData.VisualCategory;
using GameEvent.Events;
using Hero.Config;
using Hero.Data;
using Hero.Models;
using PlayerData;
using SkillSystem.Data;
using UnityEngine;

namespace Hero.Manager
{
    /// <summary>
    /// The heroes' data: their visuals, frames and colours, levels, skills and upgrade costs, read from the game
    /// data.
    /// </summary>
    public class HeroDatabaseManager
    {
        private readonly HeroVisualCategory _visualCategory;
        private readonly Dictionary<HeroId, BaseHero> _heroes;
        private readonly HeroDatabase _heroDatabase;
        private readonly SkillSetDatabase _skillSetDatabase = new SkillSetDatabase();

        public Dictionary<HeroId, HeroVisual> HeroVisualsDataBase { get; }

        public HeroVisualCategory VisualCategory => _visualCategory;

        public HeroDatabaseManager()
        {
            _visualCategory = Resources.Load<HeroVisualCategory>("Data/Hero/Hero Visuals");
            HeroVisualsDataBase = _visualCategory.HeroVisuals.ToDictionary(visual => visual.HeroId, visual => visual);
            _heroDatabase = Resources.Load<HeroDatabase>("Data/Hero/Hero Data");
            _heroes = _heroDatabase.Heroes.ToDictionary(hero => hero.HeroId, hero => hero);
            HeroSkillVisualCategory = _visualCategory.HeroSkillVisuals.ToDictionary(visual => visual.HeroId, visual => visual.Skills);
        }

        public SkillSetDatabase SkillSetDatabase => _skillSetDatabase;

        public LevelFormula LevelFormula => _heroDatabase.LevelFormula;

        /// <summary>
        /// Writes the player's heroes to the save folder.
        /// </summary>
        public void SaveData()
        {
            Singleton<HeroManager>.Instance.SaveData();
        }

        public Dictionary<HeroId, List<SkillVisualData>> HeroSkillVisualCategory { get; }

        public HeroUpgradeData GetupgradeData(int heroStar)
        {
            return _heroDatabase.UpgradeData.Find(data => data.Star == heroStar);
        }

        public BaseHero GetBaseHeroForPreview(MinimalHeroData heroData)
        {
            return GetHero(heroData.id, heroData.star, heroData.level);
        }

        public SkillTextDataStruct GetSkillTextData(HeroId heroId, int skillId)
        {
            return _skillSetDatabase.GetSkillTextData(heroId, skillId);
        }

        /// <summary>
        /// The gold to raise a skill from the given level to the next.
        /// </summary>
        public int GetGoldForSkillUpgrade(int level)
        {
            return _heroDatabase.SkillGoldBase + _heroDatabase.SkillGoldPerLevel * level;
        }

        public int GetGoldToUpgradeMaxSkill(int fromLevel, int toLevel)
        {
            int gold = 0;
            for (int level = fromLevel; level < toLevel; level++)
            {
                gold += GetGoldForSkillUpgrade(level);
            }
            return gold;
        }

        /// <summary>
        /// The highest level, up to the max, that the player's gold can raise a skill to from the given level.
        /// </summary>
        public int PredicLelvelSkillUpgradeable(int level, int maxLevel)
        {
            int gold = Singleton<PlayerManager>.Instance.GetValue(PlayerResourceType.Gold);
            while (level < maxLevel && gold >= GetGoldForSkillUpgrade(level))
            {
                gold -= GetGoldForSkillUpgrade(level);
                level++;
            }
            return level;
        }

        /// <summary>
        /// A new hero of the game's data, at the given stars and level.
        /// </summary>
        public BaseHero GetHero(HeroId heroId, int star = 1, int level = 1, object skillLevels = null, object items = null)
        {
            var hero = _heroes[heroId].GetCopy();
            hero.HeroStar = star;
            hero.HeroLevel = level;
            return hero;
        }

        public HeroVisual GetHeroVisual(HeroId heroId)
        {
            return HeroVisualsDataBase.TryGetValue(heroId, out var visual) ? visual : null;
        }

        /// <summary>
        /// The icon frame of a hero of 1 to 6 stars.
        /// </summary>
        public Sprite GetHeroIconBg(int star)
        {
            return _visualCategory.HeroIconBgSprites[Mathf.Clamp(star, 1, _visualCategory.HeroIconBgSprites.Length) - 1];
        }

        public Sprite GetLevelBorder(int star)
        {
            return _visualCategory.LevelBorderSprites[Mathf.Clamp(star, 1, _visualCategory.LevelBorderSprites.Length) - 1];
        }
    }
}
