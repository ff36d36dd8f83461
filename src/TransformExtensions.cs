using UnityEngine;

public static class RectTransformExtensions
{
    public static RectTransform rectTransform(this Transform transform)
    {
        return transform as RectTransform;
    }
}
