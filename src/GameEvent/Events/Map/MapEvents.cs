/*
 * Map events: stage ids for indicator clicks and loaded stages, a clicked map item, a target map
 * id, and field-less next and previous stage requests. Each is matched by its class, so
 * MapIndicatorClickEvent and StageLoadedEvent stay separate even though they have the same shape.
 */
using MapSystem.Model;

namespace GameEvent.Events.Map
{
    public class MapIndicatorClickEvent
    {
        public int StageId;

        public MapIndicatorClickEvent(int stageId)
        {
            StageId = stageId;
        }
    }

    public class MapItemClickedEvent
    {
        public MapItem MapItem;

        public MapItemClickedEvent(MapItem mapItem)
        {
            MapItem = mapItem;
        }
    }

    public class StageLoadedEvent
    {
        public int StageId;

        public StageLoadedEvent(int stageId)
        {
            StageId = stageId;
        }
    }

    public class ChangeMapEvent
    {
        public int mapId;

        public ChangeMapEvent(int mapId)
        {
            this.mapId = mapId;
        }
    }

    public class NextStageEvent
    {
    }

    public class PrevStageEvent
    {
    }
}
