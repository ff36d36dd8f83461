using System;
using System.Collections.Generic;
using Hero.Data;

namespace Gameplay
{
    /// <summary>
    /// A player's PvP team as the database keeps it: its heroes.
    /// </summary>
    [Serializable]
    public class TeamPvP
    {
        public List<HeroUnitData> Heroes = new List<HeroUnitData>();
    }
}
