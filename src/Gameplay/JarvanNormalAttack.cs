/*
 * Handles a melee basic attack that spends the Jarvan passive when it is ready and then deals
 * extra damage scaled by the target's health rate. The passive is checked and spent both when the
 * attack starts and on each KeepAttack. isActivePassive records whether the current swing carries
 * the bonus, so AffectOnTarget knows whether to add it.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

namespace Gameplay
{
	public class JarvanNormalAttack : NormalMeleeAttack
	{
		[SerializeField]
		private JarvanPassive passiveSkill;

		private float damageBonusOnHealthRate;

		private bool isActivePassive = false;

		private SSkillDamages bonusDamages = new SSkillDamages();

		protected override void Start()
		{
			base.Start();

			// Read once here, so a later change to the passive's rate doesn't reach this attack.
			damageBonusOnHealthRate = passiveSkill.BonusDamagePerPercent;
		}

		public override void OnTriggerSkill()
		{
			// When the attack is not ready, the queued skill is cleared and the controller is told
			// the cast is done, so it doesn't wait on this attack.
			if (!isReady)
			{
				skillManager.TheNextCastingSkill = null;
				controller.OnDoneCastSomeSkill(0);
				return;
			}

			if (controller.isAutoMode)
			{
				FlipRotationOnCast();
			}
				
			controller.ToCastingState(this);

			SetAnimation();

			StartCooldown();

			PlayAttackSound();

			isActivePassive = passiveSkill.IsActive;
			if (isActivePassive)
			{
				passiveSkill.Active();
			}	
		}

		public override void AffectOnTarget(ISkillAffectReceiver affectReceiver)
		{
			base.AffectOnTarget(affectReceiver);

			if (isActivePassive)
			{
				// Example: a health rate of 0.8 with 0.5 bonus per percent gives 0.8 × 100 × 0.5 =
				// 40 extra damage.
				bonusDamages.value = affectReceiver.GetHealthRate() * 100f * damageBonusOnHealthRate;
				affectReceiver.GetDamaged(bonusDamages);
			}	
		}

		protected override void KeepAttack()
		{
			base.KeepAttack();

			isActivePassive = passiveSkill.IsActive;
			if (isActivePassive)
			{
				passiveSkill.Active();
			}	
		}
	}
}
