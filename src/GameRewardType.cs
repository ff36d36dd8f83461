/// <summary>
/// What a reward id names.
/// </summary>
public enum GameRewardType
{
    None,
    Item,
    Hero,
    Creep,
    Spell
}
