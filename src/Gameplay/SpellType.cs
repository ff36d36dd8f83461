/*
 * Kinds of spell; None is 0, the default of an unset value.
 */
namespace Gameplay
{
    public enum SpellType
    {
        None = 0,
        Heal,
        Fireball,
        Freeze,
        Lightning
    }
}
