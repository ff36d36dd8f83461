/*
 * Plays Spine animations on an effect object and turns named animation events into inspector
 * UnityEvents. Init must run first so animState is cached, except for
 * SetAnimationWithoutAnimState, which reads the state directly. Every play call starts the
 * animation on track 0, replacing what was playing. The three Init overloads differ only in
 * whether they also reparent or set active.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

namespace Gameplay {
	public class SpineEffectAnimationEventTrigger : MonoBehaviour {
		[SerializeField] SkeletonAnimation skeletonAnimation;
		AnimationState animState;
		[SerializeField] UnityEvent eventName1;
		[SerializeField] UnityEvent eventName2;
		[SerializeField] UnityEvent eventName3;
		[SerializeField] UnityEvent otherEvent;
		//================================================================
		// PUBLIC
		//================================================================
		public void Init() {
			// Needed before SetAnimation, SetTrackEntryAnimation or GetTrackTime, which use this
			// cached state.
			animState = skeletonAnimation.AnimationState;
		}
		public void Init(bool active) {
			animState = skeletonAnimation.AnimationState;
			gameObject.SetActive(active);
		}
		public void Init(Transform parent, bool active) {
			transform.SetParent(parent);
			animState = skeletonAnimation.AnimationState;
			gameObject.SetActive(active);
		}
		public Vector3 position {
			get {
				return transform.position;
			}
			set {
				transform.position = value;
			}
		}
		public Vector3 localScale {
			get {
				return transform.localScale;
			}
			set {
				transform.localScale = value;
			}
		}
		public bool IsActive {
			get {
				return gameObject.activeSelf;
			}
		}
		public void SetParent(Transform parent) {
			transform.SetParent(parent);
		}
		public void SetActive(bool active) {
			gameObject.SetActive(active);
		}
		public void SetAnimation(bool active, string animationName = "animation", bool loop = false) {
			if (active) {
				gameObject.SetActive(true);
			}
			var trackEntry = animState.SetAnimation(0, animationName, loop);
			// The handler is attached to the new track entry, so events fire only for this
			// animation.
			trackEntry.Event += Entry_Event;
		}
		public void SetAnimationWithoutAnimState(bool active, string animationName = "animation", bool loop = false) {
			if (active) {
				gameObject.SetActive(true);
			}
			var trackEntry = skeletonAnimation.AnimationState.SetAnimation(0, animationName, loop);
			trackEntry.Event += Entry_Event;
		}
		public void SetAnimation(string animationName = "animation", bool loop = false) {
			var trackEntry = animState.SetAnimation(0, animationName, loop);
			trackEntry.Event += Entry_Event;
		}
		void Entry_Event(TrackEntry trackEntry, Spine.Event e) {
			// Events named 1, 2 and 3 go to their own UnityEvent; every other name goes to
			// otherEvent.
			switch(e.data.name) {
				case "1":
					eventName1.Invoke();
					break;
				case "2":
					eventName2.Invoke();
					break;
				case "3":
					eventName3.Invoke();
					break;
				default:
					otherEvent.Invoke();
					break;
			}
		}
		public TrackEntry SetTrackEntryAnimation(bool active, string animationName = "animation", bool loop = false) {
			if (active) {
				gameObject.SetActive(true);
			}
			// This play call subscribes no event handler.
			return animState.SetAnimation(0, animationName, loop);
		}
		public float GetTrackTime() {
			return animState.GetCurrent(0).trackTime;
		}
	}
}
