using UnityEngine;

namespace Inventory.UIControler
{
    /// <summary>
    /// One material of a recipe: its icon with "owned/required".
    /// </summary>
    public class MaterialItemUi : MonoBehaviour
    {
        [SerializeField] private IconVisualForReward icon;

        public bool Active
        {
            get => gameObject.activeSelf;
            set => gameObject.SetActive(value);
        }

        public void RefreshUi(Models.BaseItem item, int requireNumber)
        {
            icon.ShowMaterialIcon(item, requireNumber);
        }
    }
}
