using System.Collections.Generic;
using System.Linq;
using Database.CategoriesData.VisualCategory;
using Hero.Data;
using Hero.Models;
using UnityEngine;

namespace Hero.Manager
{
    /// <summary>
    /// The heroes' data: their visuals and frames, read from the game data.
    /// </summary>
    public class HeroDatabaseManager
    {
        private readonly HeroVisualCategory _visualCategory;
        private readonly Dictionary<HeroId, BaseHero> _heroes;

        public Dictionary<HeroId, HeroVisual> HeroVisualsDataBase { get; }

        public HeroVisualCategory VisualCategory => _visualCategory;

        public HeroDatabaseManager()
        {
            _visualCategory = Resources.Load<HeroVisualCategory>("Data/Hero/Hero Visuals");
            HeroVisualsDataBase = _visualCategory.HeroVisuals.ToDictionary(visual => visual.HeroId, visual => visual);
            _heroes = Resources.Load<HeroDatabase>("Data/Hero/Hero Data").Heroes.ToDictionary(hero => hero.HeroId, hero => hero);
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
