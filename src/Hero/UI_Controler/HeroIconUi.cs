/*
 * Fills a hero icon in two steps: assigning Hero writes the level text and the star row, and
 * Refresh sets the three sprites, so a caller does both to show a complete icon.
 */
using Hero.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Hero.UI_Controler
{
    /// <summary>
    /// A hero's icon with its frame, level border, level and stars.
    /// </summary>
    public class HeroIconUi : MonoBehaviour
    {
        [SerializeField] private Image heroIcon;
        [SerializeField] private Image iconBg;
        [SerializeField] private Image levelBorder;
        [SerializeField] private Text levelText;
        [SerializeField] private HeroStarManager starManager;

        /// <summary>
        /// The setter keeps no reference to the hero, so a later change to it only shows after it
        /// is assigned again.
        /// </summary>
        public BaseHero Hero
        {
            set
            {
                levelText.text = value.HeroLevel.ToString();
                starManager.SetStar(value.HeroStar);
            }
        }

        public void Refresh(Sprite heroIconSprite, Sprite iconBgSprite, Sprite levelBorderSprite)
        {
            heroIcon.sprite = heroIconSprite;
            iconBg.sprite = iconBgSprite;
            levelBorder.sprite = levelBorderSprite;
        }
    }
}
