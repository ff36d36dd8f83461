namespace Common.Utilities
{
    /// <summary>
    /// Flags kept as the bits of one int, bit 0 first.
    /// </summary>
    public static class BitHelper
    {
        public static bool IsBitSet(this int value, int bit)
        {
            return (value & (1 << bit)) != 0;
        }

        public static int TurnBitOn(this int value, int bit)
        {
            return value | (1 << bit);
        }

        public static int TurnBitOff(this int value, int bit)
        {
            return value & ~(1 << bit);
        }
    }
}
