/*
 * One entry in the tower list. RefreshUi draws its icon, one-based level, party mark and lock from
 * CTManager, and a click publishes CTEventTowerIconClicked so CTTowerDetailPanel switches to this
 * tower.
 */
using HedgehogTeam.EasyTouch;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Hero.UI_Controler;

namespace CongThanhChien.TowerSystem.UiControler.UpgradeTower
{
    public class CTTowerIcon : MonoBehaviour
    {
        [SerializeField] Image icon;
        [SerializeField] Text levelText;
        [SerializeField] private HeroStarManager starManager;
        [SerializeField] private GameObject partyIconObj;
        [SerializeField] private GameObject lockObj;
        [SerializeField] private GameObject effectLevelUp;


        [SerializeField] GameObject imgHightLight;
        [SerializeField] private QuickTap tapControler;

        public Models.TowerId towerId;

        CTManager ctManager;

        public void RefreshUi()
        {
            if (ctManager == null)
            {
                ctManager = Common.Utilities.Singleton<CTManager>.Instance;
            }

            var isCapital = (int) towerId >= 100;
            var tower = ctManager.GetTowerVisual(towerId);
            var currenTower = ctManager.GetCurrentTower();
            var isOwnTower = ctManager.IsOwnTower(towerId);
            var towerData = isOwnTower ? ctManager.GetFullDataUserTower(towerId) : ctManager.GetFullDataTower(towerId);

            levelText.text = $"{towerData.Level+1}";
            icon.sprite = tower.Icon;

            // The party mark shows only on the player's current tower, and only when it is owned.
            // Towers that are not owned show the lock and base data.
            partyIconObj.SetActive(currenTower == towerId && isOwnTower);
            lockObj.SetActive(!isOwnTower);

            // Stars are set one frame later. AddTo(this) disposes the pending timer if this object
            // is destroyed first.
            Observable.TimerFrame(1).Subscribe(l => { starManager.SetStar(towerData.Star); }).AddTo(this);
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void OnClicked()
        {
            MessageBroker.Default.Publish(new CTEventTowerIconClicked(towerId));
        }

        /// <summary>
        /// Each icon compares the given id with its own, so calling this on every icon highlights
        /// only the icons that match.
        /// </summary>
        public void SetHightLight(Models.TowerId towerId)
        {
            imgHightLight.SetActive(towerId == this.towerId);
        }

        public void AssignTower()
        {
        }
    }
}
