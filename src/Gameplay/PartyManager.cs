using System.Collections.Generic;
using Gameplay.Combat;
using Hero.Data;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// One side of the fight as the other side sees it: its heroes, every unit that can be attacked (its army)
    /// and its nexus, the nearest of them that is targetable, and a broadcast whenever that may have changed.
    /// </summary>
    public abstract class PartyManager : MonoBehaviour
    {
        private readonly List<HeroController> heroes = new List<HeroController>();
        private readonly List<HeroController> armies = new List<HeroController>();
        private Character nexus;

        public Character Nexus => nexus;

        public abstract void BroastCastChangeEvent();

        public void SetNexus(Character partyNexus)
        {
            nexus = partyNexus;
            nexus.OnCharacterTargetableChanged += character => BroastCastChangeEvent();
        }

        public void AddHero(HeroController hero)
        {
            heroes.Add(hero);
        }

        public void AddArmy(HeroController army)
        {
            armies.Add(army);
            BroastCastChangeEvent();
        }

        public void RemoveDeadArmy(HeroController army)
        {
            armies.Remove(army);
            BroastCastChangeEvent();
        }

        public void RemoveDeadHero(HeroController hero, HeroId heroId)
        {
            heroes.Remove(hero);
        }

        protected int GetTargetableCount()
        {
            int count = armies.FindAll(army => army && army.isTargetable).Count;
            return nexus && nexus.IsTargetable ? count + 1 : count;
        }

        /// <summary>The targetable unit, nexus included, nearest to x.</summary>
        public Transform GetTheNearstTargetableArmy(float x)
        {
            var nearest = Nearest(armies, x);
            if (nexus && nexus.IsTargetable && (!nearest || Mathf.Abs(nexus.Trans.position.x - x) < Mathf.Abs(nearest.position.x - x)))
            {
                return nexus.Trans;
            }
            return nearest;
        }

        public Transform GetTheNearstTargetableHero(float x)
        {
            return Nearest(heroes, x);
        }

        private static Transform Nearest(List<HeroController> units, float x)
        {
            Transform nearest = null;
            foreach (var unit in units)
            {
                if (unit && unit.isTargetable && (!nearest || Mathf.Abs(unit.GetXPosition() - x) < Mathf.Abs(nearest.position.x - x)))
                {
                    nearest = unit.GetTransform();
                }
            }
            return nearest;
        }
    }
}
