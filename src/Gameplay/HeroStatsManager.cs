/*
 * Keeps the hero's base stats with a dictionary of summed changes, and derives the live stats from
 * both on every read. A hit goes through the evasion roll, the critical roll and the armour
 * reduction, then shows its floating text, lowers health and is reported to the skill that dealt
 * it. Timed buffs and debuffs add a change and later take it away. Each stat change raises
 * onStatsChanged, which skills use to rebuild their damage. Hard effects keep one end timer per
 * type so a repeat restarts it, and end actions run only while the hero is alive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Pooling;
using Hero.Data;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// A hero's stats in battle and what skills do to it: damage (missed, critical, lowered by armour), buffs and
    /// debuffs for their time, healing and life steal, and the hard effects that take its control for their time.
    /// Each hit and heal shows its floating number; at zero health the hero dies.
    /// </summary>
    public class HeroStatsManager : MonoBehaviour, ISkillAffectReceiver
    {
        [SerializeField] HeroComponents components;
        [SerializeField] ECharacterType characterType = ECharacterType.Hero;
        [SerializeField] CharacterBaseStats originStats = new CharacterBaseStats();
        [SerializeField] float moveSpeed = 3;
        [SerializeField] float critRate;
        [SerializeField] float critDamage = 1.5f;
        [SerializeField] float evasionRate;
        [SerializeField] float lifeStealRate;
        [SerializeField] float cooldownReduction;
        [SerializeField] float textHeightOffset = 2;
        [SerializeField] ObjectPoolItem floatingText = new ObjectPoolItem();
        [SerializeField] ParticleSystem meleeHitFx;

        /// <summary>
        /// Holds the summed change per stat. A stat with no entry counts as 0.
        /// </summary>
        private readonly Dictionary<ECharacterStat, float> effects = new Dictionary<ECharacterStat, float>();
        /// <summary>
        /// Holds the running end timer of each hard-effect type, so a new effect of the same type
        /// can stop it.
        /// </summary>
        private readonly Dictionary<EffectType, Coroutine> badEffects = new Dictionary<EffectType, Coroutine>();
        private int health;
        private bool isSkillLocked;
        /// <summary>
        /// Raised after every base-stat change and at the start and end of each timed effect.
        /// </summary>
        public Action<ECharacterStat> onStatsChanged;

        public CharacterBaseStats OriginStats => originStats;
        public int Health => health;
        public float MoveSpeed => moveSpeed * MoveSpeedRate;
        /// <summary>
        /// An effect of -0.4 gives a rate of 0.6 and a speed of 3 × 0.6 = 1.8. An effect of -1.5 is
        /// clamped to a rate of 0.
        /// </summary>
        public float MoveSpeedRate => Mathf.Max(0, 1 + Effect(ECharacterStat.MoveSpeed));
        /// <summary>
        /// Debuffs can lower attack speed to 0.1 at most, never to 0 or below.
        /// </summary>
        public float AttackSpeed => Mathf.Max(0.1f, originStats.AttackSpeed + Effect(ECharacterStat.AttackSpeed));
        public float Armor => originStats.Armor + Effect(ECharacterStat.Armor);
        public float CritRate => critRate + Effect(ECharacterStat.CritRate);
        public bool IsSkillLocked { get => isSkillLocked; set => isSkillLocked = value; }
        public ECharacterType CharacterType => characterType;
        public Transform Trans => components.HeroTransform;
        public bool IsTargetable => components.HeroController.isTargetable;
        /// <summary>
        /// Once the game is over, every hero counts as not alive, so damage, healing and effect
        /// ends all stop.
        /// </summary>
        private bool IsAlive => health > 0 && !GameplayManager.isGameOver;

        public bool IsAlly
        {
            get => components.HeroController.isAlly;
            set => components.HeroController.isAlly = value;
        }

        private void Awake()
        {
            // Awake gives a starting health. Init or GetBaseStats replaces it later.
            health = originStats.Health;
        }

        private void Start()
        {
            ColliderDictionary.AddAffectReceiver(components.MecanimBox, this);
        }

        /// <summary>The battle's hero: its stats scaled by the factor of its side.</summary>
        public void Init(HeroUnitData heroData)
        {
            // The casts truncate the result: a factor of 1.5 on 1001 health gives 1501.
            originStats.Health = (int)(originStats.Health * heroData.Factor);
            originStats.Damage = (int)(originStats.Damage * heroData.Factor);
            originStats.Armor = (int)(originStats.Armor * heroData.Factor);
            health = originStats.Health;
        }

        private float Effect(ECharacterStat stat)
        {
            return effects.TryGetValue(stat, out var value) ? value : 0;
        }

        public void ChangeOriginStats(ECharacterStat stat, float value)
        {
            // Crit rate, crit damage, damage and armour change the base values. Any other stat is
            // added to the effects dictionary with no timer, so it stays.
            switch (stat)
            {
                case ECharacterStat.CritRate:
                    critRate += value;
                    break;
                case ECharacterStat.CritDamage:
                    critDamage += value;
                    break;
                case ECharacterStat.PhysicDamages:
                    originStats.Damage += (int)value;
                    break;
                case ECharacterStat.Armor:
                    originStats.Armor += (int)value;
                    break;
                default:
                    effects[stat] = Effect(stat) + value;
                    break;
            }
            onStatsChanged?.Invoke(stat);
        }

        /// <summary>A skill's hit as this hero deals it: the skill's value plus the hero's damage, with its crits.</summary>
        public SSkillDamages GetSkillDamageStruct(SSkillDamages skillDamages)
        {
            // The hero's damage is added to the skill's level value: 100 + 40 gives 140. Crit rate
            // includes buffs; crit damage is the base value only.
            var damages = skillDamages.GetCopy();
            damages.value = skillDamages.value + originStats.Damage;
            damages.critRate = CritRate;
            damages.critDamage = critDamage;
            damages.characterSource = this;
            return damages;
        }

        public float GetCooldownRedutionStat(float cooldown)
        {
            // A reduction of 0.2 turns a 10 s cooldown into 8 s.
            return cooldown * (1 - cooldownReduction);
        }

        public float GetHealthRate()
        {
            // A maximum health of 0 gives 0 instead of dividing by zero.
            return originStats.Health > 0 ? (float)health / originStats.Health : 0;
        }

        public void GetBaseStats(CharacterBaseStats baseStats)
        {
            originStats = baseStats;
            // Health is refilled to the new maximum.
            health = baseStats.Health;
        }

        public void GetDamaged(SSkillDamages structDamages)
        {
            // A hit on a dead or untargetable hero is dropped without any text.
            if (!IsAlive || !IsTargetable)
            {
                return;
            }
            var position = Trans.position;
            // Random.value lies in [0, 1], so an evasion rate of 0.25 misses about one hit in
            // four.
            if (UnityEngine.Random.value < evasionRate)
            {
                ShowText(text => text.ShowTextMiss(position, textHeightOffset));
                return;
            }
            bool isCritical = UnityEngine.Random.value < structDamages.critRate;
            // A critical hit multiplies by critDamage, and any other hit by 1, before armour is
            // applied.
            int taken = structDamages.TakenThrough(Armor, isCritical ? structDamages.critDamage : 1);
            // Damage over time always shows its own text, even when the hit is critical.
            if (structDamages.isOverTime)
            {
                ShowText(text => text.ShowTextDamageOverTime(taken, position, textHeightOffset));
            }
            else if (isCritical)
            {
                ShowText(text => text.ShowTextCritDamage(taken, position, textHeightOffset));
            }
            else
            {
                ShowText(text => text.ShowTextNormalDamage(taken, position, textHeightOffset));
            }
            // Health drops before the skill is told the amount, so a killing blow is still
            // reported.
            LoseHealth(taken);
            if (structDamages.skillSource)
            {
                structDamages.skillSource.ReportTakenDamage(taken);
            }
        }

        public void GetDamageOnHealthRate(float damageOnHealthRate)
        {
            if (IsAlive && IsTargetable)
            {
                // This damage ignores armour, evasion and crits: 0.1 of 1500 maximum health takes
                // 150.
                int taken = (int)(originStats.Health * damageOnHealthRate);
                var position = Trans.position;
                ShowText(text => text.ShowTextNormalDamage(taken, position, textHeightOffset));
                LoseHealth(taken);
            }
        }

        private void LoseHealth(int value)
        {
            // Health never goes below 0. Die is called when health reaches 0, and IsAlive then
            // blocks any later hit.
            health = Mathf.Max(0, health - value);
            if (health == 0)
            {
                components.HeroController.Die();
            }
        }

        private void Heal(int value)
        {
            if (!IsAlive || value <= 0)
            {
                return;
            }
            // Health is capped at the maximum, but the text shows the full amount: healing 100 at
            // 950 of 1000 reaches 1000 and shows 100.
            health = Mathf.Min(originStats.Health, health + value);
            var position = Trans.position;
            ShowText(text => text.ShowTextHealing(value, position, textHeightOffset));
        }

        public void StealLifeOnCausedDamage(float causedDamage)
        {
            // Dealing 200 damage with a rate of 0.1 heals 20. The cast truncates the result, and
            // Heal ignores 0.
            Heal((int)(causedDamage * lifeStealRate));
        }

        public void GetBuffs(SStatEffect buffs)
        {
            // A health buff heals once instead of running for a duration.
            if (buffs.stat == ECharacterStat.Health)
            {
                Heal((int)buffs.value);
                return;
            }
            StartCoroutine(ChangeStatFor(buffs.stat, buffs.value, buffs.duration));
        }

        public void GetDebuffs(SStatEffect debuffs)
        {
            if (IsAlive)
            {
                // A debuff adds the negated value and is skipped on a dead hero.
                StartCoroutine(ChangeStatFor(debuffs.stat, -debuffs.value, debuffs.duration));
            }
        }

        private IEnumerator ChangeStatFor(ECharacterStat stat, float value, float duration)
        {
            // Adding the value and later subtracting the same value lets overlapping effects stack
            // and unwind on their own: +0.2 and +0.3 make 0.5, and when the first ends, 0.3 is
            // left.
            effects[stat] = Effect(stat) + value;
            onStatsChanged?.Invoke(stat);
            yield return new WaitForSeconds(duration);
            effects[stat] = Effect(stat) - value;
            onStatsChanged?.Invoke(stat);
        }

        /// <summary>
        /// Any positive EffectResist blocks every hard effect.
        /// </summary>
        private bool ResistsEffects => !IsAlive || !IsTargetable || Effect(ECharacterStat.EffectResist) > 0;

        /// <summary>Stun, freeze and charm take the hero's control, silence its skills, for the effect's time; a new
        /// effect of the same kind starts the time again.</summary>
        public void GetBadEffect(SBadEffect badEffect)
        {
            if (ResistsEffects)
            {
                return;
            }
            var controller = components.HeroController;
            // A repeat of a running type only stops the old timer. A first effect of any type
            // except silence also breaks the current cast.
            if (badEffects.TryGetValue(badEffect.effectType, out var running) && running != null)
            {
                StopCoroutine(running);
            }
            else if (badEffect.effectType != EffectType.Silence)
            {
                components.HeroSkillManager.BreakCasting();
            }
            switch (badEffect.effectType)
            {
                case EffectType.Stun:
                    controller.GetStunned();
                    // The timer is stored so a repeat of this type can stop it.
                    badEffects[EffectType.Stun] = StartCoroutine(EndAfter(badEffect.duration, controller.GetUnstunned));
                    break;
                case EffectType.Freeze:
                    controller.GetFreeze();
                    badEffects[EffectType.Freeze] = StartCoroutine(EndAfter(badEffect.duration, controller.UnGetFreeze));
                    break;
                case EffectType.Charm:
                    controller.GetCharm();
                    badEffects[EffectType.Charm] = StartCoroutine(EndAfter(badEffect.duration, controller.UnGetCharm));
                    break;
                case EffectType.Silence:
                    controller.GetSilent(true);
                    badEffects[EffectType.Silence] = StartCoroutine(EndAfter(badEffect.duration, () => controller.GetSilent(false)));
                    break;
            }
        }

        private IEnumerator EndAfter(float duration, Action end)
        {
            // The end action is skipped when the hero died or the game ended during the effect.
            yield return new WaitForSeconds(duration);
            if (IsAlive)
            {
                end();
            }
        }

        public void GetKnocked(SKnockEffect knockedStruct)
        {
            if (ResistsEffects)
            {
                return;
            }
            var controller = components.HeroController;
            // The knock movement and its stun run side by side. The unstun comes after the
            // duration, whenever the movement ends. It is not stored in badEffects, so a second
            // knock does not stop the first timer.
            components.HeroSkillManager.BreakCasting();
            controller.GetStunned();
            StartCoroutine(controller.GetKnockEffect(knockedStruct));
            StartCoroutine(EndAfter(knockedStruct.duration, controller.GetUnstunned));
        }

        public void GetPulled(SPullEffect pullStruct)
        {
            if (!ResistsEffects)
            {
                StartCoroutine(HardCCFor(components.HeroController.GetPullEffect(pullStruct)));
            }
        }

        public void GetPushed(SPushEffect pushStruct)
        {
            if (!ResistsEffects)
            {
                // A push enters hard control before its movement starts.
                components.HeroController.GetHardCC();
                StartCoroutine(HardCCFor(components.HeroController.GetPushEffect(pushStruct)));
            }
        }

        private IEnumerator HardCCFor(IEnumerator effect)
        {
            // The hard control is lifted only after the movement coroutine has finished, and only
            // while the hero is alive.
            yield return StartCoroutine(effect);
            if (IsAlive)
            {
                components.HeroController.UnGetHardCC();
            }
        }

        public void GetSkillRestartedCooldown()
        {
            components.HeroSkillManager.RestartCooldowns();
        }

        public void ShowMeleeHitFx()
        {
            meleeHitFx.Play();
        }

        private void ShowText(Action<TextMeshEffect> show)
        {
            // Without a pooler no text is shown, but the damage or healing still applies.
            if (ObjectPooler.Instance != null)
            {
                show(ObjectPooler.Instance.GetPooledObject(floatingText).GetComponent<TextMeshEffect>());
            }
        }
    }
}
