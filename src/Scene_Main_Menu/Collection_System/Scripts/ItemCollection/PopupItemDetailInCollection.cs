/*
 * Fills an item's page in the collection book from the item and its collection entry. Both must be
 * set on the public fields before RefreshUi runs.
 */
using Inventory.Models;
using Inventory.UIControler;
using UnityEngine;
using UnityEngine.UI;

namespace Scene_Main_Menu.Collection_System.Scripts.ItemCollection
{
    /// <summary>
    /// The collection book's page of an item: its icon, name, description and where it is found.
    /// </summary>
    public class PopupItemDetailInCollection : MonoBehaviour
    {
        [SerializeField] private IconVisualForReward itemIcon;
        [SerializeField] private Text textName;
        [SerializeField] private Text textDescription;
        [SerializeField] private Text textDropFrom;

        public BaseItem item;
        public ItemCollectionData itemCollectionData;

        public void RefreshUi()
        {
            itemIcon.ShowIcon(item);
            textName.text = item.GetDisplayName();
            textDescription.text = item.GetDetailString();
            // An item with no collection entry shows empty drop text; otherwise DropFrom is used
            // as a key for GameSettingManager.GetString.
            textDropFrom.text = itemCollectionData != null ? GameSettingManager.GetString(itemCollectionData.DropFrom) : string.Empty;
        }
    }
}
