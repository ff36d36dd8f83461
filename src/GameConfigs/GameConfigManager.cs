using Common.Utilities;
using UnityEngine;

namespace GameConfigs
{
    /// <summary>
    /// The game's tuning values, set in the scene's inspector.
    /// </summary>
    public class GameConfigManager : Singleton<GameConfigManager>
    {
        [SerializeField] private GameConfig config;
        [SerializeField] private GameValueConfig value;

        public GameConfig Config => config;

        public GameValueConfig GetValue()
        {
            return value;
        }
    }
}
