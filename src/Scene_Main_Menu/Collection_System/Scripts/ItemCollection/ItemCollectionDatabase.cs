using System.Collections.Generic;
using UnityEngine;

namespace Scene_Main_Menu.Collection_System.Scripts.ItemCollection
{
    /// <summary>
    /// The collection book: what is shown for each item.
    /// </summary>
    [CreateAssetMenu(fileName = "Item Collection Data", menuName = "Data/Item Collection Data")]
    public class ItemCollectionDatabase : ScriptableObject
    {
        public List<ItemCollectionData> Datas;

        public ItemCollectionData GetData(int itemId)
        {
            return Datas.Find(data => data.ItemId == itemId);
        }
    }
}
