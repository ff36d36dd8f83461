/*
 * Exposes the Text fields for the player's gold and gem amounts, with no logic of its own.
 */
using GameEvent.Events.Common;
using Log.Local;
using PlayerData;
using UI.Main;
using UIControlder.Inventory.DailyTask;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace UIControlder.Inventory
{
    public class PlayerMoneyUi : MonoBehaviour
    {
        public Text TextGoldValue;
        public Text TextGemValue;
    }
}
