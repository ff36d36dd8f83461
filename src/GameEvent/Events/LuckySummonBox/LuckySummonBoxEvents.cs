namespace GameEvent.Events.LuckySummonBox
{
    public class ClosePopupShowRewardEvent
    {
    }
}
