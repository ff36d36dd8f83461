/*
 * One card in the skill upgrade panel, for the skill at a given index of a tower. Refresh shows
 * its icon, name, one-based level, cost, and the stats for this level and the next. It then picks
 * one of three states: at max level, blocked until the tower levels up, or upgradable. SetData
 * must come before Refresh, and Refresh before UpgradeSkill, which uses the CTManager that Refresh
 * fetches. While enabled, each CTEventSkillLevelUp redraws the card.
 */
using System;
using Common.UI;
using Common.Utilities;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using CongThanhChien.TowerSystem.Models;
using Random = System.Random;

namespace CongThanhChien.TowerSystem.UiControler.Upgrade_skill
{
    public class SkillCardUi : MonoBehaviour
    {
        [SerializeField] private Image skillIcon;

        [SerializeField] private Text skillNameText;

        [SerializeField] private Text skillLevelText;
        //show message
        [SerializeField] private Text towerLevelRequireMessage;

        //button upgrade skill
        [SerializeField] private Button btnUpgrade;
        [SerializeField] private ShowResourceValue upgradeValueUi;
        [SerializeField] private SkillDesUi currentLevelSkillDes;
        [SerializeField] private SkillDesUi nextLevelLevelSkillDes;


        private TowerId towerId;
        private int skillIndex;
        private CTManager ctManager;
        private CompositeDisposable disposable;

        private void Awake()
        {
            disposable = new CompositeDisposable();
        }

        private void OnEnable()
        {
            MessageBroker.Default.Receive<CTEventSkillLevelUp>().Subscribe(OnSkillLevelUp).AddTo(disposable);
        }

        private void OnDisable()
        {
            disposable.Clear();
        }

        /// <summary>
        /// Redraws on any skill level-up, not only this card's, because the event is not checked.
        /// </summary>
        private void OnSkillLevelUp(CTEventSkillLevelUp ctEvents)
        {
            Refresh();
        }

        public void SetData(TowerId id, int index = 0)
        {
            towerId = id;
            skillIndex = index;
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void Refresh()
        {
            if (ctManager == null)
            {
                ctManager = Singleton<CTManager>.Instance;
            }

            // skillIndex must be a valid index into both SkillIds and SkillsLevel of the player's
            // tower data.
            var currTower = ctManager.GetFullDataUserTower(towerId);
            var skillModel = ctManager.GetSkillData(currTower.SkillIds[skillIndex]);
            var skillLevel = currTower.SkillsLevel[skillIndex];


            this.skillIcon.sprite = skillModel.Icon;
            skillNameText.text = skillModel.SkillName;
            skillLevelText.text = $"Lv.{skillLevel + 1}";
            // Only the first entry of the cost list is shown.
            upgradeValueUi.SetValue(ctManager.GetResourceForUpgradeSkill(skillLevel).UpgradeCostList[0]);

            // Skill level is zero-based like tower level. With SkillLevelMax 5, the last level is
            // 4, shown as Lv.5.
            bool isMaxSkillLevel = skillLevel == ctManager.GetDatabase().SkillLevelMax - 1;
            currentLevelSkillDes.SetData($"Current Level (Lv.{skillLevel + 1})",
                ctManager.GetSkillDataConfig(towerId, skillIndex, skillLevel));
            //check show message not enough level
            
            if (isMaxSkillLevel)
            {
                // The max check comes first, so a maxed skill never shows the tower requirement.
                towerLevelRequireMessage.gameObject.SetActive(true);
                towerLevelRequireMessage.text = string.Format($"This skill has reached the maximum level");
                btnUpgrade.gameObject.SetActive(false);
                nextLevelLevelSkillDes.gameObject.SetActive(false);
            }
            else if (currTower.Level == skillLevel)
            {
                // A skill cannot pass its tower's level. With tower Level 4 (Lv.5) and skill level
                // 4, the card shows Tank Lv.6 required and hides the button, but still previews
                // the next level.
                towerLevelRequireMessage.gameObject.SetActive(true);
                towerLevelRequireMessage.text = string.Format($"Tank Lv.{currTower.Level + 2} required");
                btnUpgrade.gameObject.SetActive(false);
                nextLevelLevelSkillDes.gameObject.SetActive(true);
                nextLevelLevelSkillDes.SetData($"Next Level (Lv.{skillLevel + 2})",
                    ctManager.GetSkillDataConfig(towerId, skillIndex, skillLevel + 1));
            }
            else
            {
                towerLevelRequireMessage.gameObject.SetActive(false);
                btnUpgrade.gameObject.SetActive(true);
                nextLevelLevelSkillDes.gameObject.SetActive(true);
                nextLevelLevelSkillDes.SetData($"Next Level (Lv.{skillLevel + 2})",
                    ctManager.GetSkillDataConfig(towerId, skillIndex, skillLevel + 1));
            }
        }

        public void UpgradeSkill()
        {
            ctManager.UpgradeTowerSkill(towerId, skillIndex);
        }
    }
}
