namespace GameEvent.Events.Boss
{
    /// <summary>A daily boss's icon was clicked: its position in the list of daily bosses.</summary>
    public class DailyBossIconClicked
    {
        public int Position;
    }
}
