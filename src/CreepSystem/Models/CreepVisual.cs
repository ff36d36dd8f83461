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
}
