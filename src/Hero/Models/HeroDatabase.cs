using System.Collections.Generic;
using UnityEngine;

namespace Hero.Models
{
    /// <summary>
    /// Every hero of the game as it starts.
    /// </summary>
    [CreateAssetMenu(fileName = "Hero Data", menuName = "Data/Hero Data")]
    public class HeroDatabase : ScriptableObject
    {
        public List<BaseHero> Heroes;
    }
}
