/*
 * A hero skill that fires a rocket which, once ExploseOnHitBullet is called, turns into an
 * explosion that damages and stuns targets. OnTriggerSkill enters the casting state and plays the
 * animation; the animation's event "1" fires the rocket and event "2" ends the cast. The explosion
 * visual's active state gates AffectOnTarget. OnFinishCausingDamage converts the damage total
 * gathered during the hit into life steal.
 */
using UnityEngine;

namespace Gameplay
{
    public class GyrocopterHomingMissible : HeroSkillDamage
    {
        #region effect visual
        [Header("Effect Visual")]
        [SerializeField] Transform firePosition;
        [SerializeField] SpineEffectAnimationEventTrigger spineFxExplose;
        [SerializeField] Transform damageAffacter;
        [SerializeField] HorizontalMoveVelocity bullet;
        #endregion

        #region audio sound effect
        [Header("Sound Effect")]
        [SerializeField] AudioSource audio_Fire;
        [SerializeField] AudioSource audio_Explose;
        #endregion

        #region skill database
        [Header("Skill Database")]
        [Space(20)]
        [SerializeField] private SingleValueConfig stunEffectData;
        #endregion

        #region Skill's description
        [Space(20)]        
        [SerializeField] private float rocketSpeed = 30;
        [SerializeField] private float rocketLifeTime = .7f;
        [SerializeField] private SBadEffect stunEffect = new SBadEffect();
        #endregion

        protected override void Start()
        {
            base.Start();
            // Unparented so the rocket and damage area keep their world position instead of
            // following the hero; HandleOnCharacterDie reattaches them.
            bullet.SetParent(null);
            spineFxExplose.Init(null, false);
            damageAffacter.SetParent(null);
        }
        public override void GetSkillStatsOnLevel(int level)
        {
            base.GetSkillStatsOnLevel(level);
            stunEffect.duration = stunEffectData.GetIndexValue(level);
        }

        public override void OnTriggerSkill()
        {
            // Unavailable casts return before the cooldown starts, so nothing is spent.
            if (!IsAvailable())
            {
                return;
            }
            if (controller.isAutoMode)
            {
                FlipRotationOnCast();
            }
            controller.ToCastingState(this);
            SetAnimation();
            StartCooldown();
        }
        public override void AffectOnTarget(ISkillAffectReceiver affectReceiver)
        {
            // Contacts that arrive after the explosion visual is deactivated are ignored.
            if (spineFxExplose.IsActive)
            {
                affectReceiver.GetDamaged(skillDamages);
                affectReceiver.GetBadEffect(stunEffect);
                affectReceiver.ShowMeleeHitFx();
            }
        }
        public override void OnFinishCausingDamage()
        {
            if (totalCausedDamage > 0)
            {
                statManager.StealLifeOnCausedDamage(totalCausedDamage);
                // Reset so the next hit starts its life-steal total from zero.
                totalCausedDamage = 0f;
            }
        }
        void FireBullet()
        {
            // The hero's x scale is passed as the direction, so a flipped hero fires the other
            // way.
            bullet.SetMoveFromPosition(firePosition.position, trans.localScale.x, rocketSpeed, rocketLifeTime);
            SoundManager.PlaySound(audio_Fire);
        }
        public void ExploseOnHitBullet()
        {
            bullet.SetActive(false);
            spineFxExplose.position = bullet.transform.position;
            spineFxExplose.SetActive(true);
            spineFxExplose.SetAnimation("animation", false);
            // The damage area is moved onto the explosion before ActivateTheFirstAffecter runs.
            damageAffacter.position = spineFxExplose.position;
            ActivateTheFirstAffecter();
            ShakeOnHit();
            SoundManager.PlaySound(audio_Explose);
        }
        protected override void EntryAtk_Event(Spine.TrackEntry trackEntry, Spine.Event e)
        {
            switch (e.Data.Name)
            {
                // Event names come from the Spine animation; a renamed event there stops the
                // rocket from firing or the cast from ending.
                case "1":
                    FireBullet();
                    break;
                case "2":
                    OnFinishCastingSkill();
                    break;
            }
        }
        protected override void HandleOnCharacterDie()
        {
            base.HandleOnCharacterDie();
            bullet.SetParent(transform);
            spineFxExplose.SetParent(transform);
            damageAffacter.SetParent(transform);
        }
    }
}
