using System.Collections.Generic;
using UnityEngine;

namespace Hero.UI_Controler
{
    /// <summary>
    /// A row of star images: the first N are shown.
    /// </summary>
    public class HeroStarManager : MonoBehaviour
    {
        [SerializeField] private List<GameObject> stars;

        public int Star { get; private set; }

        public void SetStar(int star)
        {
            Star = star;
            for (int i = 0; i < stars.Count; i++)
            {
                stars[i].SetActive(i < star);
            }
        }
    }
}
