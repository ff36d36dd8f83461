using System;

namespace Gameplay
{
    /// <summary>The player's side of the fight.</summary>
    public class AllyManager : PartyManager
    {
        public static AllyManager Instance { get; private set; }
        public static Action allyUpdated;

        private void Awake()
        {
            Instance = this;
            // A new fight: the listeners of the last one are gone.
            allyUpdated = null;
        }

        public override void BroastCastChangeEvent()
        {
            allyUpdated?.Invoke();
        }

        public int GetTargetableAllyCount()
        {
            return GetTargetableCount();
        }
    }
}
