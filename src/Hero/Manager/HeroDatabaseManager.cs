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

        public Dictionary<HeroId, HeroVisual> HeroVisualsDataBase { get; }

        public HeroDatabaseManager()
        {
            _visualCategory = Resources.Load<HeroVisualCategory>("Data/Hero/Hero Visuals");
            HeroVisualsDataBase = _visualCategory.HeroVisuals.ToDictionary(visual => visual.HeroId, visual => visual);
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
