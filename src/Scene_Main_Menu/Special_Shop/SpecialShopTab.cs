namespace Scene_Main_Menu.Special_Shop
{
    /// <summary>
    /// The special shop's tabs; the first is the one that opens by default.
    /// </summary>
    public enum SpecialShopTab
    {
        Special,
        Gem,
        Gold,
        Stamina,
        Exp
    }
}
