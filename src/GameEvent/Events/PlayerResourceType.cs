/*
 * Player resource kinds named in value-change and out-of-resource events; None, zero, is the
 * default.
 */
namespace GameEvent.Events
{
    public enum PlayerResourceType
    {
        None = 0,
        Gold,
        Gem,
        Stamina,
        Power,
        Exp,
        Level,
        InventorySlot,
        SpellUnlock,
        ChestRewardClaim,
        BuyPower,
        BuyStamina,
        ArenaMedal,
        CTCoin
    }
}
