namespace Tower.UiControlder
{
    /// <summary>
    /// A floor of the God Tower was chosen.
    /// </summary>
    public class FloorClickEvent
    {
        public int FloorId;
    }

    /// <summary>
    /// A floor's attack chances have changed.
    /// </summary>
    public class FloorDataChanged
    {
        public int FloorId;
    }

    /// <summary>
    /// A floor was swept the given number of times.
    /// </summary>
    public class CleardFloorEvent
    {
        public int FloorId;
        public int ClearCount;

        public CleardFloorEvent(int floorId, int clearCount)
        {
            FloorId = floorId;
            ClearCount = clearCount;
        }
    }

    public class CloseBtnClearBtn
    {
    }
}
