/*
 * Shows one hero skill: its icon, name, description, passive or active label, attribute rows for
 * the current, next and predicted maximum level, and the gold costs, with buttons to upgrade one
 * level or up to that maximum. RefreshUi is the entry point: it resolves the hero, derives the
 * level cap from its stars, fills the header, then RefreshSkillDetail grows the row pool and fills
 * the values. The next and previous buttons cycle skillId over 0 to 3 but only publish
 * SkillSelectEvent, and the upgrade buttons only call HeroManager, so the view changes only when
 * RefreshUi is called again.
 */
using System.Collections.Generic;
using UniRx;
using Hero.Data;
using Extensions;
using Hero.Manager;
using GameSetting;
using GameEvent.Events.Inventory;
using Database;
using System;
using GameEvent;
using Hero.Models;
using Inventory.UIControler;
using UnityEngine;
using UIControlder;
using Gameplay;
using Managers.Inventory;
using UnityEngine.UI;
using SkillSystem.ScriptableObjects;
using SkillSystem.Data;

namespace Popup
{
    /// <summary>
    /// hero skill pop up.
    /// </summary>
    public class HeroSkillPopUp : MonoBehaviour
    {

        #region reference field

        [SerializeField]
        private Image _iconSkill;

        [SerializeField]
        private Button _btnCancel;


        [SerializeField]
        private Button _btnUpgrade;
        [SerializeField]
        private Button btnUpgradeMax;

        [SerializeField]
        private Text _textSkillName;

        [SerializeField]
        private Text _textSkillDescription;

        [SerializeField]
        private Text _textGoldUpgrade;
        [SerializeField]
        private Text textGoldUpgradeMax;

        [SerializeField]
        private Text _textLevelMax;

        [SerializeField]
        private Text textSkillType;

        [SerializeField]
        private Text textGoldValueForMaxUpgrade;

        [Space(10)]
        [SerializeField]
        private GameObject prefabSkillRow;

        [Space(10)]
        [SerializeField]
		private RectTransform _skillAttributeContainer;
		[SerializeField]
		private UpdateScrollSize _scrollSizeUpdate;

        [SerializeField]
        private Text _textCurrentLevel;

        [SerializeField]
        private Text _textNextLevel;

        [SerializeField]
        private Text textSkillLevelMax;

        [Space(10)]
        [SerializeField]
        private Button nextSkill;
        [SerializeField]
        private Button preSkill;
        #endregion

        #region logic field
        private HeroDatabaseManager _heroDatabase;
        private HeroManager _heroManager;
		private HeroSkillDatatbaseManager heroSkillDatabaseManager;

        private HeroId heroId;

		private BaseHero hero;
        private bool isOwnHero;
        [Space(10)]
        [SerializeField]
		private int skillId;
        [SerializeField]
        private int skillLevel;
        [SerializeField]
		private int maxSkillLevel;

		#endregion

		#region cache

		[SerializeField]
		private List<SkillAttributeItem> _skillAttributeItems = new List<SkillAttributeItem>();

        #endregion


        #region Localize

        /// <summary>
        /// The cap is shown 1-based, as maxSkillLevel + 1.
        /// </summary>
        private string TEXT_MAX_LEVEL = "Max level : {0}";

        #endregion


        #region properties
        /// <summary>
        /// Gates both upgrade buttons together with ownership, but is read only while refreshing,
        /// so a change needs another RefreshUi.
        /// </summary>
        public bool Interactable{ get; set;}

        #endregion

        #region init

        void Awake()
        {

            _heroManager = HeroManager.Instance;
            _heroDatabase = Database.DatabaseManager.Instance.HeroDatabaseManager;
			heroSkillDatabaseManager = GameSingleton.Instance.HeroSkillDatabaseManager;

            _btnCancel.onClick.AddListener(Close);
            _btnUpgrade.onClick.AddListener(Upgrade);
            btnUpgradeMax.OnClickAsObservable().Subscribe(_ =>
            {
                _heroManager.UpgradeSkillToMax(heroId, skillId);
            }).AddTo(this);
            // Replaces whatever row list was serialized.
            _skillAttributeItems = _skillAttributeContainer.GetListComponent<SkillAttributeItem>();
      
        }

