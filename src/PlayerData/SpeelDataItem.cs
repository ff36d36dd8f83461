using System;
using Gameplay;
using UnityEngine;

namespace PlayerData
{
    /// <summary>
    /// One spell: its icon.
    /// </summary>
    [Serializable]
    public class SpeelDataItem
    {
        public SpellType spellType;
        public Sprite spellIcon;
    }
}
