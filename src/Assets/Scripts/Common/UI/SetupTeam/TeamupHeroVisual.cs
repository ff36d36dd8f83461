/*
 * Shows one hero's card: name, level, experience bar, star count and an animated Spine model. A
 * caller sets HeroData and then calls SetActive(true), which runs Refresh. Refresh looks up the
 * hero's preview data in the hero database, colours the name and level by star grade, fills the
 * bar and swaps the skeleton asset through ChangeVisualAsset. SetActive(false), or HeroData that
 * is null or has id 0, hides the whole object.
 */
using Common.Utilities;
using Database;
using DG.Tweening;
using GameEvent;
using Hero.Config;
using Hero.Manager;
using Hero.Models;
using Hero.UI_Controler;
using Managers.Inventory;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Common.UI.SetupTeam
{
    public class TeamupHeroVisual : MonoBehaviour
    {
        [SerializeField] private Text _heroNameText;

        [SerializeField] private Text _heroLevelText;
        [SerializeField] private Image _imageExp;
        [SerializeField] private HeroStarManager _heroStarManager;

        [SerializeField] private GameObject _heroVisualSlot;

        [SerializeField] private SkeletonGraphic _heroSkeletonGraphic;
        [Space(10)]
        public MinimalHeroData HeroData;

        private HeroManager _heroManager;
        private LevelFormula _levelFormula;

        private EventDispatcher _eventDispatcher;

        private HeroDatabaseManager _heroDatabaseManager;

        /// <summary>
        /// Caches the shared database and hero managers. Unity runs this only when the object first
        /// becomes active, so Refresh re-fetches the managers if it is called before then.
        /// </summary>
        private void Awake()
        {
            _heroDatabaseManager = Singleton<DatabaseManager>.Instance.HeroDatabaseManager;
            _heroManager = Singleton<HeroManager>.Instance;
            _levelFormula = _heroDatabaseManager.LevelFormula;
        }

        private void Refresh()
        {
            // Refresh can run on a card that has never been active, and in that case Awake has not
            // yet filled these references.
            if (_heroDatabaseManager == null)
            {
                _heroDatabaseManager = Singleton<DatabaseManager>.Instance.HeroDatabaseManager;
            }
            if (_heroManager == null)
            {
                _heroManager = Singleton<HeroManager>.Instance;
            }
            if (HeroData == null || HeroData.id == 0)
            {
                gameObject.SetActive(false);
                return;
            }
            else
            {
                // Activating an inactive object for the first time runs Awake right here, and that
                // is what sets _levelFormula before it is read below.
                gameObject.SetActive(true);
            }
            var baseHero = _heroDatabaseManager.GetBaseHeroForPreview(HeroData);

            _heroNameText.text = baseHero.HeroName;

            // HeroColors is indexed by star minus one, so a 3-star hero takes HeroColors[2]; the
            // same colour is reused for the level text.
            var colorName = _heroDatabaseManager.VisualCategory.HeroColors[(baseHero.HeroStar) - 1];
            _heroNameText.color = colorName;

            _heroStarManager.SetStar(baseHero.HeroStar);

            // At the configured maximum level there is no next level to fill toward, so the bar is
            // shown full.
            if (baseHero.HeroLevel == Singleton<GameConfigs.GameConfigManager>.Instance.GetValue().HERO_LEVEL_MAX)
            {
                _imageExp.fillAmount = 1f;
            }
            else
            {
                var expCurrent = baseHero.HeroExp;
                // Fill is current experience over the experience needed for the next level, so 150
                // of 300 gives 0.5. Both values are cast to float so the division is not integer
                // division.
                var maxExp = _levelFormula.GetExpForLevel(baseHero.HeroStar, baseHero.HeroLevel + 1);
                _imageExp.fillAmount = (float)expCurrent / (float)maxExp;
            }

            _heroLevelText.text = baseHero.HeroLevel + string.Empty;
            _heroLevelText.color = colorName;

            // Visual data is keyed by HeroId; the skeleton is then reset to the slot's origin and
            // takes the per-hero scale.
            var visualHeroData = _heroDatabaseManager.HeroVisualsDataBase[baseHero.HeroId];
            ChangeVisualAsset(visualHeroData.heroDataAsset, visualHeroData.initSkinName, visualHeroData.startAnimationName);
            var spineTranform = _heroSkeletonGraphic.GetComponent<RectTransform>();
            spineTranform.anchoredPosition3D = Vector3.zero;
            spineTranform.localScale = visualHeroData.Scale;
        }

        /// <summary>
        /// The graphic is disabled while its asset, skin and starting animation are swapped, and
        /// then Initialize(true) rebuilds the skeleton from the new asset; the starting animation
        /// loops.
        /// </summary>
        private void ChangeVisualAsset(SkeletonDataAsset dataAsset, string skinName, string initAnimation)
        {
            _heroSkeletonGraphic.enabled = false;
            _heroSkeletonGraphic.skeletonDataAsset = dataAsset;
            _heroSkeletonGraphic.initialSkinName = skinName;
            _heroSkeletonGraphic.startingLoop = true;
            _heroSkeletonGraphic.startingAnimation = initAnimation;
            _heroSkeletonGraphic.enabled = true;
            _heroSkeletonGraphic.Initialize(true);
        }

        /// <summary>
        /// Public entry point: showing goes through Refresh, which decides whether the card
        /// actually stays visible.
        /// </summary>
        public void SetActive(bool isActive)
        {
            if (isActive) Refresh(); else gameObject.SetActive(false);
        }
    }
}
