using Common.Utilities;
using GameEvent;
using GameEvent.Events.Map;
using UnityEngine;
using UnityEngine.UI;

namespace MapSystem.UI_Controler
{
    /// <summary>
    /// One dot of the map's stage indicator: clicking it asks the map for its stage.
    /// </summary>
    public class StageIndicator : MonoBehaviour
    {
        [SerializeField] private int stageId;
        [SerializeField] private Button button;

        private void Awake()
        {
            button.onClick.AddListener(() => Singleton<EventDispatcher>.Instance.Dispatch(new MapIndicatorClickEvent(stageId)));
        }
    }
}
