using System;
using GameEvent.Events;

/// <summary>
/// An amount of one player resource: a cost or a reward.
/// </summary>
[Serializable]
public class PlayerResourceWithValue
{
    public PlayerResourceType ResourceType;
    public int Value;
}
