using Common.Utilities;
using Database;
using GameEvent;
using GameEvent.Events.Map;
using UnityEngine;
using UnityEngine.UI;

namespace MapSystem.UI_Controler
{
    /// <summary>
    /// One dot of the map's stage indicator: clicking it asks the map for its stage, when that stage is open as
    /// NextStage opens it (the first stage, or one whose previous stage has a star on its last map).
    /// </summary>
    public class StageIndicator : MonoBehaviour
    {
        [SerializeField] private int stageId;
        [SerializeField] private Button button;

        private void Awake()
        {
            button.onClick.AddListener(() =>
            {
                if (stageId == 0 || Singleton<DatabaseManager>.Instance.MapDatabaseManager.GetStarOfLastMap(stageId - 1) > 0)
                {
                    Singleton<EventDispatcher>.Instance.Dispatch(new MapIndicatorClickEvent(stageId));
                }
            });
        }
    }
}
