/*
 * An event naming the spell type that has been unlocked.
 */
using Gameplay;

namespace GameEvent.Events.Spell
{
    public class UnlockSpellEvent
    {
        public SpellType SpellType;

        public UnlockSpellEvent(SpellType spellType)
        {
            SpellType = spellType;
        }
    }
}
