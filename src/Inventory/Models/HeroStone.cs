/*
 * Item that stands for summoning a hero, holding a hero id, a star and flags for a random star or
 * a random hero; its constructor sets Type to HeroStone.
 */
using System;
using Hero.Data;

namespace Inventory.Models
{
    [Serializable]
    public class HeroStone : BaseItem
    {
        /// <summary>
        /// These four backing fields are private and lack SerializeField, so Unity serialization
        /// skips them, unlike heroId in HeroFragmentItem.
        /// </summary>
        HeroId heroSummonId;

        int heroStar;

        bool randomStar;

        bool randomHero;

        public HeroStone()
        {
            Type = ItemType.HeroStone;
        }

        public HeroId HeroId
        {
            get
            {
                return heroSummonId;
            }

            set
            {
                heroSummonId = value;
            }
        }

        public int HeroStar
        {
            get
            {
                return heroStar;
            }

            set
            {
                heroStar = value;
            }
        }

        public bool RandomStar
        {
            get
            {
                return randomStar;
            }

            set
            {
                randomStar = value;
            }
        }

        public bool RandomHero
        {
            get
            {
                return randomHero;
            }

            set
            {
                randomHero = value;
            }
        }
    }
}
