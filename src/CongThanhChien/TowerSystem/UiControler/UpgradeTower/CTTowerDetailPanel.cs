/*
 * Shows one tower's details (name, level, stars, stats, upgrade costs and skill icons) and sends
 * upgrade button presses to CTManager. While enabled it listens on the MessageBroker. Tower icon
 * clicks switch towerId, level-up and unlock events redraw the panel, and skill icon press and
 * release open and close the skill popup. RefreshDetailPanel rebuilds everything from CTManager
 * data. Towers with an id of 100 or more are drawn as capitals, which evolve and show no stars or
 * skills.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Hero.Data;
using CongThanhChien.TowerSystem.Models;
using Hero.Models;
using Hero.UI_Controler;
using MainMenu;
using TankHelper;
using HedgehogTeam.EasyTouch;
using UIControlder;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Common.UI;
using Common.Utilities;
using GameEvent;
using CongThanhChien.TowerSystem.UiControler.Upgrade_skill;
using Assets.Scripts.CongThanhChien.TowerSystem.UiControler.UpgradeTower;
using Random = System.Random;

namespace CongThanhChien.TowerSystem.UiControler.UpgradeTower
{
    public class CTTowerDetailPanel : MonoBehaviour
    {
        [Header("Stats")] [Space(10)] [SerializeField]
        AttributeShower atkAttribute;

        [SerializeField] AttributeShower armorAttribute;
        [SerializeField] AttributeShower hpAttribute;
        [SerializeField] AttributeShower atkSpeedAttribute;


        [Space(10)] [Header("Button upgrade")] [SerializeField]
        Button btnUpgradeCapital;

        [SerializeField] Button btnUpgrade2;
        [SerializeField] Button btnShowUpgradeSkillPanel;
        [SerializeField] private List<ShowResourceValue> towerUpgradeValue;
        [SerializeField] private ShowResourceValue capitalEvoValue;


        [Space(10)] [Header("Skill icon")] [SerializeField]
        List<CTSkillIcon> skillUilist;

        [SerializeField] CTSkillDetailPopup skillDetailPopup;
        [SerializeField] UpgradeSkillPanel upgradeSkillPanel;


        [Space(10)] [Header("Tower Detail")] [SerializeField] private Image levelBgImage;

        [SerializeField] Text towerNameText;
        [SerializeField] Text towerLevelText;
        [SerializeField] Text towerDesText;
        [SerializeField] HeroStarManager starManager;
        [SerializeField] private List<Sprite> bgLevelList;
        [SerializeField] private List<Color> textColor;


        CTManager ctManager;
        /// <summary>
        /// Holds the subscriptions made in OnEnable; they are cleared on disable so that enabling
        /// again does not subscribe twice.
        /// </summary>
        CompositeDisposable disposable;
        /// <summary>
        /// The tower shown. If it is None on enable, it falls back to the player's current tower,
        /// and a tower picked earlier is kept when the panel is enabled again.
        /// </summary>
        public TowerId towerId;


        private void Awake()
        {
            ctManager = Singleton<CTManager>.Instance;
            disposable = new CompositeDisposable();
            btnUpgradeCapital.onClick.AddListener(EvolveCapital);
            btnUpgrade2.onClick.AddListener(OnBtnUpgrade2Clicked);
            btnShowUpgradeSkillPanel.onClick.AddListener(ShowPanelUpgradeSkill);
        }

        private void OnEnable()
        {
            MessageBroker.Default.Receive<CTEventIconSkillClicked>().Subscribe(OnIconSkillClicked).AddTo(disposable);
            MessageBroker.Default.Receive<CTEvents>().Subscribe(OnGetCtEvents).AddTo(disposable);
            MessageBroker.Default.Receive<CTEventTowerLevelUp>().Subscribe(OnTowerLevelUp).AddTo(disposable);
            MessageBroker.Default.Receive<CTEventTowerIconClicked>().Subscribe(OnTowerIconClicked).AddTo(disposable);
            MessageBroker.Default.Receive<CTEventTowerUnlock>().Subscribe(@event => { RefreshDetailPanel(); })
                .AddTo(disposable);
            if (towerId == TowerId.None)
            {
                towerId = ctManager.GetCurrentTower();
            }

            RefreshDetailPanel();
        }

        private void OnTowerLevelUp(CTEventTowerLevelUp @event)
        {
            RefreshDetailPanel();
        }

        private void OnDisable()
        {
            disposable.Clear();
        }

        private void OnTowerIconClicked(CTEventTowerIconClicked @event)
        {
            towerId = @event.towerId;
            RefreshDetailPanel();
        }

        /// <summary>
        /// Only CloseSkillPopup is handled; any other CTEvents id throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void OnGetCtEvents(CTEvents ctEvents)
        {
            switch (ctEvents.eventId)
            {
                case CTEventId.CloseSkillPopup:
                    skillDetailPopup.gameObject.SetActive(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The popup is activated before Refresh, and Refresh reloads only if the skill or level
        /// differs from the one last shown.
        /// </summary>
        private void OnIconSkillClicked(CTEventIconSkillClicked @event)
        {
            skillDetailPopup.SetData(@event.SkillId, @event.SkillLevel);
            skillDetailPopup.gameObject.SetActive(true);
            skillDetailPopup.Refresh();
        }

        private void RefreshDetailPanel()
        {
            var currentTower = ctManager.GetCurrentTower();
            var isOwnTower = ctManager.IsOwnTower(towerId);
            // Ids of 100 and above are capitals. This decides the star display, the colour index,
            // where the stats come from, the evolve button and whether skill icons show.
            var isCapital = (int) towerId >= 100;
            CTTowerModel currTower = isOwnTower
                ? ctManager.GetFullDataUserTower(towerId)
                : ctManager.GetFullDataTower(towerId, 0);
            // Level is zero-based and shown as Level + 1. With TowerLevelMax 30, the top level is
            // 29, shown as 30.
            var isTowerMaxLevel = currTower.Level >= ctManager.GetDatabase().TowerLevelMax-1;

            starManager.SetStar(isCapital?currTower.UpgradeLevel+1:currTower.Star );
            starManager.gameObject.SetActive(!isCapital);
            towerLevelText.text = $"{currTower.Level + 1}";
            towerNameText.text = currTower.TowerName;
            // Colour and background share one index: Star − 1 for normal towers (3 stars gives 2)
            // and UpgradeLevel + 1 for capitals (UpgradeLevel 0 gives 1). Both lists need entries
            // up to the highest index used.
            towerNameText.color = textColor[isCapital ? currTower.UpgradeLevel + 1 : currTower.Star - 1];
            levelBgImage.sprite = bgLevelList[isCapital ? currTower.UpgradeLevel + 1 : currTower.Star - 1];

            towerDesText.text = currTower.TowerDes;

            var atribute = isCapital
                ? ctManager.GetCapitalAttribute(currTower)
                : currTower.GetHeroBaseAttribute(1);
            var atributeDisplay = atribute.GetAttributeDisplay();
            // The display dictionary is indexed by the localised word for each stat, so it must
            // contain an entry for each of these four words.
            atkAttribute.ShowAttributeStat(string.Empty, atributeDisplay[GameSettingManager.GetString("PhysicalDamage Word")].value);
            armorAttribute.ShowAttributeStat(string.Empty, atributeDisplay[GameSettingManager.GetString("Armor Word")].value);
            hpAttribute.ShowAttributeStat(string.Empty, atributeDisplay[GameSettingManager.GetString("Health Word")].value);
            atkSpeedAttribute.ShowAttributeStat(string.Empty, atributeDisplay[GameSettingManager.GetString("AttackSpeed Word")].value);

            var upgradeData = ctManager.GetTowerUpgradeData(currTower.Level);

            if (upgradeData != null)
            {
                // Each cost entry fills one slot, so towerUpgradeValue needs at least as many
                // slots as there are entries. At max level every slot shows MAX LEVEL instead of a
                // cost.
                for (int i = 0; i < upgradeData.UpgradeCostList.Count; i++)
                {
                    if (!isTowerMaxLevel)
                    {
                        towerUpgradeValue[i].SetValue(upgradeData.UpgradeCostList[i]); ;
                    }
                    else
                    {
                        towerUpgradeValue[i].SetMessage("MAX LEVEL");
                    }

                }
            }
            // These general settings come first. For capitals, the block below overrides
            // btnUpgrade2.interactable and may show the evolve button.
            btnUpgrade2.interactable = isOwnTower;
            btnShowUpgradeSkillPanel.gameObject.SetActive(isOwnTower && !isCapital);
            


            btnUpgrade2.gameObject.SetActive(isOwnTower);
            btnUpgradeCapital.gameObject.SetActive(false);
            if (isCapital)
            {
                // The level cap for the current evolve stage. Example: step 10 and UpgradeLevel 0
                // give 10. While Level is below 9 (shown 1–9), the level button works and evolve
                // stays hidden. At Level 9 (shown 10), the level button is disabled, and evolve
                // appears if the tower is owned and not at max level.
                var currentUpgradeLevel = (currTower.UpgradeLevel+1) * ctManager.UpgradeDataBase().CapitalUpgradeLevelStep;
                btnUpgradeCapital.gameObject.SetActive(!isTowerMaxLevel && isOwnTower &&  !(currTower.Level < currentUpgradeLevel-1));
                // The evolve cost is taken by the current UpgradeLevel, so the list needs an entry
                // for every stage reached.
                capitalEvoValue.SetValue(ctManager.UpgradeDataBase().CapitalUpgradeResourceList[currTower.UpgradeLevel]);
                btnUpgrade2.interactable = currTower.Level < currentUpgradeLevel-1;

            }




            var skillIds = currTower.SkillIds;
            var length = skillIds.Count;

            // Icons past the tower's skill count are hidden, and so are all icons for capitals.
            // Hidden icons keep their old skill id.
            for (int i = 0; i < skillUilist.Count; i++)
            {
                if (i < length)
                {
                    skillUilist[i].skillId = skillIds[i];
                    skillUilist[i].RefreshUi(ctManager.GetSkillIcon(skillIds[i]));
                }

                skillUilist[i].SetActive(i < length && !isCapital );
            }
        }


        public void OnBtnUpgrade1Clicked()
        {
            btnUpgrade2.gameObject.SetActive(true);
        }

        /// <summary>
        /// Asks CTManager for one level. The panel redraws when a CTEventTowerLevelUp arrives, not
        /// here.
        /// </summary>
        public void OnBtnUpgrade2Clicked()
        {
            ctManager.UpgradeTowerLevel(towerId, 1);
        }

        public void OnCancelUpgrade()
        {
            btnUpgrade2.gameObject.SetActive(false);
        }


        /// <summary>
        /// towerId is handed over before the show call, because UpgradeSkillPanel reads it when it
        /// refreshes on enable.
        /// </summary>
        public void ShowPanelUpgradeSkill()
        {
            upgradeSkillPanel.towerId = towerId;
            EventDispatcherPortal.ShowUIWithCoverEvent(upgradeSkillPanel.rectTransform(), true, true, 230f);
        }

        public void EvolveCapital()
        {
            ctManager.EvolveCapital(towerId);
        }
    }
}
