/*
 * Keeps a fixed row of tower icons current. While enabled, it refreshes every icon on a level-up
 * and moves the highlight to whichever tower icon is clicked.
 */
using System.Collections.Generic;
using Common.Utilities;
using UniRx;
using UnityEngine;

namespace CongThanhChien.TowerSystem.UiControler.UpgradeTower
{
    /// <summary>
    /// The row of tower and capital icons: each shows its tower, and the one clicked is highlighted.
    /// </summary>
    public class CTTowerListUi : MonoBehaviour
    {
        [SerializeField] private List<CTTowerIcon> towerIcons;

        /// <summary>
        /// Collects the subscriptions made in OnEnable. OnDisable clears them, so a list that is
        /// enabled again does not receive each message twice.
        /// </summary>
        private readonly CompositeDisposable disposable = new CompositeDisposable();

        private void OnEnable()
        {
            MessageBroker.Default.Receive<CTEventTowerIconClicked>().Subscribe(@event => SetHightLight(@event.towerId)).AddTo(disposable);
            MessageBroker.Default.Receive<CTEventTowerLevelUp>().Subscribe(@event => Refresh()).AddTo(disposable);
            // The list refreshes and highlights on enable too, so it matches the current state
            // before any click. The highlight starts on CTManager's current tower.
            Refresh();
            SetHightLight(Singleton<CTManager>.Instance.GetCurrentTower());
        }

        private void OnDisable()
        {
            disposable.Clear();
        }

        private void Refresh()
        {
            foreach (var towerIcon in towerIcons)
            {
                // Each icon is made active before its refresh.
                towerIcon.SetActive(true);
                towerIcon.RefreshUi();
            }
        }

        private void SetHightLight(Models.TowerId towerId)
        {
            foreach (var towerIcon in towerIcons)
            {
                // Every icon gets the id and decides for itself whether it is the one highlighted.
                towerIcon.SetHightLight(towerId);
            }
        }
    }
}
