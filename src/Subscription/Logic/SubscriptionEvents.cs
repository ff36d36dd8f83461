/*
 * Message classes about subscriptions; two carry nothing, and the purchase one carries the type
 * bought.
 */
namespace Subscription.Logic
{
    public class RefreshSubscriptionPanel
    {
    }

    public class ShowSubscriptionPanelEvent
    {
    }

    public class OnSubscriptionPurchase
    {
        public SubscriptionType type;

        public OnSubscriptionPurchase(SubscriptionType type)
        {
            this.type = type;
        }
    }
}
