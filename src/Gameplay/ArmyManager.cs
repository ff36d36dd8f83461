using System;
using System.Collections.Generic;
using Hero.Data;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// A side's heroes on the field: a summoned hero comes from its prefab at the side's spawn point, facing the
    /// other side, with its stats and skill levels; a dead one leaves the field and is announced.
    /// </summary>
    public class ArmyManager : MonoBehaviour
    {
        [SerializeField] Transform spawnPoint;
        private bool isAlly;
        private List<HeroUnitData> heroesData = new List<HeroUnitData>();

        public Action<HeroId> onHeroDead;
        public List<HeroController> ArmyHeroes { get; } = new List<HeroController>();

        public void Init(bool isAlly, List<HeroUnitData> heroesData)
        {
            this.isAlly = isAlly;
            this.heroesData = heroesData;
        }

        public void SpawnHero(HeroId heroId)
        {
            var heroData = heroesData.Find(data => data.HeroID == heroId);
            var prefab = Resources.Load<GameObject>("Prefabs/Heroes/" + heroId);
            var hero = Instantiate(prefab, spawnPoint.position, Quaternion.identity).GetComponent<HeroController>();
            hero.heroId = heroId;
            var heroTransform = hero.GetTransform();
            heroTransform.localScale = new Vector3(isAlly ? 1 : -1, 1, 1);
            var components = hero.GetComponent<HeroComponents>();
            components.HeroStatsManager.Init(heroData);
            components.HeroSkillManager.Init(components, heroData.SkillLevels);
            hero.SetParty(isAlly);
            ArmyHeroes.Add(hero);
            hero.OnDieAction += () =>
            {
                ArmyHeroes.Remove(hero);
                onHeroDead?.Invoke(heroId);
            };
        }
    }
}
