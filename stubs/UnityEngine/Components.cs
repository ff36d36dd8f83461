// Stand-in for the Unity engine: the built-in components the scripts hold (nothing is drawn or played).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public Material material { get; set; } = new Material();
        public Material sharedMaterial { get; set; } = new Material();
        /// <summary>
        /// isVisible here follows only enabled and the active hierarchy; Unity reports whether any
        /// camera actually renders the object.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5;
        public void Clear()
        {
        }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public float characterSize { get; set; } = 1;
        public TextAnchor anchor { get; set; }
        public int fontSize { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public int positionCount { get; set; }
        public void SetPosition(int index, Vector3 position)
        {
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool overrideSorting { get; set; }
        public bool pixelPerfect { get; set; }
        public Camera worldCamera { get; set; }
        public RenderMode renderMode { get; set; }
        public float planeDistance { get; set; } = 100;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Any Camera that is found counts as main here; Unity picks the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
        public float orthographicSize { get; set; } = 5;
        public bool orthographic { get; set; } = true;
        public Color backgroundColor { get; set; }
        public float fieldOfView { get; set; } = 60;
        /// <summary>
        /// These three conversions return the point unchanged; Unity projects it through the
        /// camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToViewportPoint(Vector3 position) => position;
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;

        public void Play() => Play(true);

        public void Play(bool withChildren) => isPlaying = true;

        public void Stop() => Stop(true);

        public void Stop(bool withChildren) => isPlaying = false;

        /// <summary>
        /// After Pause, isStopped is true here, while Unity reports a paused system as neither
        /// playing nor stopped.
        /// </summary>
        public void Pause() => isPlaying = false;

        public void Clear()
        {
        }

        public void Simulate(float t)
        {
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public void Pause() => isPlaying = false;

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }

    public sealed class Animator : Behaviour
    {
        public float speed { get; set; } = 1;
        public void Play(string stateName)
        {
        }
        public void SetTrigger(string name)
        {
        }
        public void SetBool(string name, bool value)
        {
        }
        public void SetFloat(string name, float value)
        {
        }
        public void SetInteger(string name, int value)
        {
        }
    }

    /// <summary>The legacy animation component: each time it is enabled it plays the clip that the scene or prefab data
    /// names from its start, calling the clip's events (a method of the object's components) at their times.</summary>
    public sealed class Animation : Behaviour
    {
        private float _time;

        public AnimationClip clip { get; set; }

        private void OnEnable()
        {
            _time = 0;
            Engine.FrameUpdate += Advance;
        }

        private void OnDisable()
        {
            Engine.FrameUpdate -= Advance;
        }

        private void Advance()
        {
            float from = _time;
            _time += Time.deltaTime;
            foreach (var animationEvent in clip.events)
            {
                if (animationEvent.time >= from && animationEvent.time < _time)
                {
                    gameObject.SendMessage(animationEvent.functionName);
                }
            }
        }
    }

    public class AnimationClip : Object
    {
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0 = 323
    }

    /// <summary>Keyboard and touch input: no touch screen; a key is down only in the frame after Press (the console
    /// player's key command).</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> Pressed = new HashSet<KeyCode>();

        /// <summary>The key goes down for the next frame's Updates, and up again after them.</summary>
        public static void Press(KeyCode key)
        {
            if (Pressed.Count == 0)
            {
                Engine.FrameUpdate += Release;
            }
            Pressed.Add(key);
        }

        private static void Release()
        {
            Pressed.Clear();
            Engine.FrameUpdate -= Release;
        }

        public static bool GetKeyDown(KeyCode key) => Pressed.Contains(key);
        public static bool GetKeyUp(KeyCode key) => false;
        /// <summary>
        /// GetKey and anyKeyDown stay false even in the frame in which GetKeyDown is true; in Unity
        /// both are true then.
        /// </summary>
        public static bool GetKey(KeyCode key) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static bool GetMouseButton(int button) => false;
        public static Vector3 mousePosition => Vector3.zero;
        public static int touchCount => 0;
        public static bool anyKeyDown => false;
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size and dpi are fixed values here; Unity reports the actual display.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
        public static float dpi => 160;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