        void Start()
        {
            nextSkill.onClick.AddListener(NextSkill);
            preSkill.onClick.AddListener(PreviousSkill);
            RefreshUi(heroId, skillId, skillLevel);

        }

        void NextSkill()
        {
            // Wraps 3 back to 0, so skill indices run 0 to 3.
            if (skillId < 3)
            {
                skillId += 1;
            }
            else
            {
                skillId = 0;
            }
            MessageBroker.Default.Publish(new
                                          SkillSelectEvent(skillId, heroId)
                                         );
        }
        void PreviousSkill()
        {
			if (skillId > 0)
            {
                skillId -= 1;
            }
            else
            {
                // Wraps 0 round to 3, mirroring NextSkill.
                skillId = 3;
            }
            MessageBroker.Default.Publish(new
                                          SkillSelectEvent(skillId, heroId)
                                         );
        }

        #endregion

        #region handling logic
        /// <summary>
        /// Refreshs the user interface.
        /// </summary>
        /// <param name="heroId">Hero id.</param>
		/// <param name="skillId">Skill id.</param>
		/// <param name="skillLevel">Skill level.</param>
        public void RefreshUi(HeroId heroId, int skillId, int skillLevel)
        {
            this.heroId = heroId;

            
			bool isContainHero = _heroManager.IsContainHero (this.heroId);
			// Only an owned hero comes from HeroManager; any other is built by the hero database
			// for display, and this flag also decides whether upgrades are offered.
			hero = isContainHero? _heroManager.GetHero(heroId)
				: _heroDatabase.GetHero(heroId, 1, 1, null, null);

            maxSkillLevel = hero.HeroStar * 30;

            this.skillId = skillId;
			this.skillLevel = skillLevel;
			// Levels are 0-based, so the cap is stars × 30 − 1: a 3-star hero gets 89, shown as
			// "Max level : 90".
			maxSkillLevel = hero.HeroStar * 30 - 1;

			var isPassSkill = heroSkillDatabaseManager.IsPassive(heroId, skillId);
			var typeStr = isPassSkill ? "PassiveSkill" : "ActiveSkill";
			textSkillType.text = GameSettingManager.GetString (typeStr);

			// The cost of the next single upgrade from the current level, with N0 grouping, e.g.
			// "12,500".
			_textGoldUpgrade.text = string.Format("{0:N0}",_heroDatabase.GetGoldForSkillUpgrade(this.skillLevel));
			_textLevelMax.text = string.Format (TEXT_MAX_LEVEL, maxSkillLevel+ 1);

			SkillTextDataStruct textData = _heroDatabase.GetSkillTextData (heroId, skillId);
			_textSkillName.text = GameSettingManager.GetString(textData.Name);
			_textSkillDescription.text = GameSettingManager.GetString(textData.Desc);
				
			SkillVisualData collectionData = _heroDatabase.HeroSkillVisualCategory[heroId][skillId];
			_iconSkill.sprite = collectionData.SkillIcon;

            RefreshSkillDetail(isContainHero);
        }

