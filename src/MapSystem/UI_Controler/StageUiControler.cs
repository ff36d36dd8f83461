using System.Collections.Generic;
using Common.Utilities;
using Database;
using GameEvent;
using GameEvent.Events.Map;
using MapSystem.Model;
using UnityEngine;

namespace MapSystem.UI_Controler
{
    /// <summary>
    /// A loaded stage of the map screen: it gives each of its map nodes its map, and tells the screen it is
    /// loaded.
    /// </summary>
    public class StageUiControler : MonoBehaviour
    {
        [SerializeField] private List<MapItemUI> mapItems;

        private List<MapItem> _maps;

        public int StageId { get; private set; }

        public int CurrentMapSelected { get; private set; } = -1;

        private void Awake()
        {
            StageId = MapSceneUiControler.Instance.CurrentStage;
            _maps = Singleton<DatabaseManager>.Instance.MapDatabaseManager.GetMapsOfStage(StageId);
            Singleton<EventDispatcher>.Instance.AddListener<MapItemClickedEvent>(OnMapItemClicked);
        }

        private void Start()
        {
            for (int i = 0; i < mapItems.Count; i++)
            {
                mapItems[i].gameObject.SetActive(i < _maps.Count);
                if (i < _maps.Count)
                {
                    mapItems[i].MapId = _maps[i].MapId;
                    mapItems[i].MapItem = _maps[i];
                }
            }
            Singleton<EventDispatcher>.Instance.Dispatch(new StageLoadedEvent(StageId));
        }

        private void OnDestroy()
        {
            Singleton<EventDispatcher>.Instance?.RemoveListener<MapItemClickedEvent>(OnMapItemClicked);
        }

        private void OnMapItemClicked(MapItemClickedEvent @event)
        {
            CurrentMapSelected = @event.MapItem.MapId;
        }

        /// <summary>
        /// The map after the one selected in this stage, or null at its end.
        /// </summary>
        public MapItem GetNextMap()
        {
            int index = _maps.FindIndex(map => map.MapId == CurrentMapSelected);
            return index >= 0 && index + 1 < _maps.Count ? _maps[index + 1] : null;
        }

        public MapItem GetPrevMap()
        {
            int index = _maps.FindIndex(map => map.MapId == CurrentMapSelected);
            return index > 0 ? _maps[index - 1] : null;
        }
    }
}
