using Common.Utilities;
using Inventory.LogicManger;
using PlayerData;

namespace Database
{
    /// <summary>
    /// Holds the data managers: each loads its part of the player's data from the save folder when the
    /// manager is created, and SaveData writes them all back.
    /// </summary>
    public class DatabaseManager : Singleton<DatabaseManager>
    {
        private ItemDatabaseManager _itemDatabaseManager;
        private PlayerDatabaseManager _playerDatabaseManager;

        public ItemDatabaseManager ItemDatabaseManager => _itemDatabaseManager;

        public PlayerDatabaseManager PlayerDatabaseManager => _playerDatabaseManager;

        private void Awake()
        {
            _itemDatabaseManager = new ItemDatabaseManager();
            _playerDatabaseManager = new PlayerDatabaseManager();
        }

        public void SaveData()
        {
            _itemDatabaseManager.SaveDataFile();
            _playerDatabaseManager.SaveData();
        }
    }
}
