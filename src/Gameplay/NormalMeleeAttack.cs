using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// A hero's normal attack: the swing's hitbox deals the hero's damage, and on its own the hero keeps swinging
    /// at a target still in reach while no other skill is ready.
    /// </summary>
    public class NormalMeleeAttack : HeroSkillDamage
    {
        [SerializeField] AudioSource audio_Attack;

        public void PlayAttackSound()
        {
            SoundManager.PlaySound(audio_Attack);
        }

        public override void OnTriggerSkill()
        {
            base.OnTriggerSkill();
            PlayAttackSound();
        }

        public override void OnFinishCastingSkill()
        {
            bool actsAlone = controller.isAutoMode || !controller.isAlly;
            if (actsAlone && isReady && !skillManager.TheNextCastingSkill && controller.accostState.IsTargetInAttackRange()
                && !skillManager.IsActiveSkillReady(statManager.IsSkillLocked))
            {
                KeepAttack();
                return;
            }
            base.OnFinishCastingSkill();
        }

        /// <summary>The next swing at the same target, without leaving the cast.</summary>
        protected virtual void KeepAttack()
        {
            SetAnimation();
            StartCooldown();
            PlayAttackSound();
        }
    }
}
