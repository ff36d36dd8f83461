/*
 * Reports the play time of the animation on track 0 of a Spine graphic, read from the track entry
 * cached in Start.
 */
using Spine.Unity;
using UnityEngine;

namespace Common.Utilities
{
    public class ItemFxTimeAnchor : MonoBehaviour
    {
        [SerializeField] private SkeletonGraphic skeletonGraphic;
        private Spine.TrackEntry trackEntry;
        private void Start()
        {
            trackEntry = skeletonGraphic.AnimationState.GetCurrent(0);
        }

        public float GetAnimationTime()
        {
            // Reads the entry cached at Start, so an animation set later on track 0 is not
            // followed, and a call before Start finds no entry.
            return trackEntry.trackTime;
        }
    }
}
