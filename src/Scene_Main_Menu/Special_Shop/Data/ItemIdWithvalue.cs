using System;

namespace Scene_Main_Menu.Special_Shop.Data
{
    /// <summary>
    /// An amount of one item (resources 190-200 included).
    /// </summary>
    [Serializable]
    public class ItemIdWithvalue
    {
        public int ItemId;
        public int ItemValue;
    }
}
