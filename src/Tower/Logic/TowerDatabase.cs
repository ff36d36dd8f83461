using System.Collections.Generic;
using UnityEngine;

namespace Tower.Logic
{
    /// <summary>
    /// The God Tower's floors, and the attacks a floor allows each day.
    /// </summary>
    [CreateAssetMenu(fileName = "Tower Data", menuName = "Data/Tower Data")]
    public class TowerDatabase : ScriptableObject
    {
        public int AttackChancePerDay;
        public List<FloorData> Floors = new List<FloorData>();
    }
}
