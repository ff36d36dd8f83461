using UnityEngine;

namespace Gameplay
{
    /// <summary>The skill an item gives the hero that carries it, at the item's level.</summary>
    public class ItemSkill : MonoBehaviour
    {
        protected HeroComponents components;
        protected int skillLevel;

        public void InitSkill(HeroComponents heroComponents, int level)
        {
            components = heroComponents;
            skillLevel = level;
            transform.SetParent(heroComponents.HeroTransform, false);
        }
    }
}
