// Stand-in for DOTween (DG.Tweening): tweens run over the engine's frames (Engine.FrameUpdate). A tween starts on
// the frame after it is made, waits its delay, reads its start value, then moves to its end value over its
// duration (linear, or the ease set) and stops; a tween whose target object is destroyed stops. Only what the
// game calls.
using System;
using DG.Tweening.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InOutQuad
    }

    public static class DOTween
    {
        /// <summary>Tweens a value from what the getter gives when the tween starts to endValue (rounded to whole numbers).</summary>
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Tweener.Play(null, () => getter(), v => setter((int)Math.Round(v)), endValue, duration);
        }
    }

    /// <summary>A tween: played by the frames until it completes, is paused or killed.</summary>
    public abstract class Tween
    {
        private const float Epsilon = 1e-5f;
        /// <summary>The object the tween animates (null for DOTween.To): once it is destroyed the tween is killed.</summary>
        internal readonly Object target;
        internal readonly float duration;
        internal float delay;
        internal Ease ease;
        private float _elapsed;
        private bool _ticking;

        internal Tween(Object target, float duration)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
        }

        internal bool started { get; private set; }
        internal bool complete { get; private set; }
        internal bool killed { get; private set; }

        /// <summary>Reads the start value, when the delay is over.</summary>
        internal abstract void Startup();

        /// <summary>Sets the target's value at the eased fraction of the way (0 start, 1 end).</summary>
        internal abstract void Apply(float fraction);

        internal void Play()
        {
            if (_ticking || complete || killed)
            {
                return;
            }
            _ticking = true;
            Engine.FrameUpdate += Tick;
        }

        internal void Pause()
        {
            if (_ticking)
            {
                _ticking = false;
                Engine.FrameUpdate -= Tick;
            }
        }

        /// <summary>Back to the start value and the start of the delay, then plays.</summary>
        internal void Restart()
        {
            if (killed)
            {
                return;
            }
            _elapsed = 0;
            complete = false;
            if (started)
            {
                Engine.Guard(() => Apply(0f));
            }
            Play();
        }

        internal void Kill()
        {
            Pause();
            killed = true;
        }

        private void Tick()
        {
            if (!_ticking)
            {
                return;
            }
            if (!(target is null) && target == null)
            {
                Kill();
                return;
            }
            bool ok = false;
            Engine.Guard(() =>
            {
                Advance();
                ok = true;
            });
            if (!ok)
            {
                Kill();
            }
        }

        private void Advance()
        {
            _elapsed += Time.deltaTime;
            if (_elapsed < delay - Epsilon)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            float position = _elapsed - delay;
            if (position >= duration - Epsilon)
            {
                Apply(1f);
                complete = true;
                Pause();
                return;
            }
            Apply(Eased(position / duration));
        }

        private float Eased(float t)
        {
            switch (ease)
            {
                case Ease.InOutQuad:
                    return t < 0.5f ? 2 * t * t : 1 - (2 - 2 * t) * (2 - 2 * t) / 2;
                default:
                    return t;
            }
        }
    }

    /// <summary>A tween of one value, read and written through a getter and a setter.</summary>
    public class Tweener : Tween
    {
        private readonly Func<float> _getter;
        private readonly Action<float> _setter;
        private readonly float _end;
        private float _start;

        internal Tweener(Object target, Func<float> getter, Action<float> setter, float endValue, float duration) : base(target, duration)
        {
            _getter = getter;
            _setter = setter;
            _end = endValue;
        }

        /// <summary>Makes a tween and plays it, as DOTween's autoplay does.</summary>
        internal static Tweener Play(Object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            var tween = new Tweener(target, getter, setter, endValue, duration);
            tween.Play();
            return tween;
        }

        internal override void Startup() => _start = _getter();

        internal override void Apply(float fraction) => _setter(_start + (_end - _start) * fraction);
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>Delays the start; no effect once the tween has started.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.started)
            {
                t.delay = delay;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
            }
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Tweener.Play(target, () => target.localScale.y, y =>
            {
                var s = target.localScale;
                target.localScale = new Vector3(s.x, y, s.z);
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Tweener.Play(target, () => target.localPosition.y, y =>
            {
                var p = target.localPosition;
                target.localPosition = new Vector3(p.x, y, p.z);
            }, endValue, duration);
        }

        /// <summary>Fades the volume.</summary>
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return Tweener.Play(target, () => target.volume, v => target.volume = v, endValue, duration);
        }
    }
}
