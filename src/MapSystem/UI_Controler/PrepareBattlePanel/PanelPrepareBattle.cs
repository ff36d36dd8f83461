using Common.Utilities;
using Database;
using GameEvent;
using GameEvent.Events.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace MapSystem.UI_Controler.PrepareBattlePanel
{
    /// <summary>
    /// The panel before a map's battle: which map ("stage-map") and its stars.
    /// </summary>
    public class PanelPrepareBattle : MonoBehaviour
    {
        [SerializeField] private Text textMapName;
        [SerializeField] private MapItemStarManager starManager;

        public int CurrentMapId { get; set; }

        private void Awake()
        {
            Singleton<EventDispatcher>.Instance.AddListener<ClosePreparePanelEvent>(OnClosePreparePanel);
        }

        private void OnDestroy()
        {
            Singleton<EventDispatcher>.Instance?.RemoveListener<ClosePreparePanelEvent>(OnClosePreparePanel);
        }

        public void RefreshUi()
        {
            var maps = Singleton<DatabaseManager>.Instance.MapDatabaseManager;
            textMapName.text = string.Format("{0}-{1}", maps.GetStageByMapId(CurrentMapId) + 1, maps.GetMapIdInStage(CurrentMapId) + 1);
            starManager.SetStar(maps.GetStar(CurrentMapId));
        }

        private void OnClosePreparePanel(ClosePreparePanelEvent @event)
        {
            EventDispatcherPortal.ShowUIWithCoverEvent(transform.rectTransform(), false);
        }
    }
}
