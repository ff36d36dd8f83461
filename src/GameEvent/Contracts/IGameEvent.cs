namespace GameEvent.Contracts
{
    /// <summary>
    /// Marks a class as an event sent through the EventDispatcher.
    /// </summary>
    public interface IGameEvent
    {
    }
}
