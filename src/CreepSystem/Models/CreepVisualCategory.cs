/*
 * An editor-made asset holding the creep visuals and creep data lists, loaded from Resources by
 * path.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CreepSystem.Models
{
    [CreateAssetMenu(fileName = "Creep Visuals", menuName = "Data/Creep Visuals")]
    public class CreepVisualCategory : ScriptableObject
    {
        public List<CreepVisual> CreepVisuals;
        public List<CreepData> Creeps;
    }
}
