/*
 * Runs a shield skill that slows each target hit and afterwards heals the hero in proportion to
 * how many non-creep units it hit. SetAnimation resets the hit count, AffectOnTarget adds to it,
 * and OnFinishCausingDamage closes the damage area and applies a healing buff worth the count
 * times regenRatePerUnit. Activation also gives the hero an effect-resist buff and plays the
 * shield particles for the length of that resist. AffectOnTarget skips the base call, so targets
 * only receive the slow.
 */
using UnityEngine;
using DG.Tweening;
using Spine;
using SpineEvent = Spine.Event;
using DarkTonic.MasterAudio;

namespace Gameplay
{
	public class JarvanGoldenAegis : HeroSkillDamage
	{
		[SerializeField]
		private SingleValueConfig regenData;

		[SerializeField]
		private PairValueConfig slowEffectData;

		[SerializeField]
		private SingleValueConfig effectResistData;

		[SerializeField]
		private ParticleSystem fxShield;

		[SerializeField]
		private SStatEffect slowEffect = new SStatEffect();

		[SerializeField]
		private SStatEffect effectResist = new SStatEffect();

		[SerializeField]
		private SStatEffect healing = new SStatEffect();

		private float regenRatePerUnit;

		private int numberOfHitUnit;

		private float effectResistDuration;

		public override void GetSkillStatsOnLevel(int level)
		{
			base.GetSkillStatsOnLevel(level);

			regenRatePerUnit = regenData.GetIndexValue(level);

			slowEffect.value = slowEffectData.GetValueAndDurationStats(level).value;
			slowEffect.duration = slowEffectData.GetValueAndDurationStats(level).duration;

			effectResistDuration = effectResistData.GetIndexValue(level);
			effectResist.duration = effectResistDuration;
		}

		protected override void InitStructDamages()
		{
			// Sets the damage sources and applies cooldown reduction without computing a damage
			// value.
			skillDamages.characterSource = components.HeroStatsManager;
			skillDamages.skillSource = this;
			cooldown = statManager.GetCooldownRedutionStat(cooldown);
		}

		/// <summary>
		/// Left empty, so stat changes start no work in this skill.
		/// </summary>
		protected override void HandleOnStatsChanged(ECharacterStat statType)
		{

		}

		protected override void SetAnimation()
		{
			base.SetAnimation();
			numberOfHitUnit = 0;
		}

		public override void AffectOnTarget(ISkillAffectReceiver affectReceiver)
		{
			affectReceiver.GetDebuffs(slowEffect);

			// Creeps are slowed but add nothing to the healing.
			if (affectReceiver.CharacterType != ECharacterType.Creep)
			{
				++ numberOfHitUnit;
			}
		}

		public override void ActivateTheFirstAffecter()
		{
			base.ActivateTheFirstAffecter();

			statManager.GetBuffs(effectResist);

			// Clearing the pending stop first means a recast restarts the shield particles' timer.
			CancelInvoke("DisableEffect");
			fxShield.Play();
			Invoke("DisableEffect", effectResistDuration);
		
			PlayMainSfxSound();
		}

		public override void OnFinishCausingDamage()
		{
			DeactivateTheFirstAffecter();

			// Example: hitting 3 heroes with regenRatePerUnit 50 heals 150, while hitting only
			// creeps heals 0.
			healing.value = numberOfHitUnit * regenRatePerUnit;
				
			statManager.GetBuffs(healing);
		}

		private void DisableEffect()
		{
			fxShield.Stop();
		}

		protected override void HandleOnCharacterDie ()
		{
			base.HandleOnCharacterDie ();

			DisableEffect();
		}
	}
}
