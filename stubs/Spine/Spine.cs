// Stand-in for the Spine runtime (Spine, Spine.Unity): skeleton components hold an AnimationState whose
// SetAnimation starts a track entry that advances with the engine's frames. With no animation files every
// animation lasts one second and fires the events "1", "2" and "3" at a quarter, a half and three quarters
// of it, then Complete (a looping one starts again). A skeleton may name the events of some of its animations
// (its "animationEvents", as its skeleton data would hold them): those fire evenly spread over the second, as
// the plain three do.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public Animation(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public float Duration => AnimationState.Duration;
    }

    public class EventData
    {
        public EventData(string name)
        {
            Name = name;
        }

        public string Name { get; }
        /// <summary>The runtime's field, read directly by the game.</summary>
        public string name => Name;
    }

    public class Event
    {
        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
        }

        public EventData Data { get; }
        /// <summary>The runtime's field, read directly by the game.</summary>
        public EventData data => Data;
        public float Time { get; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; } = "";
        public override string ToString() => Data.Name;
    }

    public class TrackEntry
    {
        public TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
        }

        public int TrackIndex { get; }
        public Animation Animation { get; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1;
        /// <summary>Seconds played (the runtime's field, read directly by the game).</summary>
        public float trackTime;
        public float TrackTime
        {
            get => trackTime;
            set => trackTime = value;
        }
        public float AnimationEnd => AnimationState.Duration;
        public bool IsComplete => trackTime >= AnimationState.Duration;

        public event AnimationState.TrackEntryDelegate Start;
        public event AnimationState.TrackEntryDelegate Complete;
        public event AnimationState.TrackEntryDelegate End;
        public event AnimationState.TrackEntryEventDelegate Event;

        internal void OnStart() => Start?.Invoke(this);
        internal void OnComplete() => Complete?.Invoke(this);
        internal void OnEnd() => End?.Invoke(this);
        internal void OnEvent(Spine.Event e) => Event?.Invoke(this, e);
        public override string ToString() => Animation.Name;
    }

    public class AnimationState
    {
        public const float Duration = 1f;
        /// <summary>The events of an animation that its skeleton does not name otherwise.</summary>
        private static readonly string[] PlainEvents = { "1", "2", "3" };
        private readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();

        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate Complete;
        public event TrackEntryDelegate End;
        public event TrackEntryEventDelegate Event;

        public float TimeScale { get; set; } = 1;

        /// <summary>The events of the animations that do not fire the plain ones.</summary>
        internal readonly Dictionary<string, string[]> EventsOf = new Dictionary<string, string[]>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            if (_tracks.TryGetValue(trackIndex, out var previous))
            {
                End?.Invoke(previous);
                previous.OnEnd();
            }
            var entry = new TrackEntry(trackIndex, new Animation(animationName), loop);
            _tracks[trackIndex] = entry;
            Start?.Invoke(entry);
            entry.OnStart();
            return entry;
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop) => SetAnimation(trackIndex, animation.Name, loop);

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay) => SetAnimation(trackIndex, animationName, loop);

        public TrackEntry GetCurrent(int trackIndex) => _tracks.TryGetValue(trackIndex, out var entry) ? entry : null;

        public void ClearTracks() => _tracks.Clear();

        public void ClearTrack(int trackIndex) => _tracks.Remove(trackIndex);

        /// <summary>Advances every track by the frame's time: fires the events it passes, then Complete at the end.</summary>
        public void Update(float delta)
        {
            foreach (var entry in new List<TrackEntry>(_tracks.Values))
            {
                float before = entry.trackTime;
                float after = before + delta * TimeScale * entry.TimeScale;
                entry.trackTime = after;
                var names = EventsOf.TryGetValue(entry.Animation.Name, out var named) ? named : PlainEvents;
                for (int i = 0; i < names.Length; i++)
                {
                    float time = (i + 1f) / (names.Length + 1);
                    if (before < time && after >= time)
                    {
                        var e = new Event(time, new EventData(names[i]));
                        Event?.Invoke(entry, e);
                        entry.OnEvent(e);
                    }
                }
                if (before < Duration && after >= Duration)
                {
                    Complete?.Invoke(entry);
                    entry.OnComplete();
                    if (entry.Loop && _tracks.TryGetValue(entry.TrackIndex, out var current) && current == entry)
                    {
                        entry.trackTime = 0;
                    }
                }
            }
        }
    }

    public class Skeleton
    {
        public Color Color { get; set; } = Color.white;
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public float A { get; set; } = 1;
        public void SetSkin(string skinName)
        {
        }
        public void SetSlotsToSetupPose()
        {
        }
        public void SetToSetupPose()
        {
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
    }

    /// <summary>Shared part of the skeleton components: the AnimationState that the engine's frames advance.</summary>
    public abstract class SkeletonRendererBase : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName = "";
        public bool initialFlipX;
        public bool initialFlipY;
        [NonSerialized] private readonly Spine.AnimationState _state = new Spine.AnimationState();
        [NonSerialized] private bool _initialized;

        /// <summary>The animation state, started on its first use with the starting animation.</summary>
        public Spine.AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return _state;
            }
        }

        protected virtual string StartingAnimation => "";

        protected virtual bool StartingLoop => false;
        [field: NonSerialized] public Skeleton Skeleton { get; } = new Skeleton();
        public Skeleton skeleton => Skeleton;
        public bool valid => true;
        public float timeScale { get; set; } = 1;

        public void ClearState() => _state.ClearTracks();

        /// <summary>The animations whose events differ from the plain ones: name, then its events in order.</summary>
        public List<string[]> animationEvents = new List<string[]>();

        public void Initialize(bool overwrite)
        {
            if (_initialized && !overwrite)
            {
                return;
            }
            _initialized = true;
            foreach (var events in animationEvents)
            {
                _state.EventsOf[events[0]] = events.Skip(1).ToArray();
            }
            if (!string.IsNullOrEmpty(StartingAnimation))
            {
                _state.SetAnimation(0, StartingAnimation, StartingLoop);
            }
        }

        public void Update()
        {
            AnimationState.Update(Time.deltaTime * timeScale);
        }
    }

    public class SkeletonAnimation : SkeletonRendererBase
    {
        public string AnimationName
        {
            get => AnimationState.GetCurrent(0)?.Animation.Name;
            set => AnimationState.SetAnimation(0, value, loop);
        }

        public bool loop;
        public string startingAnimation = "";

        protected override string StartingAnimation => startingAnimation;

        protected override bool StartingLoop => loop;
    }

    /// <summary>A skeleton driven by an Animator: the game reads only its skeleton.</summary>
    public class SkeletonAnimator : MonoBehaviour
    {
        [field: NonSerialized] public Skeleton skeleton { get; } = new Skeleton();
    }

    public static class SkeletonExtensions
    {
        public static void SetColor(this Skeleton skeleton, Color32 color) => skeleton.Color = color;
    }

    public class SkeletonGraphic : SkeletonRendererBase
    {
        public string startingAnimation = "";
        public bool startingLoop;
        public Color color = Color.white;

        protected override string StartingAnimation => startingAnimation;

        protected override bool StartingLoop => startingLoop;
    }
}
