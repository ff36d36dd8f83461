/*
 * Shows a hero's figure: assigning Hero keeps it and fills the name, the stars and a looping idle
 * animation.
 */
using Hero.Models;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Hero.UI_Controler
{
    /// <summary>
    /// A hero's figure on a screen: its name, stars and idle animation.
    /// </summary>
    public class HeroVisualUIManager : MonoBehaviour
    {
        [SerializeField] private Text textHeroName;
        [SerializeField] private HeroStarManager starManager;
        [SerializeField] private SkeletonGraphic heroSkeleton;

        private BaseHero _hero;

        public bool OwnHero { get; set; }

        public BaseHero Hero
        {
            get => _hero;
            set
            {
                _hero = value;
                // A null hero is stored, but the name, stars and animation stay as they were.
                if (_hero == null)
                {
                    return;
                }
                textHeroName.text = _hero.HeroName;
                starManager.SetStar(_hero.HeroStar);
                // Setting the loop on track 0 replaces whatever that track was playing.
                heroSkeleton.AnimationState.SetAnimation(0, "idle", true);
            }
        }
    }
}
