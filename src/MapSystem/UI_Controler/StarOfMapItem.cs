using UnityEngine;

namespace MapSystem.UI_Controler
{
    /// <summary>
    /// One star of a map node: lit or dim.
    /// </summary>
    public class StarOfMapItem : MonoBehaviour
    {
        [SerializeField] private GameObject litStar;

        public bool IsLit { get; private set; }

        public void RefreshUi(bool isLit)
        {
            IsLit = isLit;
            litStar.SetActive(isLit);
        }
    }
}
