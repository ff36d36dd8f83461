using System;
using CreepSystem.Models;

namespace PlayerData
{
    /// <summary>
    /// The seven-day newbie reward: one bit per claimed day and the day of the last claim.
    /// </summary>
    [Serializable]
    public class RewardData : SaveableClass
    {
        public int ProgressClaimNPReward { get; set; }

        public long LastimeGetNpReward { get; set; }
    }
}
