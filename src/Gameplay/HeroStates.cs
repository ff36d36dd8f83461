/*
 * Each hero holds one object per state. The controller passes updates, input, effects and fight
 * events to the current one, and a state moves the hero on by calling the controller's To…State
 * methods. HeroState gives the default reactions. Subclasses override them to ignore input
 * (casting, stun) or to act over time with Update timers: the idle retry every 0.5 s, the accost
 * retarget every 2 s and the backward time. HeroDieState does nothing for every call, and
 * HeroVictoryState inherits that.
 */
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// What every living state shares: a hero acts on its own when it is on auto, and an enemy hero always does;
    /// a manual hero moves with the joystick and the side buttons and casts from the skill buttons; the end of
    /// the fight sends the winners to Victory and stops the losers.
    /// </summary>
    public abstract class HeroState : IHeroState
    {
        /// <summary>
        /// Controller and SkillManager are read through this field on each use.
        /// </summary>
        protected readonly HeroComponents components;

        protected HeroState(HeroComponents components)
        {
            this.components = components;
        }

        protected HeroController Controller => components.HeroController;
        protected HeroSkillManager SkillManager => components.HeroSkillManager;
        /// <summary>
        /// An enemy hero (isAlly false) gives true whatever its mode. An ally gives true only in
        /// auto mode.
        /// </summary>
        protected bool ActsAlone => Controller.isAutoMode || !Controller.isAlly;

        public virtual void Update()
        {
        }

        /// <summary>Picks a skill for the target and casts it when in reach, else walks to the target.</summary>
        protected void Engage()
        {
            var accost = Controller.accostState;
            // A missing target or an inactive one triggers a new search before any skill is
            // chosen.
            if (!accost.targetToAccost || !accost.targetToAccost.gameObject.activeInHierarchy)
            {
                Controller.FindTargetToAttack();
            }
            // With still no target, or no opponent that can be targeted, the hero stays in its
            // current state.
            if (!accost.targetToAccost || Controller.GetTargetableOpponentCount() == 0)
            {
                return;
            }
            // A skill already queued, for example one pressed during a cast, is kept instead of
            // chosen again. Engage stops when nothing could be chosen, which includes every case
            // where SelectSkillToCast refuses a manual ally.
            if (!SkillManager.TheNextCastingSkill && !SkillManager.SelectSkillToCast(components.HeroStatsManager.IsSkillLocked))
            {
                return;
            }
            // Range is measured for the queued skill. Out of range, the hero switches to accost
            // and walks with the looping Move animation.
            if (accost.IsTargetInAttackRange())
            {
                SkillManager.CastSelectedSkill();
            }
            else
            {
                Controller.ToAccostState();
                Controller.SetAnimation("Move", AnimationType.Movement, true);
            }
        }

        public virtual void OnEnemyChanged()
        {
        }

        public virtual void OnAllyChanged()
        {
        }

        public virtual void GameplayEventCallback(EGameplayEvents receivedEvent)
        {
            if (receivedEvent == EGameplayEvents.Start)
            {
                return;
            }
            // Ally with AllyWin gives true == true, a winner. Enemy with AllyWin gives false ==
            // true, a loser. Enemy with any other non-Start event gives false == false, a winner.
            bool isWinner = Controller.isAlly == (receivedEvent == EGameplayEvents.AllyWin);
            if (isWinner)
            {
                Controller.StopMoving();
                Controller.ToVictoryState();
            }
            else
            {
                Controller.StopMoving();
                // Unlike Die, a loser enters the die state without playing the Die animation.
                Controller.ToDieState();
                Controller.SetAnimationState(false);
            }
        }

        public virtual void OnFinishCastASkill(int keepAtkChance)
        {
        }

        public virtual void ToIdleState()
        {
            // The base version stops movement, enters idle and loops the Idle animation.
            Controller.StopMoving();
            Controller.ToIdleState();
            Controller.SetAnimation("Idle", AnimationType.None, true);
        }

        public virtual void OnActivateManualMode()
        {
            ToIdleState();
        }

        public virtual void OnActivateAutoMode()
        {
            Engage();
        }

        public virtual void GetSilent(bool effectActivation)
        {
        }

        public virtual void GetHardCC(EffectType effectType)
        {
            // The current cast is broken before the stun, so the casting skill ends before control
            // is lost.
            components.HeroSkillManager.BreakCasting();
            Controller.GetStunned();
        }

        public virtual void UnGetHardCC(EffectType effectType)
        {
        }

        public virtual void OnPointerDownSkill(int skillID)
        {
            // Outside a cast, a skill the manager accepts is cast at once. A refused press does
            // nothing.
            if (SkillManager.SelectSkill(skillID, components.HeroStatsManager.IsSkillLocked))
            {
                SkillManager.CastSelectedSkill();
            }
        }

        public virtual void OnJoystickMove(float directionX)
        {
            // An auto-mode hero ignores movement input.
            if (!Controller.isAutoMode)
            {
                Controller.FlipAndMoveWithInput();
                Controller.ToMoveState();
            }
        }

        public virtual void OnJoystickTouchUp()
        {
        }

        public virtual void OnJoystickTouchDown()
        {
        }

        public virtual void OnPointerDownRight()
        {
            // The side buttons reuse the joystick path with +1 and -1.
            OnJoystickMove(1);
        }

        public virtual void OnPointerUpRight()
        {
        }

        public virtual void OnPointerDownLeft()
        {
            OnJoystickMove(-1);
        }

        public virtual void OnPointerUpLeft()
        {
        }

        public virtual void Die()
        {
            // The cast is broken first, so a skill cannot keep acting after its caster dies.
            components.HeroSkillManager.BreakCasting();
            Controller.StopMoving();
            Controller.ToDieState();
            Controller.SetAnimation("Die");
        }
    }

    /// <summary>Standing still; on its own the hero looks for a target each time its idle time runs out.</summary>
    public class HeroIdleState : HeroState
    {
        private float idleTime;

        public HeroIdleState(HeroComponents components) : base(components)
        {
        }

        public float IdleTime
        {
            set => idleTime = value;
        }

        public override void Update()
        {
            // The timer counts down even when the hero does not act alone. A manual ally that
            // switches to auto with an expired timer therefore engages on the next frame.
            idleTime -= Time.deltaTime;
            if (idleTime <= 0 && ActsAlone)
            {
                // Engage may find no target or no skill. Resetting to 0.5 s makes it retry twice a
                // second instead of every frame.
                idleTime = 0.5f;
                Engage();
            }
        }

        public override void OnEnemyChanged()
        {
            // A change in the roster triggers an engage at once instead of waiting for the timer.
            if (ActsAlone)
            {
                Engage();
            }
        }

        public override void OnAllyChanged()
        {
            OnEnemyChanged();
        }

        /// <summary>
        /// Unlike the base version, this one does not set the Idle animation again while the hero
        /// is already idle.
        /// </summary>
        public override void ToIdleState()
        {
            Controller.StopMoving();
            Controller.ToIdleState();
        }
    }

    /// <summary>Moving with the player's input until it is let go.</summary>
    public class HeroMoveState : HeroState
    {
        public HeroMoveState(HeroComponents components) : base(components)
        {
        }

        public override void OnJoystickTouchUp()
        {
            // Letting go of the input returns to idle through the base version, which plays Idle.
            ToIdleState();
        }

        public override void OnPointerUpRight()
        {
            ToIdleState();
        }

        public override void OnPointerUpLeft()
        {
            ToIdleState();
        }
    }

    /// <summary>Walking to the target until the chosen skill reaches it; the target is looked for again when the
    /// accost time runs out.</summary>
    public class HeroAccostState : HeroState
    {
        /// <summary>
        /// Only horizontal distance is compared against this threshold.
        /// </summary>
        private const float TooNearDistance = 0.5f;
        public Transform targetToAccost;
        private float accostTime;

        public HeroAccostState(HeroComponents components) : base(components)
        {
        }

        public float AccostTime
        {
            set => accostTime = value;
        }

        /// <summary>
        /// Only x matters, so a target above or below the hero counts as near.
        /// </summary>
        private float DistanceToTarget => Mathf.Abs(targetToAccost.position.x - Controller.GetXPosition());

        public bool IsTooNearToTarget()
        {
            return targetToAccost && DistanceToTarget < TooNearDistance;
        }

        /// <summary>Whether the chosen skill (the normal attack when none is chosen) reaches the target.</summary>
        public bool IsTargetInAttackRange()
        {
            var skill = SkillManager.TheNextCastingSkill ? SkillManager.TheNextCastingSkill : SkillManager.NormalAttack;
            // With AttackRange 3, the target at x = 5 and the hero at x = 1.5, the distance is
            // 3.5, so the target is out of range.
            return targetToAccost && skill && DistanceToTarget <= skill.AttackRange;
        }

        public override void Update()
        {
            // A lost target sends the hero back to idle, where Engage looks for a new one.
            if (!targetToAccost)
            {
                ToIdleState();
                return;
            }
            accostTime -= Time.deltaTime;
            if (accostTime <= 0)
            {
                // The target is searched for again every 2 s, so a nearer target can be taken. If
                // the search leaves none, this frame does nothing.
                accostTime = 2;
                Controller.FindTargetToAttack();
                if (!targetToAccost)
                {
                    return;
                }
            }
            // A target in range with no queued skill does not stop the hero; it keeps walking
            // toward the target.
            if (IsTargetInAttackRange() && SkillManager.TheNextCastingSkill)
            {
                Controller.StopMoving();
                SkillManager.CastSelectedSkill();
                return;
            }
            // Mathf.Sign gives +1 for a target on the right or at the same x, and -1 for one on
            // the left.
            float side = Mathf.Sign(targetToAccost.position.x - Controller.GetXPosition());
            var heroTransform = Controller.GetTransform();
            // The sign of the x scale turns the sprite to face the target and keeps its size. The
            // z scale is set to 1.
            heroTransform.localScale = new Vector3(side * Mathf.Abs(heroTransform.localScale.x), heroTransform.localScale.y, 1);
            Controller.DirectionSpeed = side;
        }

        /// <summary>
        /// The target is the only thing that ends an accost here. A roster change that keeps it
        /// changes nothing.
        /// </summary>
        public override void OnEnemyChanged()
        {
            if (!targetToAccost)
            {
                ToIdleState();
            }
        }

        public override void OnAllyChanged()
        {
            OnEnemyChanged();
        }
    }

    /// <summary>Casting: the skill decides when it ends; held side buttons steer the skills that take them.</summary>
    public class HeroCastingState : HeroState
    {
        public HeroCastingState(HeroComponents components) : base(components)
        {
        }

        /// <summary>
        /// This is null when the current skill is not a HeroSkillDamage. The ?. calls below then do
        /// nothing.
        /// </summary>
        private HeroSkillDamage CastingSkill => SkillManager.CurrentCastingSkill as HeroSkillDamage;

        public override void OnFinishCastASkill(int keepAtkChance)
        {
            // keepAtkChance comes from the skill and is passed on unchanged.
            Controller.OnDoneCastSomeSkill(keepAtkChance);
        }

        /// <summary>A cast is not cut short by a lost target; it ends by itself.</summary>
        public override void ToIdleState()
        {
        }

        /// <summary>
        /// Mode changes are ignored until the cast ends.
        /// </summary>
        public override void OnActivateManualMode()
        {
        }

        public override void OnActivateAutoMode()
        {
        }

        /// <summary>A skill pressed during a cast waits for it to end.</summary>
        public override void OnPointerDownSkill(int skillID)
        {
            // The press only queues the skill. Engage keeps a queued skill, so it is cast after
            // this one ends.
            SkillManager.SelectSkill(skillID, components.HeroStatsManager.IsSkillLocked);
        }

        /// <summary>
        /// Movement input is ignored while casting.
        /// </summary>
        public override void OnJoystickMove(float directionX)
        {
        }

        public override void OnPointerDownLeft()
        {
            CastingSkill?.OnPointerDownLeft();
        }

        public override void OnPointerDownRight()
        {
            CastingSkill?.OnPointerDownRight();
        }

        public override void OnPointerUpLeft()
        {
            CastingSkill?.OnPointerUpLeft();
        }

        public override void OnPointerUpRight()
        {
            CastingSkill?.OnPointerUpRight();
        }
    }

    /// <summary>Stunned, frozen, charmed or thrown: nothing but the effect's end gives the hero back.</summary>
    public class HeroStunState : HeroState
    {
        public HeroStunState(HeroComponents components) : base(components)
        {
        }

        /// <summary>
        /// A stun ignores idle requests, mode changes, skill presses and side buttons until the
        /// effect ends.
        /// </summary>
        public override void ToIdleState()
        {
        }

        public override void OnActivateManualMode()
        {
        }

        public override void OnActivateAutoMode()
        {
        }

        public override void GetHardCC(EffectType effectType)
        {
            // Another hard effect during a stun only stops movement. No second stun is started.
            Controller.StopMoving();
        }

        public override void UnGetHardCC(EffectType effectType)
        {
            // The end of any hard effect unstuns the hero, even when another effect is still
            // running.
            Controller.GetUnstunned();
        }

        public override void OnPointerDownSkill(int skillID)
        {
        }

        public override void OnJoystickMove(float directionX)
        {
        }

        public override void OnPointerDownLeft()
        {
        }

        public override void OnPointerDownRight()
        {
        }
    }

    /// <summary>Stepping back from the target after a cast, then choosing again.</summary>
    public class HeroBackwardState : HeroState
    {
        /// <summary>
        /// This is the accost state's target, so stepping away uses the same target the hero walked
        /// to.
        /// </summary>
        private readonly HeroAccostState accostState;
        private float backwardTime;

        public HeroBackwardState(HeroComponents components, HeroAccostState accostState) : base(components)
        {
            this.accostState = accostState;
        }

        public void BackwardAfterCastSomeSkill(float time)
        {
            // The time counts down in Update. When it reaches zero, the hero goes back to idle.
            backwardTime = time;
            Controller.ToBackwardState();
            if (accostState.targetToAccost)
            {
                // With the target at x = 4 and the hero at x = 2, the sign is +1, so the hero
                // moves at -1, away from the target. Without a target, the direction is left
                // unchanged while Move still plays.
                float away = -Mathf.Sign(accostState.targetToAccost.position.x - Controller.GetXPosition());
                Controller.DirectionSpeed = away;
            }
            Controller.SetAnimation("Move", AnimationType.Movement, true);
        }

        public override void Update()
        {
            // The time only counts down while this state gets Update calls.
            backwardTime -= Time.deltaTime;
            if (backwardTime <= 0)
            {
                Controller.StopMoving();
                Controller.ToIdleState(0);
                Controller.SetAnimation("Idle", AnimationType.None, true);
            }
        }
    }

    /// <summary>Dead, or lost the fight: nothing more.</summary>
    public class HeroDieState : IHeroState
    {
        /// <summary>
        /// Every call is ignored, including a second Die and any later fight event. Nothing can
        /// take a dead or victorious hero out of this state.
        /// </summary>
        public void Update() { }
        public void OnEnemyChanged() { }
        public void OnAllyChanged() { }
        public void GameplayEventCallback(EGameplayEvents receivedEvent) { }
        public void OnFinishCastASkill(int keepAtkChance) { }
        public void ToIdleState() { }
        public void OnActivateManualMode() { }
        public void OnActivateAutoMode() { }
        public void GetSilent(bool effectActivation) { }
        public void GetHardCC(EffectType effectType) { }
        public void UnGetHardCC(EffectType effectType) { }
        public void OnPointerDownSkill(int skillID) { }
        public void OnJoystickMove(float directionX) { }
        public void OnJoystickTouchUp() { }
        public void OnJoystickTouchDown() { }
        public void OnPointerDownRight() { }
        public void OnPointerUpRight() { }
        public void OnPointerDownLeft() { }
        public void OnPointerUpLeft() { }
        public void Die() { }
    }

    /// <summary>Won the fight: the Victory animation plays on and nothing else happens.</summary>
    public class HeroVictoryState : HeroDieState
    {
    }
}
