using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using Database.CategoriesData.VisualCategory;
using GameEvent;
using GameEvent.Events;
using GameEvent.Events.Hero;
using Hero.Config;
using Hero.Data;
using Hero.Models;
using Inventory.Models;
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
        public BaseHero GetHero(HeroId heroId, int star = 1, int level = 1, List<BaseItem> items = null, List<int> skillLevels = null)
        {
            var hero = _heroes[heroId].GetCopy();
            hero.HeroStar = star;
            hero.HeroLevel = level;
            hero.HeroItems = items;
            if (skillLevels != null)
            {
                hero.SkillLevels = new List<int>(skillLevels);
            }
            return hero;
        }

        /// <summary>
        /// The player's own hero, or null when the player does not have it.
        /// </summary>
        public BaseHero GetHeroOwn(HeroId heroId)
        {
            return Singleton<HeroManager>.Instance.GetHero(heroId);
        }

        /// <summary>
        /// The player's heroes, the strongest first when sorted.
        /// </summary>
        public List<BaseHero> GetAllHerOwn(bool isSorted = true)
        {
            var heroes = new List<BaseHero>(PlayerHeroData.Heroes);
            if (isSorted)
            {
                heroes.Sort();
            }
            return heroes;
        }

        public HeroManager.PlayerHeroData PlayerHeroData => Singleton<HeroManager>.Instance.Data;

        /// <summary>
        /// A copy of the team's slots, HeroId.None where a slot is empty.
        /// </summary>
        public List<HeroId> GetTeam(TeamId teamId)
        {
            return new List<HeroId>(PlayerHeroData.GetTeam(teamId));
        }

        public void SetTeam(List<HeroId> team, TeamId teamId)
        {
            PlayerHeroData.Teams[teamId] = new List<HeroId>(team);
            SaveData();
            Singleton<EventDispatcher>.Instance.Dispatch(new TeamDataChangedEvent(teamId));
        }

        public bool IsEmptyTeam(List<HeroId> team)
        {
            return team.TrueForAll(heroId => heroId == HeroId.None);
        }

        public bool IsHeroInTeam(TeamId teamId, HeroId heroId)
        {
            return PlayerHeroData.GetTeam(teamId).Contains(heroId);
        }

        /// <summary>
        /// Puts the hero in the team's first empty slot; a full team or a hero already in it is left as it is.
        /// </summary>
        public void SetHeroToBossTeam(TeamId teamId, HeroId heroId)
        {
            var team = GetTeam(teamId);
            int slot = team.IndexOf(HeroId.None);
            if (slot < 0 || team.Contains(heroId))
            {
                return;
            }
            team[slot] = heroId;
            SetTeam(team, teamId);
        }

        /// <summary>
        /// Empties the hero's slot in the team; the change is announced and saved when asked.
        /// </summary>
        public void RemoveHeroFromBossTeam(TeamId teamId, HeroId heroId, bool isDispatchEvent, bool isSave)
        {
            var team = PlayerHeroData.GetTeam(teamId);
            int slot = team.IndexOf(heroId);
            if (slot < 0)
            {
                return;
            }
            team[slot] = HeroId.None;
            if (isSave)
            {
                SaveData();
            }
            if (isDispatchEvent)
            {
                Singleton<EventDispatcher>.Instance.Dispatch(new TeamDataChangedEvent(teamId));
            }
        }

        /// <summary>
        /// The team's own heroes as previews name them; empty slots are left out.
        /// </summary>
        public List<MinimalHeroData> GetMinimalHeroDatas(List<HeroId> team)
        {
            var heroes = new List<MinimalHeroData>();
            foreach (var heroId in team)
            {
                var hero = GetHeroOwn(heroId);
                if (hero != null)
                {
                    heroes.Add(new MinimalHeroData { id = hero.HeroId, star = hero.HeroStar, level = hero.HeroLevel });
                }
            }
            return heroes;
        }

        public List<BaseHero> GetListBaseHero(List<MinimalHeroData> heroDatas)
        {
            return heroDatas.ConvertAll(GetBaseHeroForPreview);
        }

        public HeroUnitData GetHeroUnitData(MinimalHeroData heroData)
        {
            var hero = GetHeroOwn(heroData.id);
            return ToHeroUnit(hero != null && hero.HeroStar == heroData.star && hero.HeroLevel == heroData.level
                ? hero
                : GetBaseHeroForPreview(heroData));
        }

        /// <summary>
        /// The hero as a battle unit, its stats scaled by the factor.
        /// </summary>
        public HeroUnitData ToHeroUnit(BaseHero hero, float factor = 1)
        {
            return new HeroUnitData
            {
                HeroID = hero.HeroId,
                Star = hero.HeroStar,
                Level = hero.HeroLevel,
                SkillLevels = new List<int>(hero.SkillLevels),
                ItemIds = hero.HeroItems == null ? new List<int>() : hero.HeroItems.ConvertAll(item => item.ItemId),
                Factor = factor
            };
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
