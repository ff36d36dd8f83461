/*
 * A hero skill that rains rockets on random points ahead of the hero for a set time, using fixed
 * pools of rockets and explosions. OnTriggerSkill enters casting and starts DoBarrageCoroutine,
 * which fires one rocket every bulletDelay and picks each one through the CurrentRocketIndex ring.
 * Each RocketBarrage calls ExploseAtPosition when it lands. The barrage stops when its time runs
 * out, when the cast is broken, when the hero dies or when the battle ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public class GyrocopterRocketBarrage : HeroSkillDamage
    {
        #region Effect visual
        [Space(20)]
        [Header("Effect Visual")]
        [SerializeField] Transform[] explosionPool;
        [SerializeField] RocketBarrage[] rocketPool;
        #endregion

        #region audio sound effect
        [Header("Sound Effect")]
        [SerializeField] AudioSource audio_Rocket_Barrage;
        #endregion

        #region Skill's database
        [Space(20)]
        [Header("Skill Database")]
        [SerializeField] SingleValueConfig durationData;
        /// <summary>
        /// Overwritten by durationData in GetSkillStatsOnLevel; the inspector value only holds
        /// until then.
        /// </summary>
        [SerializeField] float barrageDuration = 3f;
        [SerializeField] float bulletDelay = .2f;
        #endregion

        #region skill's description

        /// <summary>
        /// Starts at -1 so the first read of CurrentRocketIndex yields 0.
        /// </summary>
        int currentRocketIndex = -1;
        [SerializeField] Transform firePosition;
        [Space(20)]
        [SerializeField] Vector2 xRange = new Vector2(0, 5);
        [SerializeField] Vector2 yRange = new Vector2(-.5f, .5f);
        #endregion
        IEnumerator barrageCoroutine;
        public int CurrentRocketIndex
        {
            get
            {
                // Each read advances the index, so read it once per rocket; with 4 rockets it
                // cycles 0, 1, 2, 3, 0.
                currentRocketIndex = (currentRocketIndex + 1) % rocketPool.Length;
                return currentRocketIndex;
            }
        }
        protected override void Start()
        {
            base.Start();
            InitRocket();
        }
        public override void GetSkillStatsOnLevel(int level)
        {
            base.GetSkillStatsOnLevel(level);
            barrageDuration = durationData.GetIndexValue(level);
        }
        void InitRocket()
        {
            foreach (RocketBarrage rocket in rocketPool)
            {
                // The pooled objects are detached so they stay in world space while the hero
                // moves; HandleOnCharacterDie puts them back.
                rocket.SetParent(null);
            }
            foreach (Transform explosion in explosionPool)
            {
                explosion.SetParent(null);
            }
        }
        public override void OnTriggerSkill()
        {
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
            StartBarrage();
        }
        public override void OnBreakCastingSkill()
        {
            base.OnBreakCastingSkill();
            // Stops the rockets and the sound when the cast is interrupted.
            StopBarrage();
        }
        protected override void HandleOnCharacterDie()
        {
            base.HandleOnCharacterDie();
            SoundManager.StopSound(audio_Rocket_Barrage);
            StopBarrage();
            foreach(RocketBarrage rocket in rocketPool)
            {
                rocket.SetParent(transform);
            }
            foreach(Transform explosion in explosionPool)
            {
                explosion.SetParent(transform);
            }
        }

        public override void GameplayEventCallback(EGameplayEvents receivedEvent)
        {
            // Pending Invoke calls on this component and the barrage sound are stopped before the
            // outcome is handled.
            CancelInvoke();
            SoundManager.StopSound(audio_Rocket_Barrage);

            switch (receivedEvent)
            {
                case EGameplayEvents.AllyWin:

                    // The winning side stops firing and switches to victory; the losing side dies.
                    if (controller.isAlly)
                    {
                        StopBarrage();
                        controller.ToVictoryState();
                    }
                    else
                    {
                        controller.Die();
                    }
                    break;
                case EGameplayEvents.AllyLose:
                    if (controller.isAlly)
                    {
                        controller.Die();
                    }
                    else
                    {
                        StopBarrage();
                        controller.ToVictoryState();
                    }
                    break;
            }
        }

        public override void OnFinishCausingDamage()
        {
            if (totalCausedDamage > 0)
            {
                statManager.StealLifeOnCausedDamage(totalCausedDamage);
                totalCausedDamage = 0f;
            }
        }
        void StartBarrage()
        {
            barrageCoroutine = DoBarrageCoroutine();
            StartCoroutine(barrageCoroutine);
        }
        void StopBarrage()
        {
            if(barrageCoroutine != null)
            {
                StopCoroutine(barrageCoroutine);
            }
            SoundManager.StopSound(audio_Rocket_Barrage);
        }
        IEnumerator DoBarrageCoroutine()
        {
            SoundManager.PlaySound(audio_Rocket_Barrage);
            float duration = barrageDuration;
            WaitForSeconds delay = new WaitForSeconds(bulletDelay);
            // With 3 seconds and a 0.2 delay, about 15 rockets fire; float subtraction can change
            // the count by one.
            while (duration > 0)
            {
                FireARocket();
                yield return delay;
                duration -= bulletDelay;
            }

            // Reached only when the time runs out; a broken cast or death stops the coroutine
            // earlier, so this call is skipped then.
            controller.OnFinishCastingSkill(0);
            StopBarrage();
        }
        public void FireARocket()
        {
            Vector3 targetPosition = Vector3.zero;
            // The sign of the x scale puts the target in front of the hero. With the default
            // ranges, the x offset is 0 to 5 and the y offset is within 0.5 either way.
            targetPosition.x = trans.position.x + Random.Range(xRange.x, xRange.y) * Mathf.Sign(trans.localScale.x);
            targetPosition.y = trans.position.y + Random.Range(yRange.x, yRange.y);
            rocketPool[CurrentRocketIndex].MakeAShot(firePosition.position, targetPosition);
        }
        public void ExploseAtPosition(Vector3 targetPosition, float signX)
        {
            // Reads the field rather than the property, so the index is not advanced.
            Transform explosion = explosionPool[currentRocketIndex];
            explosion.position = targetPosition;
            explosion.localScale = new Vector3(signX, 1, 1);
            explosion.gameObject.SetActive(true);
            ShakeOnHit();
        }
        protected override void SetAnimation()
        {
            controller.SetAnimation(CommonStaticFields.GetSkillAnim(skillNumber), AnimationType.None, true);
        }
    }
}
