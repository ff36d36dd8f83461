namespace Scene_Main_Menu.Special_Shop.Data
{
    /// <summary>
    /// Something sold in the store: it is granted when the store confirms the purchase.
    /// </summary>
    public interface IShopItem
    {
        void OnPurchaseCompleted();
    }

    public enum ComboId
    {
        Combo1,
        Combo2,
        Combo3,
        Combo4,
        Combo5,
        Combo6,
        Combo7,
        Combo8,
        Combo9,
        Combo10,
        Combo11,
        Combo12,
        ComboHeroNoel,
        ComboHeroValentine
    }

    public class ShowHeroSalePopupEvent
    {
        public ComboId ComboId;

        public ShowHeroSalePopupEvent(ComboId comboId)
        {
            ComboId = comboId;
        }
    }
}
