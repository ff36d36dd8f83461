using System.Collections.Generic;
using System.Linq;
using CreepSystem.Models;
using UnityEngine;

namespace CreepSystem.Manager
{
    /// <summary>
    /// The creeps' data and visuals, read from the game data.
    /// </summary>
    public class CreepDatabaseManager
    {
        private readonly List<CreepData> _creeps;

        public Dictionary<CreepId, CreepVisual> CreepVisualList { get; }

        public CreepDatabaseManager()
        {
            var category = Resources.Load<CreepVisualCategory>("Data/Creep/Creep Visuals");
            CreepVisualList = category.CreepVisuals.ToDictionary(visual => visual.CreepId, visual => visual);
            _creeps = category.Creeps;
        }

        public CreepData GetCreep(CreepId creepId)
        {
            return _creeps.Find(creep => creep.CreepId == creepId);
        }

        /// <summary>
        /// The creeps of the ids, as a battle side takes them.
        /// </summary>
        public List<CreepData> GetCreepUnitList(List<CreepId> creepIds)
        {
            return creepIds.ConvertAll(GetCreep);
        }

        public CreepVisual GetCreepVisual(CreepId creepId)
        {
            return CreepVisualList.TryGetValue(creepId, out var visual) ? visual : null;
        }
    }
}
