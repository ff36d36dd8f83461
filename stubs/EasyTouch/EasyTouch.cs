// Stand-in for EasyTouch (HedgehogTeam) and its ETCButton: the touch components the game wires, with the
// events it listens to. No touch screen here: Tap, Press and Release are the touches, which the player calls.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace HedgehogTeam.EasyTouch
{
    /// <summary>A touch as the events hand it on: the object touched.</summary>
    public class Gesture
    {
        public GameObject pickedObject;
    }

    public class QuickTap : MonoBehaviour
    {
        [Serializable]
        public class OnTap : UnityEvent<Gesture>
        {
        }

        public OnTap onTap = new OnTap();

        public void Tap()
        {
            onTap.Invoke(new Gesture { pickedObject = gameObject });
        }
    }
}

public class ETCButton : MonoBehaviour
{
    [Serializable]
    public class OnPressedHandler : UnityEvent
    {
    }

    [Serializable]
    public class OnUpHandler : UnityEvent
    {
    }

    public OnPressedHandler onPressed = new OnPressedHandler();
    public OnUpHandler onUp = new OnUpHandler();
    public Sprite normalSprite;
    public Sprite pressedSprite;

    public void Press()
    {
        onPressed.Invoke();
    }

    public void Release()
    {
        onUp.Invoke();
    }
}
