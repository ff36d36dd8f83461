/*
 * Identifies a creep kind; None, zero, is the default for unset fields.
 */
namespace CreepSystem.Models
{
    public enum CreepId
    {
        None = 0,
        Goblin,
        Wolf,
        Golem,
        Dragon
    }
}
