/*
 * Places a healing totem two units in front of the hero, and the totem heals units in its area
 * once every delayHealing seconds for healingDuration. Event 1 of the cast animation starts the
 * totem coroutine and event 2 ends the cast, so the totem keeps healing after the hero acts again.
 * The coroutine reference also serves as a running flag: on death, the end sounds and the
 * disappear animation play only while it is set. SetAffacterLayer passes the inverted side flag to
 * the base.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using Spine;

namespace Gameplay
{
	public class JuggerHealingWard : HeroSkill
	{
		[Header("Skill Database")]
		[SerializeField]
		[Space(30)]
		private SingleValueConfig cooldownData;

		[SerializeField]
		private SingleValueConfig durationData;

		[SerializeField]
		private SingleValueConfig healthBuffData;

		[Header("Sound Effect")]
		[SerializeField]
		private AudioSource audio_HealingWard_Cast;

		[SerializeField]
		private AudioSource audio_HealingWard_Loop;

		[SerializeField]
		private AudioSource audio_HealingWard_End;

		[SerializeField]
		[Space(30)]
		private SStatEffect healBuff = new SStatEffect();

		[SerializeField]
		private SpineEffectAnimationEventTrigger totemWard;

		[SerializeField]
		private float healingDuration = 6f;

		[SerializeField]
		private float delayHealing = 1f;

		private IEnumerator healingWardCoroutine;

		private string totemApprear = "Appear";

		private string totemDisappear = "Disappear";

		private string totemIdle = "Idle";

		protected override void Start()
		{
			base.Start();

			totemWard.Init(null, false);
		}

		public override void GetSkillStatsOnLevel(int level)
		{
			base.GetSkillStatsOnLevel(level);

			// The level's cooldown is later reduced by InitStructDamages.
			cooldown = cooldownData.GetIndexValue(level);
			healingDuration = durationData.GetIndexValue(level);

			healBuff.value = healthBuffData.GetIndexValue(level);
		}

		protected override void InitStructDamages ()
		{
			// Applies the hero's cooldown reduction to the level cooldown.
			cooldown = statManager.GetCooldownRedutionStat(cooldown);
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
		}

		public override void AffectOnTarget(ISkillAffectReceiver affectReceiver)
		{
			// Each unit in the area gets the heal buff and no damage.
			affectReceiver.GetBuffs(healBuff);
		}

		public override void SetAffacterLayer (bool isAlly)
		{
			base.SetAffacterLayer (!isAlly);
		}

		//=========== ACTION DECLARATION =============
		private void RaiseTotem()
		{
			healingWardCoroutine = DoHealingWardCoroutine();
			StartCoroutine(healingWardCoroutine);
		}

		private IEnumerator DoHealingWardCoroutine()
		{
			float healingDuration = this.healingDuration;

			// Example: a hero at x = 10 facing left, with a negative scale, puts the totem at x =
			// 8.
			totemWard.transform.position = trans.position + new Vector3(Mathf.Sign(trans.localScale.x) * 2f, 0f, 0f);

			totemWard.SetAnimation(true, totemApprear, false);
			SoundManager.PlaySound(audio_HealingWard_Cast);
			// The loop sound and the first heal start 0.5 s after the appear animation begins.
			yield return CommonStaticFields.WaitForSeconds(0.5f);
			SoundManager.PlaySound(audio_HealingWard_Loop);

			// Example: a duration of 6 with a delay of 1 heals six times, at remaining times 6
			// down to 1. A duration of 2.5 heals three times.
			while (healingDuration > 0f)
			{
				ActivateTheFirstAffecter();

				yield return CommonStaticFields.WaitForSeconds(delayHealing);
				healingDuration -= delayHealing;
			}

			totemWard.SetAnimation(totemDisappear, false);
			SoundManager.StopSound(audio_HealingWard_Loop);
			SoundManager.PlaySound(audio_HealingWard_End);
			// Cleared before the final wait, so a death during the disappear animation doesn't
			// replay the end effects.
			healingWardCoroutine = null;

			yield return CommonStaticFields.WaitForSeconds(1f);
		}

		public void IdleTotem()
		{
			totemWard.SetAnimation(totemIdle, true);
		}

		private void StopHealing()
		{
			if (healingWardCoroutine != null)
			{
				// Only the coroutine stops here; the caller handles the sounds and the animation.
				StopCoroutine(healingWardCoroutine);
				healingWardCoroutine = null;
			}
		}

		protected override void HandleOnCharacterDie ()
		{
			base.HandleOnCharacterDie ();

			if (healingWardCoroutine != null)
			{
				SoundManager.StopSound(audio_HealingWard_Loop);
				SoundManager.PlaySound(audio_HealingWard_End);
				totemWard.SetAnimation(totemDisappear, false);
				StopHealing();
			}

			// Puts the totem back under the hero's transform.
			totemWard.transform.SetParent(transform);
		}

		protected virtual void SetAnimation()
		{
			Spine.TrackEntry entryAtk = controller.SetAnimation(CommonStaticFields.GetSkillAnim(skillNumber), AnimationType.Attack, false);
			entryAtk.Event += EntryAtk_Event;
		}

		protected virtual void EntryAtk_Event(Spine.TrackEntry trackEntry, Spine.Event e)
		{
			switch (e.Data.name)
			{
			case "1":
				RaiseTotem();
				break;

			case "2":
				OnFinishCastingSkill();
				break;
			}
		}
	}
}
