/*
 * Fills a fixed row of hero icons from a team list: each icon gets the hero's portrait, with a
 * background and border chosen by the hero's star, and keeps a reference to the hero.
 */
using System.Collections.Generic;
using Common.Utilities;
using Database;
using Hero.Models;
using Hero.UI_Controler;
using UnityEngine;

namespace BossSystem.UiControler
{
    /// <summary>
    /// A team's heroes in a row of icons; icons beyond the team are hidden.
    /// </summary>
    public class TeamPreviewPanel : MonoBehaviour
    {
        [SerializeField] private List<HeroIconUi> heroIcons;

        public void RefreshUi(List<BaseHero> heroes)
        {
            var heroDatabaseManager = Singleton<DatabaseManager>.Instance.HeroDatabaseManager;
            // The loop walks the icons, not the heroes, so heroes past the last icon are not
            // shown; e.g. 5 icons and 3 heroes show icons 0 to 2 and hide 3 and 4.
            for (int i = 0; i < heroIcons.Count; i++)
            {
                heroIcons[i].gameObject.SetActive(i < heroes.Count);
                if (i < heroes.Count)
                {
                    var hero = heroes[i];
                    // Background and border both come from the star, not the level.
                    heroIcons[i].Refresh(heroDatabaseManager.GetHeroVisual(hero.HeroId).HeroIcon,
                        heroDatabaseManager.GetHeroIconBg(hero.HeroStar), heroDatabaseManager.GetLevelBorder(hero.HeroStar));
                    heroIcons[i].Hero = hero;
                }
            }
        }
    }
}
