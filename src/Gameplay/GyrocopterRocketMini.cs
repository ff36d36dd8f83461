/*
 * A secondary hero skill that shoots a small horizontal rocket with its own damage value, kept
 * apart from the main skill damage. The rocket's hits call AffectOnTarget with rocketDamage, which
 * is rebuilt from the level's rocketPhysicDamage whenever physical damage or crit stats change.
 * Damage reported back through ReportTakenDamage is summed and turned into life steal when
 * OnFinishCausingDamage runs.
 */
using UnityEngine;

namespace Gameplay
{
    public class GyrocopterRocketMini : HeroSkill
    {
        #region Skill's database
        [Space(20)]
        [SerializeField] SingleValueConfig rocketDamageData;
        #endregion

        #region Effect Visual
        [Header("Rocket")]
        [Space(20)]
        [SerializeField] float rocketSpeed = 30;
        [SerializeField] float rocketTimeLife = .4f;
        [SerializeField] SSkillDamages rocketDamage = new SSkillDamages();
        [SerializeField] HorizontalMoveVelocity rocketMini;
        #endregion

        #region Skill's description
        int rocketPhysicDamage;
        float totalDamageCaused;
        [SerializeField] Transform shotPoint;
        #endregion

        protected override void InitSkill()
        {
            base.InitSkill();
            rocketMini.SetParent(null);
        }

        public override void GetSkillStatsOnLevel(int level)
        {
            base.GetSkillStatsOnLevel(level);
            // Truncated to int; this line does not rebuild rocketDamage itself.
            rocketPhysicDamage = (int)rocketDamageData.GetIndexValue(level);
        }
        protected override void InitStructDamages()
        {
            rocketDamage.characterSource = components.HeroStatsManager;
            rocketDamage.skillSource = this;
            HandleOnStatsChanged(ECharacterStat.PhysicDamages);
        }
        protected override void HandleOnStatsChanged(ECharacterStat statType)
        {
            switch (statType)
            {
                case ECharacterStat.PhysicDamages:
                case ECharacterStat.CritRate:
                case ECharacterStat.CritDamage:
                    // The level's base value is written in first, so each rebuild starts from
                    // rocketPhysicDamage rather than from the struct's previous result.
                    rocketDamage.value = rocketPhysicDamage;
                    rocketDamage = statManager.GetSkillDamageStruct(rocketDamage);
                    break;
            }
        }
        public override void AffectOnTarget(ISkillAffectReceiver affectReceiver)
        {
            affectReceiver.GetDamaged(rocketDamage);
            affectReceiver.ShowMeleeHitFx();
        }
        public override void ReportTakenDamage(float value)
        {
            totalDamageCaused += value;
        }
        public override void OnFinishCausingDamage()
        {
            // The damage area is switched off before life steal is applied, and the total is reset
            // so the next rocket starts from zero.
            DeactivateTheFirstAffecter();
            if (totalDamageCaused > 0)
            {
                statManager.StealLifeOnCausedDamage(totalDamageCaused);
                totalDamageCaused = 0f;
            }
        }
        public void FireRocketMini()
        {
            rocketMini.SetStartPoint(shotPoint.position);
            rocketMini.SetActive(true);
            // Only the sign of the hero's x scale is used, so the speed keeps its magnitude
            // whatever the scale size.
            rocketMini.SetHorizontalDirectionThenRotota(Mathf.Sign(trans.localScale.x) * rocketSpeed);
            rocketMini.SetTimeLife(rocketTimeLife);
        }
        protected override void HandleOnCharacterDie()
        {
            base.HandleOnCharacterDie();
            rocketMini.SetParent(transform);
        }
    }
}
