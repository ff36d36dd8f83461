using LuckySummon;

namespace GameEvent.LuckySummonBox
{
    public class RefreshBoxUiEvent
    {
    }

    /// <summary>
    /// A paid chest asks the player to confirm its price.
    /// </summary>
    public class RequestBuyBox
    {
        public SummonBox Box;

        public RequestBuyBox(SummonBox box)
        {
            Box = box;
        }
    }
}
