using System.Collections.Generic;
using UnityEngine;

namespace Scene_Main_Menu.Special_Shop.Data
{
    [CreateAssetMenu(fileName = "Special Item Data", menuName = "Data/Special Item Data")]
    public class SpecialItemData : ScriptableObject
    {
        /// <summary>
        /// Each pack here is identified by its packId.
        /// </summary>
        public List<SpecialItem> PackList;
    }
}
