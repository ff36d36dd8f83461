using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace CongThanhChien.TowerSystem.UiControler
{
    /// <summary>
    /// A siege map's icon: its name, and a lock for the maps after the last one unlocked; a click on an unlocked
    /// map opens its preparation.
    /// </summary>
    public class CTMapItemUi : MonoBehaviour
    {
        [SerializeField] private Text mapNameText;
        [SerializeField] private GameObject lockObj;

        public int MapId { get; set; }

        public void RefreshUi(int lastUnlockedMapId)
        {
            mapNameText.text = $"Map {MapId + 1}";
            lockObj.SetActive(MapId > lastUnlockedMapId);
        }

        public void OnClicked()
        {
            if (!lockObj.activeSelf)
            {
                MessageBroker.Default.Publish(new CTEventMapIconClicked(MapId));
            }
        }
    }
}
