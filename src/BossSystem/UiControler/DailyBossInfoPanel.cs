using BossSystem.Data;
using Common.Utilities;
using Database;
using UnityEngine;
using UnityEngine.UI;

namespace BossSystem.UiControler
{
    /// <summary>
    /// One daily boss: its name and the health it has left today.
    /// </summary>
    public class DailyBossInfoPanel : MonoBehaviour
    {
        [SerializeField] private Text bossName;
        [SerializeField] private Text bossHp;

        public void RefreshUi(BossId bossId)
        {
            var boss = Singleton<DatabaseManager>.Instance.BossDatabaseManager.DailyBosses.Find(state => state.BossId == bossId);
            bossName.text = bossId.ToString();
            bossHp.text = "HP " + boss.Hp;
        }
    }
}
