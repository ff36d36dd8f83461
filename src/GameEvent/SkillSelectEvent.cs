using Hero.Data;

namespace GameEvent
{
    /// <summary>
    /// Asks for a hero's skill to be shown in the skill popup.
    /// </summary>
    public class SkillSelectEvent
    {
        public int SkillId;
        public HeroId HeroId;

        public SkillSelectEvent(int skillId, HeroId heroId)
        {
            SkillId = skillId;
            HeroId = heroId;
        }
    }
}
