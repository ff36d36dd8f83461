/*
 * Holds one side's setup for a battle as an asset. ClearData resets it to empty lists, no turret
 * and a fresh nexus, and then the add and set calls fill it again.
 */
using System.Collections.Generic;
using CongThanhChien.TowerSystem.Models;
using CreepSystem.Models;
using Hero.Data;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// One side of the next battle: its heroes, creeps, turret and nexus, filled by the screen that starts the
    /// battle.
    /// </summary>
    [CreateAssetMenu(fileName = "Party Data", menuName = "Data/Party Data Gameplay")]
    public class PartyDataGameplay : ScriptableObject
    {
        public List<HeroUnitData> listHeroes = new List<HeroUnitData>();
        public List<CreepData> listCreeps = new List<CreepData>();
        public CTTowerModel turretData;
        public NexusData nexusData = new NexusData();

        public void ClearData()
        {
            // New lists are made rather than clearing the old ones, so lists handed out earlier
            // keep their contents.
            listHeroes = new List<HeroUnitData>();
            listCreeps = new List<CreepData>();
            turretData = null;
            nexusData = new NexusData();
        }

        public void AddHeroUnit(HeroUnitData heroUnit)
        {
            listHeroes.Add(heroUnit);
        }

        public void SetTurretData(CTTowerModel tower)
        {
            turretData = tower;
        }

        public void SetNexusData(CTTowerModel nexus)
        {
            // The nexus level is copied from the tower when this is called, and a null tower
            // throws here.
            nexusData = new NexusData { Nexus = nexus, NexusLevel = nexus.Level };
        }
    }
}
