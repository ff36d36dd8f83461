/*
 * Publishes ShowSubscriptionPanelEvent on the global MessageBroker when its button is clicked.
 */
using Subscription.Logic;
using UniRx;
using UnityEngine;

namespace Subscription.Ui
{
    public class ButtonOpenSubscriptionPanel : MonoBehaviour
    {
        public void OnBtnClick()
        {
            MessageBroker.Default.Publish(new ShowSubscriptionPanelEvent());
        }
    }
}
