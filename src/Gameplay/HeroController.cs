/*
 * Runs one hero as a state machine. Awake caches the parts it needs from HeroComponents and builds
 * every state object, starting in idle. Start fetches the Spine animation state and subscribes to
 * gameplay and opponent-change events. After that, Update, input, crowd-control effects and events
 * are all passed to currentState, which calls back into the To*State methods to switch. SetParty
 * registers the hero with AllyManager or EnemyManager according to isAlly. That choice also
 * decides which manager is searched for targets. Die undoes the registration, fades the skeleton
 * and destroys the object.
 */
using System;
using System.Collections;
using DG.Tweening;
using Hero.Data;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Gameplay {
	public class HeroController : MonoBehaviour, IInputController, ICharacterObject {
		[SerializeField] protected HeroComponents heroComponents;
		protected HeroSkillManager heroSkillManager;
		protected HeroStatsManager heroStats;
		protected SkeletonAnimation anim;
		protected AnimationState animationState;

		protected EnemyManager enemyManager;
		protected AllyManager allyManager;
		[HideInInspector] public HeroId heroId;

		[Space(5)]
		[SerializeField] protected bool selectedInHandle = false;
		[NonSerialized] public MoveInputState inputState;

		Rigidbody2D rigid2D;

		/// <summary>
		/// Invoked from Die after the hero has left its manager's lists; HeroComponents adds its
		/// death handler here in its Start.
		/// </summary>
		private Action onDieAction;
		//================================================================
		// AI State
		//================================================================
		public IHeroState currentState;
		/// <summary>
		/// Each state object is built once in InitStates and reused. Switching state only reassigns
		/// currentState.
		/// </summary>
		public HeroIdleState idleState;
		public HeroMoveState moveState;
		public HeroAccostState accostState;
		public HeroCastingState castingState;
		public HeroStunState stunState;
		public HeroDieState dieState;
		public HeroVictoryState victoryState;
		public HeroBackwardState backwardState;

		//================================================================
		//Class Variables
		//================================================================
		[NonSerialized] public bool isAutoMode;
		Transform trans;
		public bool isTargetable = true;

		[Header("Set Party")]
		public bool isAlly;

		//================
		[Header("Sound Effect")]
		[SerializeField] AudioSource audio_Die;
		void PlayDieSound() {
			SoundManager.PlaySound(audio_Die);
		}

		//================================================================
		//Properties
		//================================================================
		public int Direction => (int)Mathf.Sign(trans.localScale.x);
		public float DirectionSpeed {
			get => rigid2D.velocity.x;
			// The value is a direction factor scaled by MoveSpeed, and vertical velocity is
			// zeroed. For example, -1 with MoveSpeed 3 gives velocity (-3, 0). The getter returns
			// the raw x velocity, already scaled.
			set => rigid2D.velocity = new Vector2(value * heroStats.MoveSpeed, 0);
		}
		public float DirectionAbsSpeed {
			// Writes the speed unscaled, for effects that carry their own speed.
			get => rigid2D.velocity.x;
			set => rigid2D.velocity = new Vector2(value, 0);
		}
		public bool SelectedInHandle {
			get => selectedInHandle;
			set => selectedInHandle = value;
		}
		public bool IsTargetable {
			get => isTargetable;
			// The owning manager is told on every assignment, even when the value does not change.
			set {
				isTargetable = value;
				if (isAlly) {
					allyManager.BroastCastChangeEvent();
				} else {
					enemyManager.BroastCastChangeEvent();
				}
			}
		}

		public Action OnDieAction { get => onDieAction; set => onDieAction = value; }
		public AnimationState AnimationState { get => animationState; set => animationState = value; }

		public int CurrentHealth => heroStats.Health;
		public int MaxHealth => heroStats.OriginStats.Health;

		//================================================================
		//Unity Functions
		//================================================================
		protected virtual void Awake() {
			// Components must be cached before InitStates, because the states are built from
			// heroComponents. SetParty also needs the managers cached here.
			CacheComponents();
			InitStates();
		}

		public virtual void CacheComponents() {
			trans = heroComponents.HeroTransform;
			rigid2D = heroComponents.Rigid2D;
			heroStats = heroComponents.HeroStatsManager;
			heroSkillManager = heroComponents.HeroSkillManager;
			enemyManager = EnemyManager.Instance;
			allyManager = AllyManager.Instance;
		}
		public virtual void InitStates() {
			idleState = new HeroIdleState(heroComponents);
			moveState = new HeroMoveState(heroComponents);
			accostState = new HeroAccostState(heroComponents);
			castingState = new HeroCastingState(heroComponents);
			stunState = new HeroStunState(heroComponents);
			dieState = new HeroDieState();
			// The backward state is given accostState, so both work from the same target.
			backwardState = new HeroBackwardState(heroComponents, accostState);
			victoryState = new HeroVictoryState();
			// No animation is set here, because anim is only fetched in Start.
			ToIdleState();
		}

		protected virtual void Start() {
			anim = heroComponents.SkeletonAnimation;
			animationState = anim.AnimationState;
			// Unsubscribed in StopListenningEvents when the hero dies.
			GameplayManager.Instance.gameEvent += GameplayEventCallback;
			if (isAlly) {
				EnemyManager.enemyUpdated += OnEnemyChangeCallback;
				// In this mode heroes start in auto and search for a target at once instead of
				// waiting for the first roster change.
				if (GameplayManager.GameMode == GameMode.ARAM_Campaign) {
					isAutoMode = true;
					OnEnemyChangeCallback();
				}
			} else {
				AllyManager.allyUpdated += OnAllyChangeCallback;
				if (GameplayManager.GameMode == GameMode.ARAM_Campaign) {
					isAutoMode = true;
					OnAllyChangeCallback();
				}
			}
		}
		protected virtual void Update() {
			// Throws if currentState is unset, which InitStates prevents by starting in idle.
			currentState.Update();
		}


		public void OnEnemyChangeCallback() {
			FindTargetToAttack();
			currentState.OnEnemyChanged();
		}
		public void OnAllyChangeCallback() {
			FindTargetToAttack();
			currentState.OnAllyChanged();
		}
		protected void GameplayEventCallback(EGameplayEvents receivedEvent) {
			currentState.GameplayEventCallback(receivedEvent);
		}

		void CharacterLayerSetter(bool isAlly) {
			heroComponents.CharacterLayerSetter.SetRightLayer(isAlly);
			heroSkillManager.SetSkillAffacterLayer(isAlly);
		}
		void HealthBarColorSetter(bool isAlly) {
			heroComponents.GetHealthBar(isAlly);
		}

		public virtual TrackEntry SetAnimation(string animationName, AnimationType animationType = AnimationType.None, bool isLoop = false) {
			// Speed rates scale the whole skeleton until the next call. For example, AttackSpeed
			// 1.5 plays an attack at 1.5 times its speed.
			switch (animationType) {
				case AnimationType.None:
					anim.timeScale = 1;
					break;
				case AnimationType.Attack:
					anim.timeScale = heroStats.AttackSpeed;
					break;
				case AnimationType.Movement:
					anim.timeScale = heroStats.MoveSpeedRate;
					break;
			}
			// Everything uses track 0, so each call replaces whatever animation was playing.
			return animationState.SetAnimation(trackIndex: 0, animationName, isLoop);
		}

		public virtual void UpdateSkeletonData(SkeletonDataAsset dataAsset) {
			anim.ClearState();
			anim.skeletonDataAsset = dataAsset;
			anim.Initialize(true);
			// Re-read after Initialize so later SetAnimation calls go to the rebuilt skeleton's
			// state.
			animationState = anim.AnimationState;
		}

		public virtual void SetAnimationState(bool isEnabled) {
			anim.enabled = isEnabled;
		}

		public virtual void OnFinishCastingSkill(int keepAtkChance) {
			currentState.OnFinishCastASkill(keepAtkChance);
		}
		/// <summary>
		/// Picks the next step after a skill, in priority order. Held movement input on the
		/// selected hero moves first, then a queued skill is cast. In auto mode with targets, the
		/// hero backs off if too near or if IsGetRandomResult returns false for keepAttackChance.
		/// Otherwise it casts a newly selected skill, or approaches if the target is out of range,
		/// or idles if no skill is chosen.
		/// </summary>
		public virtual void OnDoneCastSomeSkill(int keepAttackChance) {
			heroSkillManager.CurrentCastingSkill = null;
			StopMoving();
			if (inputState != MoveInputState.None && selectedInHandle) {
				FlipAndMoveWithInput();
				ToMoveState();
			} else if (heroSkillManager.TheNextCastingSkill) {
				heroSkillManager.CastSelectedSkill();
			} else {
				if (isAutoMode && GetTargetableOpponentCount() > 0) {
					if (accostState.IsTooNearToTarget() || !CommonStaticFields.IsGetRandomResult(keepAttackChance)) {
						// The back-off lasts a random time between 0.1 and 0.7 seconds.
						float backwardTime = UnityEngine.Random.Range(0.1f, 0.7f);
						backwardState.BackwardAfterCastSomeSkill(backwardTime);
					} else {
						if (heroSkillManager.SelectSkillToCast(heroStats.IsSkillLocked)) {
							if (!accostState.IsTargetInAttackRange()) {
								ToAccostState();
								SetAnimation("Move", AnimationType.Movement, true);
							} else {
								heroSkillManager.CastSelectedSkill();
							}
						} else {
							ToIdleState();
							SetAnimation("Idle", AnimationType.None, true);
						}
					}
				} else {
					ToIdleState();
					SetAnimation("Idle", AnimationType.None, true);
				}
			}
		}

		public void StopMoving() {
			DirectionSpeed = 0;
		}

		public void SetAsManualMode() {
			isAutoMode = false;
			currentState.ToIdleState();
		}
		public void SelectSkillToCast() {
			heroSkillManager.SelectSkillToCast(heroStats.IsSkillLocked);
		}
		public void ChangeControlMode() {
			isAutoMode = !isAutoMode;
			if (isAutoMode == false) {
				// A skill queued by auto mode is dropped so it does not fire after the switch to
				// manual.
				heroSkillManager.TheNextCastingSkill = null;
				currentState.OnActivateManualMode();
			} else {
				currentState.OnActivateAutoMode();
			}
		}

		public IEnumerator GetPullEffect(SPullEffect pull) {
			// Uses the default Stun effect type.
			GetHardCC();
			DirectionAbsSpeed = Mathf.Sign(pull.desPosition.x - trans.position.x) * pull.speed;
			// The stop point is deltaX short of desPosition, on the side the hero started. For
			// example, a hero at x 10 pulled to 4 with deltaX 1 and speed 5 moves at -5 until x
			// reaches 5.
			float offsetPulledX = Mathf.Sign(trans.position.x - pull.desPosition.x) * pull.deltaX;
			float targetX = pull.desPosition.x + offsetPulledX;
			if (trans.position.x <= pull.desPosition.x) {
				while (trans.position.x <= targetX) {
					yield return null;
				}
			} else {
				while (trans.position.x > targetX) {
					yield return null;
				}
			}
			// Snaps to targetX so overshooting in the last frame is removed.
			trans.position = new Vector3(targetX, trans.position.y, trans.position.z);
			StopMoving();
		}
		public IEnumerator GetPushEffect(SPushEffect pushStruct) {
			float maxAccelation = -pushStruct.speed / pushStruct.pushTime; // a = (vt - v0)/dt
			float pushingTime = 0;
			float accel = 0;
			// Mathf.Sign returns 1 at equal x, so a hero standing on the push point is pushed
			// right.
			float pushSign = Mathf.Sign(trans.position.x - pushStruct.pushPoint.x);
			DirectionAbsSpeed = pushSign * pushStruct.speed;
			while (pushingTime < pushStruct.pushTime) {
				yield return null;
				// Speed falls linearly to zero at pushTime. For example, speed 6 over 0.5 s gives
				// 3 at 0.25 s.
				pushingTime += Time.deltaTime;
				accel = pushStruct.speed + maxAccelation * pushingTime;
				// Unscaled by MoveSpeed, as the starting speed set above.
				DirectionAbsSpeed = pushSign * accel;
			}
			StopMoving();
		}
		public IEnumerator GetKnockEffect(SKnockEffect knockStruct) {
			// Only the skeleton child rises, so the hero's root position and its physics stay on
			// the ground.
			Transform modelTransform = heroComponents.SkeletonAnimation.transform;
			float v0 = knockStruct.v0;
			// Chosen so the model is back at height 0 when duration ends. v0 4 over 1 s gives
			// accel -8 and a peak of 1 at 0.5 s.
			float accel = -v0 * 2 / knockStruct.duration;
			float knockTime = 0;
			float y = 0;
			while (knockTime < knockStruct.duration) {
				yield return null;
				knockTime += Time.deltaTime;
				y = v0 * knockTime + accel / 2 * knockTime * knockTime;
				modelTransform.localPosition = new Vector3(modelTransform.localPosition.x, y, modelTransform.localPosition.z);
			}
			// Clears any small overshoot below zero from the last frame, and also resets local x
			// and z.
			modelTransform.localPosition = Vector3.zero;
		}
		public Transform GetNearestTargetableOpponent() {
			if (isAlly) {
				return enemyManager.GetTheNearstTargetableArmy(trans.position.x);
			} else {
				return allyManager.GetTheNearstTargetableArmy(trans.position.x);
			}
		}
		//=============================================
		//			Transition State
		//=============================================
		public void ToMoveState() {
			currentState = moveState;
			SetAnimation("Move", AnimationType.Movement, isLoop: true);
		}
		/// <summary>
		/// Only the state changes here; callers set the Idle animation themselves.
		/// </summary>
		public virtual void ToIdleState(float idleTime = 0.5f) {
			currentState = idleState;
			idleState.IdleTime = idleTime;
		}
		public void ToCastingState(HeroSkill castingSkill) {
			currentState = castingState;
			heroSkillManager.CurrentCastingSkill = castingSkill;
			// Casting starts from standstill.
			StopMoving();
		}
		public void ToStunState() {
			currentState = stunState;
		}
		public void ToAccostState(float accostTime = 2f) {
			currentState = accostState;
			accostState.AccostTime = accostTime;
		}
		public void ToDieState() {
			currentState = dieState;
		}
		public void ToBackwardState() {
			currentState = backwardState;
		}
		public void ToVictoryState() {
			// Re-enabled in case a freeze turned the animation off.
			SetAnimationState(true);
			currentState = victoryState;
			SetAnimation("Victory", AnimationType.None, true);
		}
		//============================================
		// UI Command
		//============================================
		public void ToManualMode() {
			isAutoMode = false;
			ToIdleState();
			StopMoving();
		}
		public void ToAutoMode() {
			isAutoMode = true;
			// A hero already casting its queued skill keeps casting; otherwise it picks a target
			// and walks toward it.
			if (!heroSkillManager.IsCastingTheNextSkill()) {
				FindTargetToAttack();
				ToAccostState();
				SetAnimation("Move", AnimationType.Movement, true);
			}
		}
		//============================================
		// Effect Active/Unactive
		//============================================
		public void GetSilent(bool effectActivation) {
			// The lock is stored on the stats, so later skill selection in this class passes it on
			// through IsSkillLocked.
			heroStats.IsSkillLocked = effectActivation;
			currentState.GetSilent(effectActivation);
			heroSkillManager.SetSkillSilentStatus(effectActivation);
		}
		public void GetHardCC(EffectType effectType = EffectType.Stun) {
			currentState.GetHardCC(effectType);
		}
		public void UnGetHardCC(EffectType effectType = EffectType.Stun) {
			currentState.UnGetHardCC(effectType);
		}
		//============================================
		// Input Event
		//============================================
		public void OnPointerDownSkill(int skillID) {
			currentState.OnPointerDownSkill(skillID);
		}
		public void OnJoystickMove(float directionX) {
			//update input state cho hero khi move
			inputState = directionX >= 0 ? MoveInputState.Right : MoveInputState.Left;
			currentState.OnJoystickMove(directionX);
		}
		public void OnJoystickTouchUp() {
			inputState = MoveInputState.None;
			currentState.OnJoystickTouchUp();
		}
		public void OnJoystickTouchDown() {
			currentState.OnJoystickTouchDown();
		}
		public void OnPointerDownRight() {
			inputState = MoveInputState.Right;
			currentState.OnPointerDownRight();
		}
		public void OnPointerUpRight() {
			inputState = MoveInputState.None;
			currentState.OnPointerUpRight();
		}
		public void OnPointerDownLeft() {
			inputState = MoveInputState.Left;
			currentState.OnPointerDownLeft();
		}
		public void OnPointerUpLeft() {
			inputState = MoveInputState.None;
			currentState.OnPointerUpLeft();
		}
		public void FlipRotationWithInput() {
			switch (inputState) {
				case MoveInputState.None:
					break;
				case MoveInputState.Left:
					// Only the sign of x changes, keeping its magnitude; z is forced to 1.
					trans.localScale = new Vector3(-Mathf.Abs(trans.localScale.x), trans.localScale.y, 1);
					break;
				case MoveInputState.Right:
					trans.localScale = new Vector3(Mathf.Abs(trans.localScale.x), trans.localScale.y, 1);
					break;
			}
		}
		public void FlipAndMoveWithInput() {
			switch (inputState) {
				case MoveInputState.None:
					// No input stops horizontal motion but keeps the current facing.
					DirectionSpeed = 0;
					break;
				case MoveInputState.Left:
					DirectionSpeed = -1;
					trans.localScale = new Vector3(-Mathf.Abs(trans.localScale.x), trans.localScale.y, 1);
					break;
				case MoveInputState.Right:
					DirectionSpeed = 1;
					trans.localScale = new Vector3(Mathf.Abs(trans.localScale.x), trans.localScale.y, 1);
					break;
			}
		}
		//======================================
		// Event Command
		//======================================
		[ContextMenu("Find Target To Attack")]
		public void FindTargetToAttack() {
			if (isAlly) {
				FindEnemyToAttack();
			} else {
				FindAllyToAttack();
			}
		}
		public void FindEnemyToAttack() {
			// With no targetable enemy, the previous targetToAccost is left as it was.
			if (GetTargetableOpponentCount() == 0)
				return;

			accostState.targetToAccost = enemyManager.GetTheNearstTargetableArmy(trans.position.x);
			// Unity's bool conversion treats a destroyed Transform as false, like null.
			if (!accostState.targetToAccost) {
				currentState.ToIdleState();
			} else {
				heroSkillManager.SelectSkillToCast(heroStats.IsSkillLocked);
			}
		}
		public void FindAllyToAttack() {
			accostState.targetToAccost = allyManager.GetTheNearstTargetableArmy(trans.position.x);
			if (!accostState.targetToAccost) {
				currentState.ToIdleState();
			} else {
				heroSkillManager.SelectSkillToCast(heroStats.IsSkillLocked);
			}
		}
		public Transform GetTransform() {
			return trans;
		}
		public Vector3 GetPosition() {
			return trans.position;
		}
		public float GetXPosition() {
			return trans.position.x;
		}
		/// <summary>
		/// The argument is ignored; this hero is the one removed.
		/// </summary>
		public void CharacterDie(ICharacterObject ico) {
			RemoveUnitOnDead();
		}
		//========================================
		public void SetParty(bool isAlly) {
			// Needs the managers cached in Awake. The hero is added both as a hero and as an army
			// unit, then its layers and health bar are set for its side.
			this.isAlly = isAlly;
			if (isAlly) {
				allyManager.AddHero(this);
				allyManager.AddArmy(this);
			} else {
				enemyManager.AddHero(this);
				enemyManager.AddArmy(this);
			}
			CharacterLayerSetter(isAlly);
			HealthBarColorSetter(isAlly);
		}
		public int GetTargetableOpponentCount() {
			if (isAlly) {
				return enemyManager.GetTargetableEnemyCount();
			} else {
				return allyManager.GetTargetableAllyCount();
			}
		}
		//----------------------------------
		public void GetStunned() {
			StopMoving();
			ToStunState();
			SetAnimation("Stun", AnimationType.None, true);
		}
		public void GetUnstunned() {
			ToIdleState();
			SetAnimation("Idle", AnimationType.None, true);
			// Enemies always resume automatic behaviour; allies only do so when in auto mode.
			if ((isAlly && isAutoMode) || !isAlly) {
				currentState.OnActivateAutoMode();
			}
		}
		//----------------------------------
		public void GetFreeze() {
			StopMoving();
			ToStunState();
			// Turning the skeleton off holds the current pose until UnGetFreeze.
			SetAnimationState(false);
		}
		public void UnGetFreeze() {
			SetAnimationState(true);
			ToIdleState();
			SetAnimation("Idle", AnimationType.None, true);
			if ((isAlly && isAutoMode) || !isAlly) {
				currentState.OnActivateAutoMode();
			}
		}
		public void GetCharm() {
			StopMoving();
			ToStunState();
			// A charmed hero loops its Victory animation while in the stun state.
			SetAnimation("Victory", AnimationType.None, true);
		}
		public void UnGetCharm() {
			ToIdleState();
			SetAnimation("Idle", AnimationType.None, true);
			if ((isAlly && isAutoMode) || !isAlly) {
				currentState.OnActivateAutoMode();
			}
		}
		//----------------------------------


		void StopListenningEvents() {
			// Both events are removed whatever the side; removing a handler that was never added
			// has no effect.
			EnemyManager.enemyUpdated -= OnEnemyChangeCallback;
			AllyManager.allyUpdated -= OnAllyChangeCallback;
			GameplayManager.Instance.gameEvent -= GameplayEventCallback;
		}

		[ContextMenu("Die")]
		public virtual void Die() {
			// Once the game is over, deaths are ignored entirely.
			if (GameplayManager.isGameOver == true)
				return;

			// Broadcasting here lets other units drop this hero as a target before it is removed.
			IsTargetable = false;
			StopListenningEvents();
			// Makes a frozen skeleton animate again so the death state can play.
			SetAnimationState(true);
			currentState.Die();
			RemoveUnitOnDead();
			OnDieAction?.Invoke();
			DoFadeOnDead();
			// The object lives 4 seconds, which leaves time for the fade that ends at 3 seconds.
			Destroy(gameObject, 4);
			SoundManager.PlaySound(audio_Die);
		}

		protected virtual void DoFadeOnDead() {
			// Alpha goes from 255 to 0 over 1 second after a 2 second delay; each value is cast to
			// a byte.
			DOTween.To(getter: () => 255, setter: (x) => { anim.skeleton.SetColor(new Color32(255, 255, 255, (byte)x)); }, 0, 1)
				.SetDelay(2);
		}

		void RemoveUnitOnDead() {
			if (isAlly) {
				// The hero leaves both its army list and its hero list, the latter keyed with
				// heroId.
				allyManager.RemoveDeadArmy(this);
				allyManager.RemoveDeadHero(this, heroId);
			} else {
				enemyManager.RemoveDeadArmy(this);
				enemyManager.RemoveDeadHero(this, heroId);
			}
		}

		//===========================
		//====================
		//      DEBUG
		//====================
		//===========================
		[ContextMenu("Log state")]
		public void LogState() {
			Debug.Log(currentState);
		}
		[ContextMenu("ChangeTargetableStatus")]
		public void ChangeTargetableStatus() {
			IsTargetable = !isTargetable;
		}
		[ContextMenu("To Idle State")]
		public void ForceToIdleState() {
			// The casting skill is cleared after the state change, even if a skill was mid-cast.
			currentState.ToIdleState();
			heroSkillManager.CurrentCastingSkill = null;
		}
	}
}
