/*
 * Runs a teleport slash skill. On cast it picks the nearest targetable opponent and fixes the
 * strike point at that opponent's x if it is within horizontalRange, or at the hero otherwise. It
 * then makes the hero untargetable, disables MecanimBox and shows a dark screen. Event 1 of the
 * Skill31 animation hides the model, moves the hero to the strike point and plays the slash
 * effect. DeactivateSlashAttack later places the hero past that point, flips it and plays Skill32,
 * whose event 2 restores targeting and finishes the cast. Each damage pulse shakes the screen,
 * flashes lightning and plays the next slash sound in rotation.
 */
using UnityEngine;
using DG.Tweening;
using Spine;
using SpineEvent = Spine.Event;
using DarkTonic.MasterAudio;

namespace Gameplay
{
	public class JuggerOmnislash : HeroSkillDamage
	{
		[SerializeField]
		[Space(30)]
		private Renderer modelRenderer;

		[SerializeField]
		private GameObject slashAttack;

		[SerializeField]
		private SpineEffectAnimationEventTrigger spineOmniSlash;

		private Vector3 omnislashPosition;

		[Header("Sound Effect")]
		[SerializeField]
		private AudioSource[] audio_Slash;

		private int audio_Slash_Index;
		public int Audio_Slash_Index
		{
			get
			{
				audio_Slash_Index = (audio_Slash_Index + 1) % audio_Slash.Length;
				return audio_Slash_Index;
			}
		}

		[SerializeField]
		private SDarkScreenEffect darkEffect = new SDarkScreenEffect();

		[SerializeField]
		private float lightningDuration = 0.03f;

		protected override void InitSkill()
		{
			base.InitSkill();
			// Prepares the slash effect before any cast.
			spineOmniSlash.Init(false);
		}

		protected override void HandleOnStatsChanged(ECharacterStat statType)
		{
			switch (statType)
			{
			case ECharacterStat.CritRate:
			case ECharacterStat.CritDamage:
				// The struct is rebuilt first and its value is then overwritten with one ninth of
				// the level damage, so a level damage of 900 deals 100 per hit. Only crit stat
				// changes trigger this.
				skillDamages = statManager.GetSkillDamageStruct(skillDamages);
				skillDamages.value = damageData.GetIndexValue(skillLevel) / 9f;
				break;
			}
		}

		public override void OnTriggerSkill()
		{
			if (!IsAvailable())
			{
				return;
			}

			Transform targetTransform = null;
			targetTransform = controller.GetNearestTargetableOpponent();

			if (targetTransform != null)
			{
				// The target is also handed to the controller's accost state.
				controller.accostState.targetToAccost = targetTransform;
				FlipRotationOnCast();

				Vector3 targetPosition = targetTransform.position;
				if (Mathf.Abs(trans.position.x - targetPosition.x) <= horizontalRange)
				{
					// Example: with the hero at x = 0 and a range of 8, a target at x = 6 makes
					// the strike point (6, hero y, hero z), while a target at x = 10 leaves the
					// strike point at the hero.
					omnislashPosition = new Vector3(targetPosition.x, trans.position.y, trans.position.z);
				}
				else
				{
					omnislashPosition = trans.position;
				}
			}
			else
			{
				omnislashPosition = trans.position;
			}

			controller.ToCastingState(this);

			StartOmnislash();

			StartCooldown();
		}

		public override void ActivateTheFirstAffecter()
		{
			base.ActivateTheFirstAffecter();

			ShakeOnHit();
			gameplayEffector.DoLightningEffect(lightningDuration);
			SoundManager.PlaySound(audio_Slash[Audio_Slash_Index]);
		}

		//============== ACTION DECLARATION ==============
		public void StartOmnislash()
		{		
			// The hero stays untargetable until OnFinishCastingSkill.
			controller.IsTargetable = false;
			components.MecanimBox.enabled = false;

			SetAnimation();

			GameplayEffector.ShowDarkScreenEffect(darkEffect);		
		}

		public void ActivateSlashAttack()
		{		
			modelRenderer.enabled = false;
			trans.position = omnislashPosition;
			spineOmniSlash.SetActive(true);
			spineOmniSlash.SetAnimation("animation", false);
		}

		public void DeactivateSlashAttack()
		{
			// The hero is placed 4 units past the strike point on the side it faced, then flipped to
			// face back toward it.
			trans.position = omnislashPosition + new Vector3(Mathf.Sign(trans.localScale.x) * 4f, 0f, 0f);
			trans.localScale = new Vector3(-trans.localScale.x, trans.localScale.y, trans.localScale.z);
			modelRenderer.enabled = true;
			spineOmniSlash.SetActive(false);
			SetAnimationEnd();
		}

		public override void OnFinishCastingSkill ()
		{
			components.MecanimBox.enabled = true;
			controller.IsTargetable = true;
			base.OnFinishCastingSkill();
		}

		public override void GameplayEventCallback (EGameplayEvents receivedEvent)
		{
			// Movement stops for every event. Only AllyWin and AllyLose do more, and the base
			// callback isn't called.
			controller.StopMoving();
			switch (receivedEvent)
			{
			case EGameplayEvents.AllyWin:
				// The hero on the winning side gets its model back and the slash effect hidden
				// before victory; the hero on the losing side dies.
				if (controller.isAlly)
				{				
					modelRenderer.enabled = true;
					spineOmniSlash.SetActive(false);
					controller.ToVictoryState();
				}
				else
				{
					controller.Die();
				}
				break;

			case EGameplayEvents.AllyLose:
				if (!controller.isAlly)
				{
					modelRenderer.enabled = true;
					spineOmniSlash.SetActive(false);
					controller.ToVictoryState();
				}
				else
				{
					controller.Die();
				}
				break;
			}
		}

		protected override void HandleOnCharacterDie ()
		{
			base.HandleOnCharacterDie ();
			// Restores the model and hides the slash effect in case death comes in the middle of
			// the slash.
			modelRenderer.enabled = true;
			spineOmniSlash.SetActive(false);
		}

		protected override void SetAnimation()
		{
			Spine.TrackEntry entryAtk = controller.SetAnimation("Skill31", AnimationType.None, false);
			entryAtk.Event += EntryAtk_Event;
		}

		protected override void EntryAtk_Event(Spine.TrackEntry trackEntry, Spine.Event e)
		{
			switch (e.data.name)
			{
			case "1":
				ActivateSlashAttack();
				break;

			case "2":
				OnFinishCastingSkill();
				break;
			}
		}

		protected void SetAnimationEnd()
		{
			Spine.TrackEntry entryAtk = controller.SetAnimation("Skill32", AnimationType.None, false);
			// Uses the same event handler, so event 2 of Skill32 finishes the cast.
			entryAtk.Event += EntryAtk_Event;
		}
	}
}
