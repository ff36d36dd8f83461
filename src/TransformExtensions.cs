/*
 * Gives a component's transform as a RectTransform, or null when it is not one.
 */
using UnityEngine;

public static class RectTransformExtensions
{
    public static RectTransform rectTransform(this Component component)
    {
        return component.transform as RectTransform;
    }
}