        private void RefreshSkillDetail(bool isOwn)
        {
            // Shown 1-based: skillLevel 0 displays "Level 1".
            _textCurrentLevel.text = string.Format("Level {0}", skillLevel + 1);

            // current level row
            List<VisualSkillDataConfig> skills = heroSkillDatabaseManager.GetHeroSkillInfoData(heroId, skillId, skillLevel);
            int rowNum = skills.Count;
			int skillAttributeNum = _skillAttributeItems.Count;
			// The pool only grows, by the items from index skillAttributeNum up to rowNum; surplus
			// items are hidden rather than removed.
			if (skillAttributeNum < rowNum) {
				List<SkillAttributeItem> listItems = new List<SkillAttributeItem> ();
				TrashMan.AddMissingItemToList<SkillAttributeItem> (skillAttributeNum, rowNum,
					prefabSkillRow, _skillAttributeContainer, out listItems, Vector3.one);

				_skillAttributeItems.AddRange (listItems);
			}
			for (int i = 0; i < _skillAttributeItems.Count; i++) {

				_skillAttributeItems [i].IsActive = (i < rowNum);

				if (i < rowNum) {
					
					_skillAttributeItems [i].RefreshUi (skills[i],false);

                }
            }

            // progressing
            if (skillLevel == maxSkillLevel || !isOwn)
            {
                // At the cap, or for a hero the player does not own, both buttons are disabled and
                // the next and max columns are cleared.
                _btnUpgrade.interactable = false;
                _textNextLevel.text = string.Empty;
                textSkillLevelMax.text = string.Empty;
                textGoldValueForMaxUpgrade.text = string.Empty;

                btnUpgradeMax.interactable = false;


                for (int i= 0; i< skills.Count; i++)
                {
					_skillAttributeItems[i].TextAttributeNextLevel.text = string.Empty;
					_skillAttributeItems[i].TextAttLevelMax.text = string.Empty;
                    
                }
            }
            else if (skillLevel < maxSkillLevel && isOwn)
            {
                // The single upgrade needs ownership and Interactable.
                _btnUpgrade.interactable = isOwn && Interactable;
                _textNextLevel.text = string.Format("Level {0}", skillLevel + 2);


                // levelMax is the highest level the hero database predicts as reachable below the
                // cap, and goldForMax is the cost from the current level up to it.
                int levelMax = _heroDatabase.PredicLelvelSkillUpgradeable(skillLevel, maxSkillLevel);
                int goldForMax = _heroDatabase.GetGoldToUpgradeMaxSkill(skillLevel, levelMax);


                // If levelMax is no more than one level ahead, the max upgrade adds nothing beyond
                // the single upgrade, so its label, button and column are hidden: at skillLevel
                // 10, levelMax 11 is skipped, while 15 shows "Level 16".
                bool levelMaxSkipped = levelMax <= skillLevel + 1;
				textSkillLevelMax.text = levelMaxSkipped ? string.Empty :string.Format("Level {0}", levelMax + 1);
                btnUpgradeMax.interactable = !levelMaxSkipped && isOwn && Interactable;
                
                
                // Filled even when the max upgrade is skipped.
                textGoldValueForMaxUpgrade.text = string.Format("Max Upgrade {0:N0}", goldForMax);
                   




                // Next and max level lists are indexed by the current level's row count, so they
                // need at least that many entries.
                List<VisualSkillDataConfig> nextLevelSkills = heroSkillDatabaseManager.GetHeroSkillInfoData(heroId, skillId, skillLevel + 1);
				List<VisualSkillDataConfig> maxLevelSkills = heroSkillDatabaseManager.GetHeroSkillInfoData(heroId, skillId, levelMax);
                for (int i = 0; i < skills.Count; i++)
                {
                    _skillAttributeItems[i].TextAttributeNextLevel.text = nextLevelSkills[i].value;

					_skillAttributeItems[i].TextAttLevelMax.text = levelMaxSkipped? string.Empty : maxLevelSkills[i].value;
                }
            }


			// Recomputes the scroll size after rows were shown or hidden.
			_scrollSizeUpdate.UpdateSizeVerticalLayout (true, false);


		}


        public void Close()
        {
            // Hides through a cover event instead of deactivating the object directly.
            EventDispatcherPortal.Dispatch(new ShowUIWithCoverEvent(transform.rectTransform(), false, true, 230f));
        }

        private void Upgrade()
        {
			_heroManager.UpgradeSkill(heroId, skillId);
        }

        void AddSkillDetailRow(int numberRow)
        {
            for (int i = 0; i < numberRow; i++)
            {
                GameObject item = TrashMan.spawn(prefabSkillRow);
                // SetParent keeps world scale by default, so localScale is reset to 1 to match the
                // container.
                item.transform.SetParent(_skillAttributeContainer);
                item.transform.localScale = new Vector3(1, 1, 1);
                _skillAttributeItems.Add(item.GetComponent<SkillAttributeItem>());


            }
        }


        #endregion


    }
}
