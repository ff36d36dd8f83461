/*
 * Each time the object is enabled, resets the skeleton's colour to opaque white.
 */
using Spine.Unity;
using UnityEngine;

namespace Gameplay {
	public class TranparentSpineSetter : MonoBehaviour {
		[SerializeField] SkeletonAnimator spineMecanim;
		Color32 origin = new Color32(255, 255, 255, 255);
		private void OnEnable() {
			spineMecanim.skeleton.SetColor(origin);
		}
	}
}
