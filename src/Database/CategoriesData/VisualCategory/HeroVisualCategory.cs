using System.Collections.Generic;
using System.Linq;
using Hero.Data;
using Hero.Models;
using UnityEngine;

namespace Database.CategoriesData.VisualCategory
{
    /// <summary>
    /// The heroes' menu art: each hero's visual and the frames of each star.
    /// </summary>
    [CreateAssetMenu(fileName = "Hero Visuals", menuName = "Data/Hero Visuals")]
    public class HeroVisualCategory : ScriptableObject
    {
        public List<HeroVisual> HeroVisuals;
        public Sprite[] HeroIconBgSprites;
        public Sprite[] LevelBorderSprites;
        /// <summary>The colour of a hero's name for each star.</summary>
        public List<Color> HeroColors;
        public List<HeroSkillVisual> HeroSkillVisuals;

        public Dictionary<HeroId, Sprite> HeroIconList => HeroVisuals.ToDictionary(visual => visual.HeroId, visual => visual.HeroIcon);
    }
}
