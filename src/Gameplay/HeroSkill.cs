using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// A hero's skill: its level data, cooldown and hitboxes (the first one and any other it places). HeroSkillManager
    /// hands it the hero's parts and its level; each hitbox reports what it touches to AffectOnTarget and the end of
    /// its hits to OnFinishCausingDamage.
    /// </summary>
    public class HeroSkill : MonoBehaviour, ISkill
    {
        [SerializeField] protected int skillNumber;
        [SerializeField] protected float cooldown;
        [SerializeField] protected float attackRange = 2;
        [SerializeField] protected int keepAttackChanceOnAutoMode = 50;
        [SerializeField] protected SkillAffectSender firstAffecter;

        protected HeroComponents components;
        protected HeroController controller;
        protected HeroStatsManager statManager;
        protected HeroSkillManager skillManager;
        protected Transform trans;
        protected int skillLevel;
        protected bool isReady = true;
        protected float totalCausedDamage;

        public int SkillNumber => skillNumber;
        public float AttackRange => attackRange;
        protected GameplayEffector gameplayEffector => GameplayEffector.Instance;

        /// <summary>Takes the hero's parts and the skill's level, then builds its stats.</summary>
        public void Init(HeroComponents heroComponents, int level)
        {
            components = heroComponents;
            controller = heroComponents.HeroController;
            statManager = heroComponents.HeroStatsManager;
            skillManager = heroComponents.HeroSkillManager;
            trans = heroComponents.HeroTransform;
            foreach (var sender in gameObject.GetComponentsInChildren<SkillAffectSender>(true))
            {
                sender.Init(this, null);
            }
            InitSkill();
            GetSkillStatsOnLevel(level);
            InitStructDamages();
            controller.OnDieAction += HandleOnCharacterDie;
            statManager.onStatsChanged += HandleOnStatsChanged;
        }

        protected virtual void Start()
        {
        }

        protected virtual void InitSkill()
        {
        }

        public virtual void GetSkillStatsOnLevel(int level)
        {
            skillLevel = level;
        }

        protected virtual void InitStructDamages()
        {
        }

        protected virtual void HandleOnStatsChanged(ECharacterStat statType)
        {
        }

        public bool IsAvailable()
        {
            return isReady;
        }

        public void StartCooldown()
        {
            isReady = false;
            Invoke("RefreshCooldown", cooldown);
        }

        public virtual void RefreshCooldown()
        {
            isReady = true;
        }

        /// <summary>On auto the hero turns to its target before it casts.</summary>
        public void FlipRotationOnCast()
        {
            var target = controller.accostState.targetToAccost;
            if (target)
            {
                float side = Mathf.Sign(target.position.x - trans.position.x);
                trans.localScale = new Vector3(side * Mathf.Abs(trans.localScale.x), trans.localScale.y, 1);
            }
        }

        public virtual void OnTriggerSkill()
        {
        }

        /// <summary>Every hitbox of the skill (its first and the others it places) touches the given side's opponents.</summary>
        public virtual void SetAffacterLayer(bool isAlly)
        {
            foreach (var sender in gameObject.GetComponentsInChildren<SkillAffectSender>(true))
            {
                SkillAffectSender.SetGameObjectLayerBaseOnParty(sender.gameObject, isAlly);
            }
        }

        public virtual void ActivateTheFirstAffecter()
        {
            firstAffecter.SetActive(true);
        }

        public void DeactivateTheFirstAffecter()
        {
            if (firstAffecter)
            {
                firstAffecter.SetActive(false);
            }
        }

        public virtual void AffectOnTarget(ISkillAffectReceiver affectReceiver)
        {
        }

        /// <summary>What a receiver lost to this skill's hit.</summary>
        public virtual void ReportTakenDamage(float value)
        {
            totalCausedDamage += value;
        }

        public virtual void OnFinishCausingDamage()
        {
            DeactivateTheFirstAffecter();
        }

        public virtual void OnFinishCastingSkill()
        {
            controller.OnFinishCastingSkill(keepAttackChanceOnAutoMode);
        }

        /// <summary>A hard effect cut the cast short.</summary>
        public virtual void OnBreakCastingSkill()
        {
            DeactivateTheFirstAffecter();
        }

        protected virtual void HandleOnCharacterDie()
        {
            CancelInvoke();
            DeactivateTheFirstAffecter();
        }
    }
}
