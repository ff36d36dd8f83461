/*
 * Shows how many attack chances the floor in currentFloor has left, and opens that floor's sweep
 * buttons. It listens for FloorDataChanged and refreshes only when the event names its own floor,
 * so a sweep of another floor leaves it alone.
 */
using System.Collections.Generic;
using Assets.Scripts.Tower.UiControlder.ClearFloorUi;
using Tower.Logic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Tower.UiControlder
{
    /// <summary>
    /// The chosen floor's main button: its attack chances left, and the way to its sweep buttons.
    /// </summary>
    public class ButtonClearFloorMain : MonoBehaviour
    {
        [SerializeField] private Text chanceText;
        [SerializeField] private List<ClearFloorButtonUiHanlder> clearButtons;

        /// <summary>
        /// Must be set before Refresh or ShowClearButtons, since both read it.
        /// </summary>
        public int currentFloor;

        private void Awake()
        {
            MessageBroker.Default.Receive<FloorDataChanged>().Subscribe(OnFloorDataChanged).AddTo(this);
        }

        private void OnFloorDataChanged(FloorDataChanged @event)
        {
            if (@event.FloorId == currentFloor)
            {
                Refresh();
            }
        }

        public void Refresh()
        {
            chanceText.text = $"{TowerManager.Instance.GetAtkChance(currentFloor)}";
        }

        public void ShowClearButtons()
        {
            foreach (var clearButton in clearButtons)
            {
                clearButton.gameObject.SetActive(true);
                // Set before Refresh, so each sweep button reads this floor.
                clearButton.CurrentFloor = currentFloor;
                clearButton.Refresh();
            }
        }
    }
}
