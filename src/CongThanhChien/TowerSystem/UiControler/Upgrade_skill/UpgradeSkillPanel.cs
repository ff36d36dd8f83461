/*
 * Lists a card for each skill of the tower in towerId and refreshes on every enable, so towerId
 * has to be set before the panel is shown. Cards within the skill count get the tower and index
 * before their own Refresh, which reads both. The rest are hidden, and the scroll area is resized
 * to fit.
 */
using System.Collections.Generic;
using Common.Utilities;
using CongThanhChien.TowerSystem.Models;
using GameEvent;
using TankHelper;
using UIControlder;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace CongThanhChien.TowerSystem.UiControler.Upgrade_skill
{
    public class UpgradeSkillPanel : MonoBehaviour
    {
        [SerializeField] private List<SkillCardUi> skillCards;
        [SerializeField] private UpdateScrollSize resizeScroll;

        private CTManager ctManager;

        private void OnEnable()
        {
            Refresh();
        }

        public void Close()
        {
            // Hides the panel through the same portal call that shows it, with false in place of
            // true.
            EventDispatcherPortal.ShowUIWithCoverEvent(transform.rectTransform(), false, true, 230f);
        }


        public TowerId towerId;


        public void Refresh()
        {
            if (ctManager == null)
            {
                ctManager = Singleton<CTManager>.Instance;
            }

            CTTowerModel currTower = ctManager.GetFullDataUserTower(towerId);
            var skillIds = currTower.SkillIds;
            var length = skillIds.Count;

            for (int i = 0; i < skillCards.Count; i++)
            {
                if (i < length)
                {
                    skillCards[i].SetData(towerId, i);
                    skillCards[i].Refresh();
                }

                skillCards[i].SetActive(i < length);
            }

            resizeScroll.UpdateHorizontalLayout();
        }
    }
}
