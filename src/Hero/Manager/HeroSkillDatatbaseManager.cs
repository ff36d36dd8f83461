/*
 * Answers the skill screens by forwarding to the skill-set database that the hero database manager
 * holds, which the property fetches afresh on each call.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using Database;
using Hero.Data;

namespace Hero.Manager
{
    /// <summary>
    /// The skills' attributes as the skill screens list them.
    /// </summary>
    public class HeroSkillDatatbaseManager
    {
        private SkillSystem.Data.SkillSetDatabase SkillSets => Singleton<DatabaseManager>.Instance.HeroDatabaseManager.SkillSetDatabase;

        public bool IsPassive(HeroId heroId, int skillId)
        {
            return SkillSets.IsPassive(heroId, skillId);
        }

        public List<VisualSkillDataConfig> GetHeroSkillInfoData(HeroId heroId, int skillId, int level)
        {
            // Each attribute name and value of the skill at that level becomes one row, in the
            // map's enumeration order.
            return SkillSets.GetSkillData(heroId, skillId, level).SkillData
                .Select(pair => new VisualSkillDataConfig { key = pair.Key, value = pair.Value }).ToList();
        }
    }
}
