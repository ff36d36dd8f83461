using Hero.Data;
using Hero.Manager;

namespace GameEvent.Events.Hero
{
    public class HeroUpgradeEvent
    {
        public HeroId HeroId;

        public HeroUpgradeEvent(HeroId heroId)
        {
            HeroId = heroId;
        }
    }

    /// <summary>
    /// A hero's skill has gained levels.
    /// </summary>
    public class SkillUpgradeEvent
    {
        public HeroId HeroId;
        public int SkillId;

        public SkillUpgradeEvent(HeroId heroId, int skillId)
        {
            HeroId = heroId;
            SkillId = skillId;
        }
    }

    /// <summary>
    /// A team's heroes have changed.
    /// </summary>
    public class TeamDataChangedEvent
    {
        public TeamId TeamId;

        public TeamDataChangedEvent(TeamId teamId)
        {
            TeamId = teamId;
        }
    }
}
