using System;

namespace Scene_Main_Menu.Collection_System.Scripts.ItemCollection
{
    /// <summary>
    /// One item's page of the collection book: where the item is found.
    /// </summary>
    [Serializable]
    public class ItemCollectionData
    {
        public int ItemId;
        public string DropFrom;
    }
}
