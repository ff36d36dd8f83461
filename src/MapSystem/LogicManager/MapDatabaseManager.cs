/*
 * Reads the stage and map layout from a Resources asset, and the player's map progress from the
 * save file. When no progress loads, it starts at stage 0 with no stars. A map id is found by
 * scanning the stages: its stage is the index of the first stage whose list holds it, and its
 * position is its index in that list. Lookups such as GetMapItem chain these two scans.
 * RecordStars only raises a map's stars, and it saves when it does.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;
using CreepSystem.Models;
using MapSystem.Model;
using UnityEngine;

namespace MapSystem.LogicManager
{
    /// <summary>
    /// The maps of each stage, from the game data, and the player's progress on them (the stars won on each map
    /// and the stage shown), kept in the save folder.
    /// </summary>
    public class MapDatabaseManager
    {
        private const string DataFile = "/map.dat";
        /// <summary>
        /// Loaded as the manager is built; IsDataReady reports whether the asset was found.
        /// </summary>
        private readonly MapDatabase _database = Resources.Load<MapDatabase>("Data/Map/Map Data");

        public MapPlayerData PlayerData { get; private set; }

        public bool IsDataReady => _database != null;

        public MapDatabaseManager()
        {
            // When the loader returns null, progress starts fresh at stage 0 with no stars.
            PlayerData = FileHelper.LoadPlayerResourceFromFile<MapPlayerData>(DataFile) ?? new MapPlayerData();
        }

        public int GetStar(int mapId)
        {
            // A map never won reads as 0 stars.
            return PlayerData.MapStars.TryGetValue(mapId, out var star) ? star : 0;
        }

        public int GetCurrentStage()
        {
            return PlayerData.CurrentMapStage;
        }

        public List<MapItem> GetMapsOfStage(int stage)
        {
            return _database.Stages[stage].Maps;
        }

        public MapItem GetMapItem(int mapId)
        {
            // Example: if map id 12 is the second entry of stage 1's list, this returns
            // Stages[1].Maps[1]. An id found in no stage gives -1, and indexing the list with -1
            // throws.
            return GetMapsOfStage(GetStageByMapId(mapId))[GetMapIdInStage(mapId)];
        }

        public int GetStageByMapId(int mapId)
        {
            return _database.Stages.FindIndex(stage => stage.Maps.Exists(map => map.MapId == mapId));
        }

        public int GetMapIdInStage(int mapId)
        {
            return GetMapsOfStage(GetStageByMapId(mapId)).FindIndex(map => map.MapId == mapId);
        }

        public bool IsLastMapOfStage(int mapId)
        {
            var maps = GetMapsOfStage(GetStageByMapId(mapId));
            // Compares against the last entry of the stage's list, so list order decides which map
            // ends a stage.
            return maps[maps.Count - 1].MapId == mapId;
        }

        public int GetStarOfLastMap(int stage)
        {
            var maps = GetMapsOfStage(stage);
            return GetStar(maps[maps.Count - 1].MapId);
        }

        /// <summary>A won map keeps the best stars it has had.</summary>
        public void RecordStars(int mapId, int stars)
        {
            // Example: with 2 stored, a new 1 keeps 2 and skips the save; a new 3 stores 3 and
            // saves.
            if (stars > GetStar(mapId))
            {
                PlayerData.MapStars[mapId] = stars;
                SaveData();
            }
        }

        public GameObject GetStagePrefab(string stageName)
        {
            return Resources.Load<GameObject>("Prefabs/Map/" + stageName);
        }

        public void SaveData()
        {
            FileHelper.SaveDataToFile(PlayerData, DataFile);
        }
    }

    [Serializable]
    public class MapPlayerData : SaveableClass
    {
        public int CurrentMapStage;
        public Dictionary<int, int> MapStars = new Dictionary<int, int>();
    }
}
