using Common.Utilities;

namespace Hero.Manager
{
    /// <summary>
    /// The player's heroes. GameManager touches it at boot so the singleton exists before any screen.
    /// </summary>
    public class HeroManager : Singleton<HeroManager>
    {
        public void Warmup()
        {
        }
    }
}
