using System.Collections.Generic;
using System.Linq;
using Gameplay;
using Hero.Data;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class BattleTests
    {
        private readonly ITestOutputHelper _output;

        public BattleTests(ITestOutputHelper output)
        {
            _output = output;
        }

        [Fact]
        public void AFightRunsUntilANexusFalls()
        {
            int exceptions = Engine.ExceptionCount;
            var manager = TestGame.Battle(GameMode.ARAM_Campaign, new[] { HeroId.DragonKnight, HeroId.Gyro }, new[] { HeroId.Jug, HeroId.Enigma });
            var events = new List<EGameplayEvents>();
            manager.gameEvent += events.Add;
            for (int i = 0; i < 800 && !GameplayManager.isGameOver; i++)
            {
                Engine.Wait(0.5f);
                if (i % 10 == 0)
                {
                    var heroes = Object.FindObjectsOfType<HeroController>();
                    _output.WriteLine(i / 2 + "s: " + string.Join(", ", heroes.Select(h => h.name + "@" + h.GetXPosition().ToString("0.0") + " hp " + h.CurrentHealth + " " + h.currentState.GetType().Name)));
                    _output.WriteLine("  nexus " + AllyManager.Instance.Nexus.Health + " / " + EnemyManager.Instance.Nexus.Health);
                }
            }
            _output.WriteLine(string.Join(",", events));
            Assert.Equal(exceptions, Engine.ExceptionCount);
            Assert.True(GameplayManager.isGameOver);
        }
    }
}
