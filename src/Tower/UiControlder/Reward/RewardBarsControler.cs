using System.Collections.Generic;
using Tower.Logic;
using Tower.UiControlder.ClearFloorUi;
using UnityEngine;

namespace Tower.UiControlder.Reward
{
    /// <summary>
    /// One reward bar for each clear of the floor, as far as the bars go.
    /// </summary>
    public class RewardBarsControler : MonoBehaviour
    {
        [SerializeField] private List<ClearFloorRewardBarUiHandler> rewardBars;

        public void Refresh(int floorId, int clearCount)
        {
            for (int i = 0; i < rewardBars.Count; i++)
            {
                rewardBars[i].SetActive(i < clearCount);
                if (i < clearCount)
                {
                    rewardBars[i].data = TowerManager.Instance.GetFloorData(floorId);
                    rewardBars[i].Refresh();
                }
            }
        }
    }
}
