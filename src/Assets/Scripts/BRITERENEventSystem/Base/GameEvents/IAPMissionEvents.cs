/*
 * A message that reports progress of Value toward an IAP mission of the given type; ConsumeGem is
 * the only type.
 */
namespace Assets.Scripts.BRITERENEventSystem.Base.GameEvents
{
    public enum IAPMissionType
    {
        ConsumeGem
    }

    public class RecordIAPMissionProgressEvent
    {
        public IAPMissionType MissionType;
        public int Value;

        public RecordIAPMissionProgressEvent(IAPMissionType missionType, int value)
        {
            MissionType = missionType;
            Value = value;
        }
    }
}
