using Hero.Data;

namespace GameEvent.Events.Reward
{
    /// <summary>
    /// Shows the hero popup for a hero that has just joined.
    /// </summary>
    public class ShowPopupHero
    {
        public HeroId HeroId;
        public int Star;
        public int Level;

        public ShowPopupHero(HeroId heroId, int star, int level)
        {
            HeroId = heroId;
            Star = star;
            Level = level;
        }
    }
}
