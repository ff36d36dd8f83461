/*
 * Keeps one prepared damage struct for the skill and casts it through the hero's controller.
 * InitStructDamages builds the struct, and each later damage-stat change rebuilds it from the
 * level value and the hero's stats. OnTriggerSkill puts the hero in the casting state, starts the
 * animation whose events drive the hitbox and the end of the cast, and starts the cooldown.
 * Targets hit by the skill all receive the same struct through AffectOnTarget. The skill listens
 * to gameplay events from Start until OnDestroy, so it can stop work when the fight ends.
 */
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// A skill that deals damage: its damage from the level data and the hero's stats, the cast animation whose
    /// events "1" (hitbox on) and "2" (cast done) drive it, its sound and the shake of its hits.
    /// </summary>
    public class HeroSkillDamage : HeroSkill
    {
        /// <summary>
        /// Holds one value per skill level, read at index skillLevel.
        /// </summary>
        [SerializeField] protected SingleValueConfig damageData;
        /// <summary>
        /// This struct goes to every target. skillSource is set to this skill so that a damaged
        /// hero can report the damage it took back to the skill.
        /// </summary>
        [SerializeField] protected SSkillDamages skillDamages = new SSkillDamages();
        [SerializeField] protected float horizontalRange = 10;
        [SerializeField] protected SShakeScreenEffect shakeOnHit = new SShakeScreenEffect();
        [SerializeField] AudioSource audio_MainSfx;

        protected override void Start()
        {
            base.Start();
            // The matching removal is in OnDestroy, so a destroyed skill gets no more events.
            GameplayManager.Instance.gameEvent += GameplayEventCallback;
        }

        protected virtual void OnDestroy()
        {
            // Without this check, unsubscribing would throw once no GameplayManager instance is
            // left.
            if (GameplayManager.Instance != null)
            {
                GameplayManager.Instance.gameEvent -= GameplayEventCallback;
            }
        }

        protected override void InitStructDamages()
        {
            skillDamages.skillSource = this;
            // Building the first value through the stat-change path keeps it the same as any later
            // rebuild.
            HandleOnStatsChanged(ECharacterStat.PhysicDamages);
        }

        /// <summary>The level's damage, scaled by the hero's stats again whenever a damage stat changes.</summary>
        protected override void HandleOnStatsChanged(ECharacterStat statType)
        {
            switch (statType)
            {
                case ECharacterStat.PhysicDamages:
                case ECharacterStat.CritRate:
                case ECharacterStat.CritDamage:
                    // The value is reset from the level data before GetSkillDamageStruct adds the
                    // hero's damage. With a level value of 100 and hero damage of 40, every
                    // rebuild gives 140. Without the reset, a second rebuild would give 180.
                    skillDamages.value = damageData.GetIndexValue(skillLevel);
                    skillDamages = statManager.GetSkillDamageStruct(skillDamages);
                    break;
            }
        }

        public override void OnTriggerSkill()
        {
            // A skill that is not available drops the queued skill and reports the cast done
            // straight away, with keepAtkChance 0.
            if (!IsAvailable())
            {
                skillManager.TheNextCastingSkill = null;
                controller.OnDoneCastSomeSkill(0);
                return;
            }
            // Only an auto-mode hero is turned on cast. A manual hero keeps the facing the player
            // gave it.
            if (controller.isAutoMode)
            {
                FlipRotationOnCast();
            }
            // The cooldown starts when the cast begins, not when the animation ends.
            controller.ToCastingState(this);
            SetAnimation();
            StartCooldown();
        }

        protected virtual void SetAnimation()
        {
            Spine.TrackEntry entryAtk = controller.SetAnimation(CommonStaticFields.GetSkillAnim(skillNumber), AnimationType.Attack, false);
            // The handler is attached to this one track entry, so events from other animations
            // never reach it.
            entryAtk.Event += EntryAtk_Event;
        }

        protected virtual void EntryAtk_Event(Spine.TrackEntry trackEntry, Spine.Event e)
        {
            switch (e.Data.Name)
            {
                case "1":
                    ActivateTheFirstAffecter();
                    break;
                case "2":
                    OnFinishCastingSkill();
                    break;
            }
        }

        public override void AffectOnTarget(ISkillAffectReceiver affectReceiver)
        {
            // Every target receives the same struct. Each receiver rolls its own evasion and
            // critical hit.
            affectReceiver.GetDamaged(skillDamages);
        }

        /// <summary>The end of the fight stops what the skill is doing.</summary>
        public virtual void GameplayEventCallback(EGameplayEvents receivedEvent)
        {
            if (receivedEvent != EGameplayEvents.Start)
            {
                // CancelInvoke stops every pending Invoke on this component. The hitbox is also
                // turned off so it cannot hit after the fight.
                CancelInvoke();
                DeactivateTheFirstAffecter();
            }
        }

        /// <summary>
        /// These handlers do nothing here. HeroCastingState forwards held side buttons to them
        /// during a cast.
        /// </summary>
        public virtual void OnPointerDownLeft()
        {
        }

        public virtual void OnPointerDownRight()
        {
        }

        public virtual void OnPointerUpLeft()
        {
        }

        public virtual void OnPointerUpRight()
        {
        }

        public void PlayMainSfxSound()
        {
            SoundManager.PlaySound(audio_MainSfx);
        }

        public void ShakeOnHit()
        {
            GameplayEffector.ShakeScreen(shakeOnHit);
        }
    }
}
