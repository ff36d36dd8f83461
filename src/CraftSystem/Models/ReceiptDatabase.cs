/*
 * Holds the item and hero receipt lists as an asset made from the editor's Data menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CraftSystem.Models
{
    [CreateAssetMenu(fileName = "Receipt Data", menuName = "Data/Receipt Data")]
    public class ReceiptDatabase : ScriptableObject
    {
        public List<ItemReceipt> ItemReceipts;
        public List<HeroReceipt> HeroReceipts;
    }
}
