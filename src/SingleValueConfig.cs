using UnityEngine;

/// <summary>
/// One tuning value kept as an asset.
/// </summary>
[CreateAssetMenu(fileName = "Value", menuName = "Data/Single Value")]
public class SingleValueConfig : ScriptableObject
{
    public int Value;
}
