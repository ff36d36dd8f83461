/*
 * Editor-made asset listing every spell's icon and unlock cost.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PlayerData
{
    [CreateAssetMenu(fileName = "Spell Data", menuName = "Data/Spell Data")]
    public class SpellDatabase : ScriptableObject
    {
        public List<SpeelDataItem> Spells;
    }
}
