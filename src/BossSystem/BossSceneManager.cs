using BossSystem.Data;
using UnityEngine;
using UnityEngine.UI;

namespace BossSystem
{
    /// <summary>
    /// The boss scene: the boss being fought.
    /// </summary>
    public class BossSceneManager : MonoBehaviour
    {
        [SerializeField] private Text bossName;

        public void SetUpBoss(BossId bossId)
        {
            bossName.text = bossId.ToString();
        }
    }
}
