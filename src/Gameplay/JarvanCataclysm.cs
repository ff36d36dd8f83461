/*
 * Runs a leap skill driven by Spine animation events. Event 1 starts a horizontal leap toward the
 * nearest opposing hero, event 2 lands, stops movement and raises a ring of walls at the landing
 * point, and event 3 ends the cast. The wall root is detached from the hero in Start so it stays
 * where it landed, and it is re-parented on death. The walls grow in over tweenDuration and stay
 * for wallDuration, then shrink and are hidden 0.2 seconds later through chained Invoke calls.
 * Each target hit gets the base effect plus a stun.
 */
using UnityEngine;
using DG.Tweening;
using Spine;
using SpineEvent = Spine.Event;
using DarkTonic.MasterAudio;

namespace Gameplay
{
	public class JarvanCataclysm : HeroSkillDamage
	{
		[SerializeField]
		private Transform wall;

		[SerializeField]
		private Transform leftWall;

		[SerializeField]
		private Transform rightWall;

		[SerializeField]
		private Transform frontWall;

		[SerializeField]
		private Transform behindWall;

		[SerializeField]
		private SBadEffect stunEffect;

		[SerializeField]
		private float tweenDuration = 0.1f;

		[SerializeField]
		private AudioSource asPreJump;

		[SerializeField]
		private float radius = 5f;

		[SerializeField]
		private float wallDuration = 4f;

		/// <summary>
		/// Recomputed in StartJump before it is read, so this initial value isn't used by the leap.
		/// </summary>
		private float jumpSpeed = 0.5f;
		[SerializeField]
		private float jumpDuration = 0.5f;

		protected override void Start()
		{
			base.Start();

			// The side walls sit radius units either side of the wall root, so the default radius
			// of 5 puts them at x = -5 and x = +5.
			leftWall.localPosition = new Vector3(- radius, 0f, 0F);
			rightWall.localPosition = new Vector3(radius, 0f, 0F);

			// Detached so that later movement of the hero doesn't drag the walls along;
			// HandleOnCharacterDie puts it back under the hero.
			wall.SetParent(null);
		}

		public override void OnTriggerSkill()
		{
			if (!IsAvailable())
			{
				return;
			}

			FlipRotationOnCast();
			controller.ToCastingState(this);

			StartCooldown();

			SetAnimation();
		}

		public override void AffectOnTarget(ISkillAffectReceiver affectReceiver)
		{
			base.AffectOnTarget(affectReceiver);
			affectReceiver.GetBadEffect(stunEffect);
		}

		protected override void SetAnimation()
		{
			TrackEntry entryAtk = controller.SetAnimation(CommonStaticFields.GetSkillAnim(skillNumber), AnimationType.None, false);
			entryAtk.Event += EntryAtk_Event;
		}

		protected override void EntryAtk_Event (TrackEntry trackEntry, SpineEvent e)
		{
			switch (e.data.name) {
			case "1":
				StartJump();
				break;

			case "2":
				HitGround();
				break;

			case "3":
				OnFinishCastingSkill();
				break;
			}
		}

		private void StartJump()
		{
			// MecanimBox stays off for the whole leap and is switched back on in HitGround.
			components.MecanimBox.enabled = false;

			Transform targetTransform = FindTargetToAttack();
			if (targetTransform != null)
			{
				// Example: a target 3 units away with jumpDuration 0.5 gives a speed of 6, so the
				// hero covers the gap in 0.5 s. A target beyond horizontalRange, or no target at
				// all, makes the hero leap in place.
				float distance = Mathf.Abs(targetTransform.position.x - trans.position.x);
				if (distance > horizontalRange)
				{
					jumpSpeed = 0f;
				}
				else
				{
					jumpSpeed = distance / jumpDuration;
				}
			}
			else
			{
				jumpSpeed = 0f;
			}
			// The sign of localScale.x gives the facing side, so a hero facing left gets a
			// negative speed.
			controller.DirectionAbsSpeed = jumpSpeed * Mathf.Sign(trans.localScale.x);

			SoundManager.PlaySound(asPreJump);
		}

		private void HitGround()
		{
			components.MecanimBox.enabled = true;

			controller.StopMoving();

			ActivateTheFirstAffecter();
		}

		public override void ActivateTheFirstAffecter()
		{
			base.ActivateTheFirstAffecter();

			wall.position = trans.position;
			wall.gameObject.SetActive(true);

			// The front and back walls start flat, with Y scale 0, and tween up to 2.
			frontWall.localScale = new Vector3(2f, 0f, 1f);
			DG.Tweening.ShortcutExtensions.DOScaleY(frontWall, 2f, tweenDuration);

			behindWall.localScale = new Vector3(2f, 0f, 1f);
			DG.Tweening.ShortcutExtensions.DOScaleY(behindWall, 2f, tweenDuration);

			// Pending timers are cleared first, so a recast while the walls are up restarts the
			// full wallDuration and no older timer hides the new walls early.
			CancelInvoke("DisableWalls");
			CancelInvoke("DisableRoot");
			Invoke("DisableWalls", wallDuration);

			PlayMainSfxSound();
		}

		private void DisableWalls()
		{
			DG.Tweening.ShortcutExtensions.DOScaleY(frontWall, 0f, tweenDuration);
			DG.Tweening.ShortcutExtensions.DOScaleY(behindWall, 0f, tweenDuration);

			// With the default tweenDuration of 0.1, the shrink tween has finished before the root
			// is hidden.
			Invoke("DisableRoot", 0.2f);
		}

		private void DisableRoot()
		{
			wall.gameObject.SetActive(false);
		}

		private Transform FindTargetToAttack()
		{
			if (controller.isAlly)
			{
				return EnemyManager.Instance.GetTheNearstTargetableHero(trans.position.x);
			}
			else
			{
				return AllyManager.Instance.GetTheNearstTargetableHero(trans.position.x);
			}
		}

		protected override void HandleOnCharacterDie ()
		{
			base.HandleOnCharacterDie ();

			CancelInvoke("DisableWalls");
			CancelInvoke("DisableRoot");

			// On death the walls shrink at once instead of waiting for their timer.
			DisableWalls();

			wall.SetParent(transform);
		}
	}
}
