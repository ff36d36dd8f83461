using UnityEngine;

/// <summary>
/// One tuning value kept as an asset, or one for each level.
/// </summary>
[CreateAssetMenu(fileName = "Value", menuName = "Data/Single Value")]
public class SingleValueConfig : ScriptableObject
{
    public int Value;
    /// <summary>The value at each level, from level 0.</summary>
    public float[] Values = new float[0];

    public float GetIndexValue(int level)
    {
        return Values[level];
    }
}
