/*
 * Subscription kinds with fixed numeric values; None is zero.
 */
namespace Subscription.Logic
{
    public enum SubscriptionType
    {
        None = 0,
        GemSubscription7 = 1,
        GemSubscription30 = 2,
        GoldSubscription7 = 3,
        GoldSubscription30 = 4
    }
}
