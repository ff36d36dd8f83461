using System;

namespace Gameplay
{
    /// <summary>The opposing side of the fight.</summary>
    public class EnemyManager : PartyManager
    {
        public static EnemyManager Instance { get; private set; }
        public static Action enemyUpdated;

        private void Awake()
        {
            Instance = this;
            // A new fight: the listeners of the last one are gone.
            enemyUpdated = null;
        }

        public override void BroastCastChangeEvent()
        {
            enemyUpdated?.Invoke();
        }

        public int GetTargetableEnemyCount()
        {
            return GetTargetableCount();
        }
    }
}
