using System;
using UnityEngine;

namespace Gameplay
{
    /// <summary>A skill's value and its duration at each level, from level 0.</summary>
    [CreateAssetMenu(fileName = "Value", menuName = "Data/Pair Value")]
    public class PairValueConfig : ScriptableObject
    {
        public ValueAndDuration[] Values = new ValueAndDuration[0];

        public ValueAndDuration GetValueAndDurationStats(int level)
        {
            return Values[level];
        }
    }

    [Serializable]
    public class ValueAndDuration
    {
        public float value;
        public float duration;
    }
}
