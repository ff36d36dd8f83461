/*
 * Draws a team preview from teamData: the hero portraits go through TeamPreviewPanel, and the
 * capital and tower images get their level labels. teamData must be assigned before RefreshUi;
 * when it is null, the method only fetches CTManager and leaves the view unchanged.
 */
using BossSystem.UiControler;
using Common.Utilities;
using CongThanhChien.TowerSystem.Models;
using Database;
using Hero.Manager;
using UnityEngine;

namespace CongThanhChien.TowerSystem.UiControler
{
    public class CTTeamPreviewUi : MonoBehaviour
    {
        [SerializeField] private CTTowerUi capitalUi;
        [SerializeField] private CTTowerUi towerUi;
        [SerializeField] private TeamPreviewPanel teamPreview;
        
        public  CTTeamData teamData;
        
        private CTManager                 ctManager;
        public bool     isEnemy;

        public void RefreshUi()
        {
            if(ctManager == null)
            {
                    ctManager = Singleton<CTManager>.Instance;
            }
            if(teamData != null)
            {
                var heroDatabaseManager = Singleton<DatabaseManager>.Instance.HeroDatabaseManager;
                var heroList = heroDatabaseManager.GetListBaseHero(teamData.HeroList);
                teamPreview.RefreshUi(heroList);

                var capitalVisual = ctManager.GetTowerVisual(teamData.CapitalData.Id);
                var towerVisual = ctManager.GetTowerVisual(teamData.TowerData.Id);

                // isEnemy picks the enemy sprite set for the capital only; the tower always uses
                // TowerVisual.
                var cppitalVisualList = isEnemy ? capitalVisual.EnemyTowerVisuals : capitalVisual.TowerVisual;
                
                // The capital sprite is indexed by UpgradeLevel while its label shows Level, so
                // the list needs an entry for every upgrade level.
                capitalUi.SetData(cppitalVisualList[teamData.CapitalData.UpgradeLevel], $"Lv.{teamData.CapitalData.Level}");
                // The tower sprite index is Level integer-divided by TowerChangeVisualLevel, so
                // with a step of 5, levels 0 to 4 use sprite 0 and level 7 uses sprite 1.
                towerUi.SetData(towerVisual.TowerVisual[teamData.TowerData.Level / ctManager.GetDatabase().TowerChangeVisualLevel], $"Lv.{teamData.TowerData.Level}");
            }
        }
    }
}
