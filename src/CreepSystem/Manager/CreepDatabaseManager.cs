using System.Collections.Generic;
using System.Linq;
using CreepSystem.Models;
using UnityEngine;

namespace CreepSystem.Manager
{
    /// <summary>
    /// The creeps' data: their visuals, read from the game data.
    /// </summary>
    public class CreepDatabaseManager
    {
        public Dictionary<CreepId, CreepVisual> CreepVisualList { get; }

        public CreepDatabaseManager()
        {
            var category = Resources.Load<CreepVisualCategory>("Data/Creep/Creep Visuals");
            CreepVisualList = category.CreepVisuals.ToDictionary(visual => visual.CreepId, visual => visual);
        }

        public CreepVisual GetCreepVisual(CreepId creepId)
        {
            return CreepVisualList.TryGetValue(creepId, out var visual) ? visual : null;
        }
    }
}
