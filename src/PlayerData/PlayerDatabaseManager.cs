using Common.Utilities;
using Gameplay;
using UnityEngine;

namespace PlayerData
{
    /// <summary>
    /// The player's resources and rewards, loaded from the save folder (a new player's values when there is no
    /// file) and written back by SaveData.
    /// </summary>
    public class PlayerDatabaseManager
    {
        private const string ResourceFile = "/player.dat";
        private const string RewardFile = "/reward.dat";

        public PlayerResources PlayerResources { get; private set; }

        public RewardData RewardData { get; private set; }

        private readonly SpellDatabase _spellDatabase = Resources.Load<SpellDatabase>("Data/Spell/Spell Data");

        public PlayerDatabaseManager()
        {
            PlayerResources = FileHelper.LoadPlayerResourceFromFile<PlayerResources>(ResourceFile) ?? new PlayerResources();
            RewardData = FileHelper.LoadPlayerResourceFromFile<RewardData>(RewardFile) ?? new RewardData();
        }

        public SpeelDataItem GetSpellData(SpellType spellType)
        {
            return _spellDatabase.Spells.Find(spell => spell.type == spellType);
        }

        public void SaveData()
        {
            FileHelper.SaveDataToFile(PlayerResources, ResourceFile);
            FileHelper.SaveDataToFile(RewardData, RewardFile);
        }
    }
}
