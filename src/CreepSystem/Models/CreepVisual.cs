using System;
using UnityEngine;

namespace CreepSystem.Models
{
    /// <summary>
    /// How one creep looks in the menus.
    /// </summary>
    [Serializable]
    public class CreepVisual
    {
        public CreepId CreepId;
        public Sprite Icon;
    }

    /// <summary>
    /// A creep of the game: its name.
    /// </summary>
    [Serializable]
    public class CreepData
    {
        public CreepId CreepId;
        public string Name;
    }
}
