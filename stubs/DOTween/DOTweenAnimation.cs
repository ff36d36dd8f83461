// Stand-in for DOTween Pro's DOTweenAnimation (DG.Tweening): the component plays a tween of its own over its
// duration when played or restarted (nothing is drawn, so it animates no value); one whose isActive is off
// makes no tween, as in the Pro component. Only what the game calls.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public bool isActive = true;
        public float duration = 1f;
        [NonSerialized] private Tweener _tween;

        /// <summary>This component's tween (not one copied in by Instantiate), while it is not killed.</summary>
        private Tweener Current => _tween != null && ReferenceEquals(_tween.target, this) && !_tween.killed ? _tween : null;

        /// <summary>Plays the tween: makes it the first time, resumes it when paused; a complete one stays complete.</summary>
        public void DOPlay()
        {
            if (!isActive)
            {
                return;
            }
            if (Current == null)
            {
                _tween = Tweener.Play(this, () => 0f, v => { }, 1f, duration);
                return;
            }
            _tween.Play();
        }

        public void DOPause()
        {
            Current?.Pause();
        }

        /// <summary>Plays the tween again from its start.</summary>
        public void DORestart()
        {
            if (!isActive)
            {
                return;
            }
            if (Current == null)
            {
                DOPlay();
                return;
            }
            _tween.Restart();
        }
    }
}
