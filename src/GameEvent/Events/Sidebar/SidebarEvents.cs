using Hero.Models;

namespace GameEvent.Events.Sidebar
{
    /// <summary>
    /// A hero's icon was clicked in a hero bar; its detail shows when asked.
    /// </summary>
    public class IconHeroClickEvent
    {
        public BaseHero Hero;
        public bool IsShowDetail;

        public IconHeroClickEvent(BaseHero hero, bool isShowDetail)
        {
            Hero = hero;
            IsShowDetail = isShowDetail;
        }
    }
}
