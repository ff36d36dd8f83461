using System.Collections.Generic;
using BossSystem.Data;
using Common.Utilities;
using Database;
using UnityEngine;
using UnityEngine.UI;

namespace BossSystem.UiControler
{
    /// <summary>
    /// Today's daily bosses, one line each with its health, and the one selected.
    /// </summary>
    public class ListDailyBossPanel : MonoBehaviour
    {
        [SerializeField] private List<Text> bossTexts;

        /// <summary>The selected boss's position in the list of daily bosses.</summary>
        public int CurrentBossSelected { get; private set; }

        public void RefreshUi(BossId bossId)
        {
            var bosses = Singleton<DatabaseManager>.Instance.BossDatabaseManager.DailyBosses;
            CurrentBossSelected = bosses.FindIndex(boss => boss.BossId == bossId);
            for (int i = 0; i < bossTexts.Count; i++)
            {
                bossTexts[i].gameObject.SetActive(i < bosses.Count);
                if (i < bosses.Count)
                {
                    bossTexts[i].text = (i == CurrentBossSelected ? "> " : "") + bosses[i].BossId + " " + bosses[i].Hp;
                }
            }
        }
    }
}
