/*
 * Lets the player pick a star value, publishes it as an ItemBulkRegistrationEvent on UniRx's
 * default MessageBroker, and then hides itself.
 */
using Inventory;
using Inventory.Events;
using UniRx;
using UnityEngine;

namespace Common.UI.Popup
{
    public class PopupBulkRegistrationItem : MonoBehaviour
    {
        private void OnEnable() {}

        public void OnPickItem(int star)
        {
            MessageBroker.Default.Publish(new ItemBulkRegistrationEvent(star));
            // Publishing comes first, so subscribers receive the event while this object is still
            // active.
            Close();
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
