/*
 * Tracks a unit's health against its base stats and takes damage from skills. A hit is cut by
 * armour and health is clamped at zero. Reaching zero marks the unit dead and untargetable, turns
 * off its body and raises OnCharacterDie. SetParty must run before the unit can be hit, because it
 * fills health and registers the body with ColliderDictionary. Every other effect of
 * ISkillAffectReceiver is accepted and ignored.
 */
using System;
using UnityEngine;

namespace Gameplay.Combat
{
    /// <summary>
    /// A unit of a side that skills can hit: its health from its base stats, lowered by armour; it falls at zero.
    /// Its side's manager hears when it becomes targetable or not. A building takes no buffs, debuffs or hard
    /// effects.
    /// </summary>
    public class Character : MonoBehaviour, ISkillAffectReceiver
    {
        [SerializeField] protected CharacterBody bodyComponent;
        [SerializeField] protected CharacterBaseStats baseStats = new CharacterBaseStats();
        [SerializeField] ECharacterType characterType = ECharacterType.Nexus;

        protected Transform trans;
        protected bool isAlly;
        protected bool isTargetable = true;
        protected int health;
        private bool isDead;

        /// <summary>
        /// These start as empty delegates, so Invoke needs no null check; listeners add themselves
        /// with +=.
        /// </summary>
        public Action<Character> OnCharacterTargetableChanged = delegate { };
        public Action<Character> OnBuildingTargetableChanged = delegate { };
        public Action<Character> OnCharacterDie = delegate { };

        public virtual bool IsTargetable
        {
            get => isTargetable;
            set
            {
                // The event fires on every set, even when the value does not change.
                isTargetable = value;
                OnCharacterTargetableChanged.Invoke(this);
            }
        }

        public bool IsAlly { get => isAlly; set => isAlly = value; }
        public bool IsDead => isDead;
        public int Health => health;
        public Transform Trans => trans;
        public ECharacterType CharacterType => characterType;

        protected virtual void Awake()
        {
            trans = transform;
        }

        /// <summary>Joins a side: its layer, its full health, its body known to the hitboxes; then it is spawned.</summary>
        public void SetParty(bool isAlly)
        {
            this.isAlly = isAlly;
            bodyComponent.SetRightLayer(isAlly);
            // Health is reset to full here, so stats given through GetBaseStats before this call
            // set the full health.
            health = baseStats.Health;
            ColliderDictionary.AddAffectReceiver(bodyComponent.SoftBody, this);
            OnCharacterSpawned();
        }

        public virtual void OnCharacterSpawned()
        {
            isDead = false;
        }

        protected virtual void OnCharacterDead()
        {
            bodyComponent.EnableSoftBody(false);
        }

        public void GetBaseStats(CharacterBaseStats stats)
        {
            baseStats = stats;
            health = stats.Health;
        }

        public float GetHealthRate()
        {
            // Example: 300 of 1200 gives 0.25; a maximum health of zero or less gives 0 instead of
            // dividing by zero.
            return baseStats.Health > 0 ? (float)health / baseStats.Health : 0;
        }

        public void GetDamaged(SSkillDamages structDamages)
        {
            // A dead or untargetable unit ignores the hit and reports nothing to the skill.
            if (isDead || !isTargetable)
            {
                return;
            }
            // The skill is told the full amount that TakenThrough returns, even when the unit had
            // less health left.
            int taken = structDamages.TakenThrough(baseStats.Armor);
            LoseHealth(taken);
            // Unity's bool check skips a missing or destroyed skill source.
            if (structDamages.skillSource)
            {
                structDamages.skillSource.ReportTakenDamage(taken);
            }
        }

        public void GetDamageOnHealthRate(float damageOnHealthRate)
        {
            if (!isDead && isTargetable)
            {
                // Example: a rate of 0.1 on 1200 maximum health removes 120; the cast drops any
                // fraction. No skill is told of this loss.
                LoseHealth((int)(baseStats.Health * damageOnHealthRate));
            }
        }

        private void LoseHealth(int value)
        {
            health = Mathf.Max(0, health - value);
            if (health == 0)
            {
                // isDead and IsTargetable change first, so any hit that arrives while the
                // listeners run is dropped; then the body is turned off and the death is
                // announced.
                isDead = true;
                IsTargetable = false;
                OnCharacterDead();
                OnCharacterDie.Invoke(this);
            }
        }

        public void GetBuffs(SStatEffect buffs)
        {
        }

        public void GetDebuffs(SStatEffect debuffs)
        {
        }

        public void GetBadEffect(SBadEffect badEffect)
        {
        }

        public void GetPulled(SPullEffect pullStruct)
        {
        }

        public void GetPushed(SPushEffect pushStruct)
        {
        }

        public void GetKnocked(SKnockEffect knockedStruct)
        {
        }

        public void GetSkillRestartedCooldown()
        {
        }

        public void StealLifeOnCausedDamage(float causedDamage)
        {
        }

        public void ShowMeleeHitFx()
        {
        }
    }
}
