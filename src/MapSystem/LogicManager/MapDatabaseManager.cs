using System;
using System.Collections.Generic;
using Common.Utilities;
using CreepSystem.Models;

namespace MapSystem.LogicManager
{
    /// <summary>
    /// The map progress of the player: the stars won on each map and the stage shown, kept in the save folder.
    /// </summary>
    public class MapDatabaseManager
    {
        private const string DataFile = "/map.dat";

        public MapPlayerData PlayerData { get; private set; }

        public MapDatabaseManager()
        {
            PlayerData = FileHelper.LoadPlayerResourceFromFile<MapPlayerData>(DataFile) ?? new MapPlayerData();
        }

        public int GetStar(int mapId)
        {
            return PlayerData.MapStars.TryGetValue(mapId, out var star) ? star : 0;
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
