/*
 * Runs a spinning fury skill. On cast it hides the hero model, shows the blade effect, sets a
 * forward speed, and grants effect-resist and magic-resist buffs that last as long as the fury. It
 * pulses the damage area every delayMakeDamages seconds until StopFury runs after furyDuration.
 * Each pulse deals a tick-sized share of the skill damage, and any damage a pulse dealt is turned
 * into life steal and a hit sound chosen in rotation. Input moves or stops the hero during the
 * fury, and gameplay events and death also end it through StopFury.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;

namespace Gameplay
{
	public class JuggerBladeFury : HeroSkillDamage
	{
		[SerializeField]
		[Space(20)]
		private SingleValueConfig durationData;

		[SerializeField]
		private GameObject bladeFury;

		[SerializeField]
		private Renderer modelRenderer;

		private IEnumerator furyCoroutine;

		[Header("Sound Effect")]
		[SerializeField]
		private AudioSource audio_FuryLoop;

		[SerializeField]
		private AudioSource audio_FuryEnd;

		[SerializeField]
		private AudioSource[] audio_Fury_Hit;

		private int audio_FuryHit_Index;
		public int Audio_FuryHit_Index
		{
			get
			{
				// The index advances before it is returned, so with 3 clips and a starting value
				// of 0 the calls return 1, 2, 0, 1 and so on.
				audio_FuryHit_Index = (audio_FuryHit_Index + 1) % audio_Fury_Hit.Length;
				return audio_FuryHit_Index;
			}
		}

		[SerializeField]
		[Space(20)]
		private SStatEffect effectResistBuff = new SStatEffect();

		[SerializeField]
		private SStatEffect magicDamageResist = new SStatEffect();

		[SerializeField]
		private float furyDuration = 4f;

		[SerializeField]
		private float delayMakeDamages = 0.3f;

		[SerializeField]
		private float speedOnFury = 2f;

		[SerializeField]
		private SShakeScreenEffect shakeOnFury = new SShakeScreenEffect();

		public override void GetSkillStatsOnLevel(int level)
		{
			base.GetSkillStatsOnLevel(level);

			furyDuration = durationData.GetIndexValue(level);

			// Both buffs last exactly as long as the fury.
			effectResistBuff.duration = furyDuration;
			magicDamageResist.duration = furyDuration;
		}

		protected override void HandleOnStatsChanged(ECharacterStat statType)
		{
			switch (statType)
			{
			case ECharacterStat.MagicDamages:
			case ECharacterStat.CritRate:
			case ECharacterStat.CritDamage:
				// The value is reset from level data before scaling, so repeated stat changes
				// don't compound the per-tick division.
				skillDamages.value = damageData.GetIndexValue(skillLevel);
				skillDamages = statManager.GetSkillDamageStruct(skillDamages);
				// Dividing by 1/delay is the same as multiplying by delay: a level damage of 100
				// with a delay of 0.3 gives 30 per pulse, which is about 100 per second of fury.
				skillDamages.value /= 1f / delayMakeDamages;
				break;
			}
		}

		public override void OnTriggerSkill()
		{
			if (!IsAvailable())
			{
				return;
			}

			FlipRotationOnCast();

			controller.ToCastingState(this);

			DoActivateFury();

			StartCooldown();

			statManager.GetBuffs(effectResistBuff);
			statManager.GetBuffs(magicDamageResist);
		}

		public override void AffectOnTarget(ISkillAffectReceiver affectReceiver)
		{
			// Skips the base call and applies the tick-scaled damage directly.
			affectReceiver.GetDamaged(skillDamages);
			affectReceiver.ShowMeleeHitFx();
		}

		public override void OnFinishCausingDamage ()
		{
			DeactivateTheFirstAffecter();

			// Only a pulse that hit something triggers life steal; resetting the total keeps each
			// pulse counted on its own.
			if (totalCausedDamage > 0f)
			{
				statManager.StealLifeOnCausedDamage(totalCausedDamage);
				SoundManager.PlaySound(audio_Fury_Hit[Audio_FuryHit_Index]);
				totalCausedDamage = 0f;
			}
		}

		public override void OnPointerDownLeft()
		{
			// Pointer input steers the hero while the fury is running.
			controller.FlipAndMoveWithInput();
		}

		public override void OnPointerDownRight()
		{
			controller.FlipAndMoveWithInput();
		}

		public override void OnPointerUpLeft()
		{
			controller.StopMoving();
		}

		public override void OnPointerUpRight()
		{
			controller.StopMoving();
		}
			
		//============= ACTION DECLARATION ===================
		private void DoActivateFury()
		{
			bladeFury.SetActive(true);
			modelRenderer.enabled = false;

			controller.DirectionSpeed = Mathf.Sign(trans.localScale.x) * speedOnFury;
			SoundManager.PlaySound(audio_FuryLoop);
			
			// The first pulse fires at once, and later pulses fire every delayMakeDamages seconds.
			InvokeRepeating("ActivateTheFirstAffecter", 0f, delayMakeDamages);

			Invoke("StopFury", furyDuration);
		}

		private void StopFury()
		{
			OnFinishCastingSkill();

			// Cancelling StopFury as well means that an early stop, from death or a gameplay
			// event, doesn't run the finish again later.
			CancelInvoke("ActivateTheFirstAffecter");
			CancelInvoke("StopFury");
		}

		public override void ActivateTheFirstAffecter()
		{
			base.ActivateTheFirstAffecter();

			ShakeOnHit();
		}

		public override void OnFinishCastingSkill()
		{
			// The blade effect, the sounds and the model are restored before the base finishes the
			// cast.
			bladeFury.SetActive(false);
			SoundManager.StopSound(audio_FuryLoop);
			SoundManager.PlaySound(audio_FuryEnd);
			modelRenderer.enabled = true;

			base.OnFinishCastingSkill();
		}

		private IEnumerator DoDamageOpponent()
		{
			bladeFury.SetActive(true);
			modelRenderer.enabled = false;

			controller.DirectionSpeed = Mathf.Sign(trans.localScale.x) * speedOnFury;
			SoundManager.PlaySound(audio_FuryLoop);

			float furyDuration = this.furyDuration;

			WaitForSeconds delay = new WaitForSeconds(delayMakeDamages);
			while (furyDuration > 0f)
			{
				ActivateTheFirstAffecter();
				yield return delay;

				furyDuration -= delayMakeDamages;
			}

			OnFinishCastingSkill();

			furyCoroutine = null;
			SoundManager.StopSound(audio_FuryLoop);
			SoundManager.PlaySound(audio_FuryEnd);
		}

		private void StopFuryCroutine()
		{
			if (furyCoroutine != null)
			{
				StopCoroutine(furyCoroutine);
				SoundManager.StopSound(audio_FuryLoop);
				SoundManager.PlaySound(audio_FuryEnd);
			}
		}

		public override void GameplayEventCallback (EGameplayEvents receivedEvent)
		{
			// Only a running fury, whose stop is still scheduled, is finished here.
			if (IsInvoking("StopFury"))
			{
				StopFury();
			}

			base.GameplayEventCallback (receivedEvent);
		}

		protected override void HandleOnCharacterDie ()
		{
			// Death ends the fury the same way as the timer does, without calling the base death
			// handler.
			StopFury();
		}
	}
}
