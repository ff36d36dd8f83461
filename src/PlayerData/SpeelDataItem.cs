using System;
using GameEvent.Events;
using Gameplay;
using UnityEngine;

namespace PlayerData
{
    /// <summary>
    /// One spell: its icon and what unlocking it costs.
    /// </summary>
    [Serializable]
    public class SpeelDataItem
    {
        public SpellType type;
        public Sprite spellIcon;
        public PlayerResourceType unlockType;
        public int unlockValue;
    }
}
