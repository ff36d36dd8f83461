/*
 * Shows the name, description and icon of one tower skill. It reloads them from CTManager only
 * after SetData has changed the skill id or level, so opening the same skill again skips the
 * lookup.
 */
using CongThanhChien.TowerSystem.Models;
using UnityEngine;
using UnityEngine.UI;

namespace CongThanhChien.TowerSystem.UiControler.UpgradeTower
{
    public class CTSkillDetailPopup : MonoBehaviour

    {
        [SerializeField] private Image icon;
        [SerializeField] private Text nameText;
        [SerializeField] private Text descText;
        public TowerSkillId SkillId;
        public int SkillLevel;
        public bool NeedRefresh;

        /// <summary>
        /// Only flags a change; the caller must call Refresh afterwards to update what is shown.
        /// </summary>
        public void SetData(TowerSkillId id,int level=0)
        {
            if (SkillId!=id || SkillLevel!=level)
            {
                NeedRefresh = true;
            }

            SkillId = id;
            SkillLevel = level;
        }

        public void Refresh()
        {
            if (!NeedRefresh)
            {
                return;
            }

            var data = Common.Utilities.Singleton<CTManager>.Instance.GetSkillData(SkillId);
            nameText.text = data.SkillName;
            descText.text = data.SkillDescription;
            icon.sprite = data.Icon;
            NeedRefresh = false;
        }
    }
}
