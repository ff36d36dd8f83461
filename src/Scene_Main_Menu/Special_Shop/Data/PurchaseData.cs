namespace Scene_Main_Menu.Special_Shop.Data
{
    /// <summary>
    /// Whoever asked for a store purchase: it is told how the purchase ended.
    /// </summary>
    public interface IAPOrder
    {
        void ReceiveResult(int resultCode);
    }

    public static class PURCHASE_RESULT
    {
        public const int SUCCESS = 0;
        public const int FAILED = 1;
    }

    public enum SpecialPackage
    {
        PackExp,
        PackStamina,
        PackGold,
        PackNewbie
    }

    public static class StarterPackSystem
    {
        public enum StarerPackPrice
        {
            StarterPack1,
            StarterPack2,
            StarterPack3
        }
    }

    public class OnPurchaseSuccessEvent
    {
    }
}
