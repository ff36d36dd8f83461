using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// A hero's skills: the normal attack, the skills cast by number (1 to 3) and the passives. It gives each its
    /// level, chooses the next one to cast (the highest ready skill, else the normal attack) and casts it.
    /// </summary>
    public class HeroSkillManager : MonoBehaviour
    {
        [SerializeField] HeroSkill normalAttack;
        [SerializeField] List<HeroSkill> activeSkills = new List<HeroSkill>();
        [SerializeField] List<HeroSkill> passiveSkills = new List<HeroSkill>();
        private bool isSilent;
        private HeroController controller;

        public HeroSkill TheNextCastingSkill { get; set; }
        public HeroSkill CurrentCastingSkill { get; set; }
        public HeroSkill NormalAttack => normalAttack;

        private IEnumerable<HeroSkill> AllSkills
        {
            get
            {
                yield return normalAttack;
                foreach (var skill in activeSkills)
                {
                    yield return skill;
                }
                foreach (var skill in passiveSkills)
                {
                    yield return skill;
                }
            }
        }

        /// <summary>A skill numbered n takes the level at n - 1 of the hero's skill levels; the normal attack 0.</summary>
        public void Init(HeroComponents components, List<int> skillLevels)
        {
            controller = components.HeroController;
            foreach (var skill in AllSkills)
            {
                int index = skill.SkillNumber - 1;
                skill.Init(components, index >= 0 && index < skillLevels.Count ? skillLevels[index] : 0);
            }
        }

        public bool IsActiveSkillReady(bool isSkillLocked)
        {
            return !isSkillLocked && !isSilent && activeSkills.Exists(skill => skill.IsAvailable());
        }

        /// <summary>A hero on its own picks its next skill; a manual ally casts only what the player selects.</summary>
        public bool SelectSkillToCast(bool isSkillLocked)
        {
            if (controller.isAlly && !controller.isAutoMode)
            {
                return false;
            }
            TheNextCastingSkill = null;
            if (!isSkillLocked && !isSilent)
            {
                for (int i = activeSkills.Count - 1; i >= 0; i--)
                {
                    if (activeSkills[i].IsAvailable())
                    {
                        TheNextCastingSkill = activeSkills[i];
                        return true;
                    }
                }
            }
            if (normalAttack.IsAvailable())
            {
                TheNextCastingSkill = normalAttack;
            }
            return TheNextCastingSkill;
        }

        /// <summary>The skill of a button: 0 the normal attack, else the skill of that number, when it is ready.</summary>
        public bool SelectSkill(int skillNumber, bool isSkillLocked)
        {
            var skill = skillNumber == 0 ? normalAttack : activeSkills.Find(s => s.SkillNumber == skillNumber);
            if (skill == null || !skill.IsAvailable() || (skillNumber > 0 && (isSkillLocked || isSilent)))
            {
                return false;
            }
            TheNextCastingSkill = skill;
            return true;
        }

        public void CastSelectedSkill()
        {
            var skill = TheNextCastingSkill;
            TheNextCastingSkill = null;
            skill.OnTriggerSkill();
        }

        public bool IsCastingTheNextSkill()
        {
            return CurrentCastingSkill;
        }

        /// <summary>A hard effect ends the cast in progress.</summary>
        public void BreakCasting()
        {
            if (CurrentCastingSkill)
            {
                CurrentCastingSkill.OnBreakCastingSkill();
                CurrentCastingSkill = null;
            }
        }

        public void SetSkillAffacterLayer(bool isAlly)
        {
            foreach (var skill in AllSkills)
            {
                skill.SetAffacterLayer(isAlly);
            }
        }

        public void SetSkillSilentStatus(bool status)
        {
            isSilent = status;
            if (status && TheNextCastingSkill && TheNextCastingSkill != normalAttack)
            {
                TheNextCastingSkill = null;
            }
        }

        public void RestartCooldowns()
        {
            foreach (var skill in AllSkills)
            {
                skill.CancelInvoke("RefreshCooldown");
                skill.RefreshCooldown();
            }
        }
    }
}
