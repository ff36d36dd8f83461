namespace Gameplay
{
    /// <summary>A normal attack whose hitbox reaches the length of the shot ahead of the hero (its range and box
    /// are the prefab's).</summary>
    public class NormalRangeAttack : NormalMeleeAttack
    {
    }
}
