/*
 * Inspector-edited asset holding the sale visuals: popup prefabs per event id, pack icons and
 * resource icons. SaleManager loads it from Resources and queries it.
 */
using System.Collections.Generic;
using QuickEye.Utility;
using SaleSystem.Ui;
using UnityEngine;

namespace SaleSystem.Data
{
    [CreateAssetMenu(fileName = "Sale data", menuName = "Sale/Sale data")]
    public class SaleDatabase : ScriptableObject
    {
        [SerializeField]
        private List<SaleEvent> listEventVisualData;

        [SerializeField]
        private List<SaleItemVisual> packVisualData;

        [SerializeField]
        private Sprite[] resourceIcon;

        public Sprite[] ResourceIcon => resourceIcon;

        public List<SaleEvent> ListEventVisualData => listEventVisualData;

        public List<SaleItemVisual> PackVisualData => packVisualData;

        /// <summary>
        /// Linear search that returns the prefab of the first entry whose eventId matches, or null
        /// when none does.
        /// </summary>
        public GameObject GetPopupEventPrefab(string eventId)
        {
            foreach (var saleEvent in listEventVisualData)
            {
                if (saleEvent.eventId == eventId)
                {
                    return saleEvent.prefabPopup;
                }
            }

            return null;
        }
    }
}
