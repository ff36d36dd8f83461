/*
 * Runs a dash skill driven by Spine animation events. Event 1 gives the hero an effect-resist
 * buff, sets a constant horizontal speed in the facing direction and enables the damage area.
 * Event 2 stops movement and disables the area, and event 3 ends the cast. Each target hit takes
 * the base effect, a knock and an armor debuff whose value and duration come from armorDebuffData
 * for the skill level.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

namespace Gameplay
{
	public class JarvanDragonStrike : HeroSkillDamage
	{
		[SerializeField]
		private PairValueConfig armorDebuffData;

		[SerializeField]
		private SKnockEffect knockEffect = new SKnockEffect();

		[SerializeField]
		private SStatEffect effectResistBuff = new SStatEffect();

		[SerializeField]
		private SStatEffect armorDebuffEffect = new SStatEffect();

		[SerializeField]
		private float speed = 30f;

		public override void GetSkillStatsOnLevel(int level)
		{
			base.GetSkillStatsOnLevel(level);

			// Value and duration both come from the same per-level entry, which is looked up once
			// for each field.
			armorDebuffEffect.value = armorDebuffData.GetValueAndDurationStats(level).value;
			armorDebuffEffect.duration = armorDebuffData.GetValueAndDurationStats(level).duration;
		}

		public override void AffectOnTarget(ISkillAffectReceiver affectReceiver)
		{
			base.AffectOnTarget(affectReceiver);

			affectReceiver.GetKnocked(knockEffect);
			affectReceiver.GetDebuffs(armorDebuffEffect);
		}

		protected override void SetAnimation()
		{
			Spine.TrackEntry entryAtk = controller.SetAnimation(CommonStaticFields.GetSkillAnim(skillNumber), AnimationType.None, false);
			entryAtk.Event += EntryAtk_Event;
		}

		protected override void EntryAtk_Event (Spine.TrackEntry trackEntry, Spine.Event e)
		{
			switch (e.data.name) {
			case "1":
				StartSurfing();
				break;

			case "2":
				StopSurfing();
				break;

			case "3":
				OnFinishCastingSkill();
				break;
			}
		}

		private void StartSurfing()
		{
			statManager.GetBuffs(effectResistBuff);

			// Example: with the default speed of 30 and a negative scale (facing left), the speed
			// is -30.
			controller.DirectionAbsSpeed = speed * Mathf.Sign(trans.localScale.x);

			ActivateTheFirstAffecter();

			PlayMainSfxSound();
		}

		private void StopSurfing()
		{
			controller.StopMoving();

			DeactivateTheFirstAffecter();
		}
	}
}
