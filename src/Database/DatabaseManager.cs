/*
 * A singleton that builds the game's data managers in Awake and exposes each one through a
 * read-only property. The properties return null until Awake has run. SaveData calls the save
 * methods of only the item, player and map managers, so hero, creep, craft and boss state is not
 * written by it.
 */
using Common.Utilities;
using CraftSystem.Manager;
using CreepSystem.Manager;
using Hero.Manager;
using Inventory.LogicManger;
using MapSystem.LogicManager;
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
        private HeroDatabaseManager _heroDatabaseManager;
        private CreepDatabaseManager _creepDatabaseManager;
        private MapDatabaseManager _mapDatabaseManager;
        private CraftSystemDbManager _craftSystemDbManager;
        private BossSystem.Data.BossDatabaseManager _bossDatabaseManager;

        public ItemDatabaseManager ItemDatabaseManager => _itemDatabaseManager;

        public PlayerDatabaseManager PlayerDatabaseManager => _playerDatabaseManager;

        public HeroDatabaseManager HeroDatabaseManager => _heroDatabaseManager;

        public CreepDatabaseManager CreepDatabaseManager => _creepDatabaseManager;

        public MapDatabaseManager MapDatabaseManager => _mapDatabaseManager;

        public CraftSystemDbManager CraftSystemDbManager => _craftSystemDbManager;

        public BossSystem.Data.BossDatabaseManager BossDatabaseManager => _bossDatabaseManager;

        /// <summary>
        /// Managers are made in this order: item, player, hero, creep, map, craft, boss. A
        /// constructor that reaches another manager through this singleton finds only those made
        /// before it.
        /// </summary>
        private void Awake()
        {
            _itemDatabaseManager = new ItemDatabaseManager();
            _playerDatabaseManager = new PlayerDatabaseManager();
            _heroDatabaseManager = new HeroDatabaseManager();
            // Its constructor loads the creep visual asset from Resources.
            _creepDatabaseManager = new CreepDatabaseManager();
            _mapDatabaseManager = new MapDatabaseManager();
            _craftSystemDbManager = new CraftSystemDbManager();
            _bossDatabaseManager = new BossSystem.Data.BossDatabaseManager();
        }

        public void SaveData()
        {
            // The item manager's method is SaveDataFile, while the player and map managers use
            // SaveData.
            _itemDatabaseManager.SaveDataFile();
            _playerDatabaseManager.SaveData();
            _mapDatabaseManager.SaveData();
        }
    }
}
