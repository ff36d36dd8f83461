/*
 * A ranged normal attack that swaps every fourth shot for a mini rocket, counting attacks in
 * normalAttackCount.
 */
using UnityEngine;

namespace Gameplay
{
    public class GyrocopterNormalAttack : NormalRangeAttack
    {
        #region Effect Visual
        [SerializeField]
        [Header("Rocket")]
        [Space(20)]
        GyrocopterRocketMini rocketMini;
        #endregion

        #region Skill's description
        int normalAttackCount;
        [SerializeField] int stackCountToRocket = 3;
        #endregion

        public override void ActivateTheFirstAffecter()
        {
            normalAttackCount++;
            // The test is strictly greater, so with stackCountToRocket at 3, attacks one to three
            // fire normally and the fourth fires the rocket and resets the count.
            if(normalAttackCount > stackCountToRocket)
            {
                rocketMini.FireRocketMini();
                normalAttackCount = 0;
            }
            else
            {
                base.ActivateTheFirstAffecter();
            }
        }
    }
}
