/*
 * Stands in as a skill target for a nexus. It registers its BoxCollider2D with ColliderDictionary
 * in Start so skills can reach this ISkillAffectReceiver. Every damage, effect and movement
 * callback has an empty body, so hits change nothing. It reports itself as a Nexus at full health
 * and exposes its x position.
 */
using Gameplay.Combat;
using UnityEngine;

namespace Gameplay
{
    public class NexusController : MonoBehaviour, ISkillAffectReceiver
    {
        private Transform trans;
        [SerializeField]
        private CharacterLayerSetter characterLayer;
        [SerializeField]
        private BoxCollider2D box2D;

        private bool isAlly;

        [SerializeField]
        protected bool isCompletePhysicResist;
        [SerializeField]
        protected bool isCompleteMagicResist;
        /// <summary>
        /// Defaults to false and is never assigned in this class, so IsTargetable reads false
        /// unless a subclass sets it.
        /// </summary>
        protected bool isTargetable;
        
        [SerializeField]
        protected CharacterBaseStats originStats = new CharacterBaseStats();
        [SerializeField]
        protected CharacterBaseStats currentStats = new CharacterBaseStats();

        public bool IsTargetable
        {
            get
            {
                return isTargetable;
            }
        }

        
        public float GetXPostion
        {
            get
            {
                return trans.position.x;
            }
        }

        /// <summary>
        /// Trans and GetXPostion depend on this cached transform and are only usable after Awake.
        /// </summary>
        protected virtual void Awake()
        {
            trans = transform;
        }

        protected virtual void Start()
        {
            ColliderDictionary.AddAffectReceiver(box2D, this);
        }

        public void GetDamaged(SSkillDamages structDamages)
        {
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

        public ECharacterType CharacterType
        {
            get
            {
                return ECharacterType.Nexus;
            }
        }

        public bool IsAlly 
        { 
            get
            {
                return isAlly;
            }
            // Setting the party also moves the object to the matching layer through
            // characterLayer.
            set
            {
                isAlly = value;
                characterLayer.SetRightLayer(isAlly);
            }
        }

        /// <summary>
        /// Always reports full health, since damage is never applied.
        /// </summary>
        public float GetHealthRate()
        {
            return 1;
        }

        public void GetDamageOnHealthRate(float damageOnHealthRate)
        {
        }


        public Transform Trans
        {
            get
            {
                return trans;
            }
        }

        /// <summary>
        /// Both the origin and the current stats take the passed value.
        /// </summary>
        public void GetBaseStats(CharacterBaseStats baseStats)
        {
            originStats = baseStats;
            currentStats = originStats;
        }
    }
}
