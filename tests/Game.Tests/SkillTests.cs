/*
 * One-on-one fights check each hero's skills by casting them by hand and then letting game time
 * run. Meet builds a fight through TestGame.Battle, locks both heroes' own skill use and places
 * the opponent a set distance to the right. Cast then triggers one skill component directly, and
 * the checks read position, health, state or stats after Engine.Wait or Engine.Frame. Every helper
 * reads the me and foe fields that Meet sets, so each test calls Meet first; calling Meet again
 * replaces both fields. Most tests also compare Engine.ExceptionCount before and after, so a skill
 * that raises an exception fails even when every other check passes.
 */
using System.Linq;
using Gameplay;
using Hero.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Each hero's skills cast inside a fight, on an opponent placed in front of the caster.</summary>
    public class SkillTests
    {
        /// <summary>
        /// The caster and its opponent, found by isAlly once the fight scene has run a frame.
        /// </summary>
        private HeroController me;
        private HeroController foe;

        private HeroStatsManager Stats(HeroController hero) => hero.GetComponent<HeroStatsManager>();

        /// <summary>A fight of one hero a side, both on manual with their skills locked (only the test casts one); the
        /// opponent stands gap units ahead of the caster.</summary>
        private void Meet(HeroId ally, HeroId enemy, float gap)
        {
            TestGame.Battle(GameMode.ARAM_Campaign, new[] { ally }, new[] { enemy });
            // One more frame runs before the heroes are looked up. Single throws unless exactly
            // one ally and one enemy exist.
            Engine.Frame();
            me = Object.FindObjectsOfType<HeroController>().Single(h => h.isAlly);
            foe = Object.FindObjectsOfType<HeroController>().Single(h => !h.isAlly);
            me.ToManualMode();
            foe.ToManualMode();
            foreach (var hero in new[] { me, foe })
            {
                // With skills locked and any queued skill cleared, neither hero starts a skill by
                // itself, so only Cast starts one.
                Stats(hero).IsSkillLocked = true;
                hero.GetComponent<HeroSkillManager>().TheNextCastingSkill = null;
            }
            // The gap is measured along +x from the caster, so a gap of 3 puts the opponent 3
            // units to the right.
            foe.transform.position = me.transform.position + Vector3.right * gap;
        }

        /// <summary>The opponent stunned, so that it neither hits nor walks for a while.</summary>
        private void Hold(float seconds)
        {
            // The effect carries only a duration. It keeps the opponent from hitting back or
            // walking off while a skill's effect is measured.
            Stats(foe).GetBadEffect(new SBadEffect { duration = seconds });
        }

        /// <summary>Whether the opponent loses health within the given time.</summary>
        private bool Hurts(float seconds)
        {
            int health = foe.CurrentHealth;
            Engine.Wait(seconds);
            // Any drop at all counts, so a single tick of damage within the window makes this
            // true.
            return foe.CurrentHealth < health;
        }

        /// <summary>
        /// A negative gap, which is the default, leaves the opponent where it stands. Passing true
        /// to GetComponentInChildren also finds skill components on inactive children.
        /// </summary>
        private void Cast<T>(float gap = -1) where T : HeroSkill
        {
            if (gap >= 0)
            {
                foe.transform.position = me.transform.position + Vector3.right * gap;
            }
            me.GetComponentInChildren<T>(true).OnTriggerSkill();
        }

        /// <summary>Whether a rocket is out in the next half second.</summary>
        private static bool Fires(RocketBarrage[] rockets)
        {
            // The check runs before each frame is advanced, so the first of the 15 checks sees the
            // current state and each later check sees one more frame.
            for (int i = 0; i < 15; i++, Engine.Frame())
            {
                if (rockets.Any(r => r.gameObject.activeSelf))
                {
                    return true;
                }
            }
            return false;
        }

        [Fact]
        public void JarvanChargesShieldsAndLeaps()
        {
            // The exception count is taken before the fight starts, so anything thrown while the
            // skills run raises it.
            int exceptions = Engine.ExceptionCount;
            Meet(HeroId.DragonKnight, HeroId.Jug, 3);
            float x = me.GetXPosition();
            Cast<JarvanDragonStrike>();
            Engine.Wait(0.45f);
            Assert.True(me.GetXPosition() > x + 2);
            Assert.True(Stats(foe).Armor < Stats(foe).OriginStats.Armor);
            Assert.IsType<HeroStunState>(foe.currentState);
            Assert.True(foe.CurrentHealth < foe.MaxHealth);
            Engine.Wait(1);

            // The caster is damaged by 400 first, so Golden Aegis has lost health to restore.
            Stats(me).GetDamaged(new SSkillDamages { value = 400 });
            int health = me.CurrentHealth;
            Hold(2);
            Cast<JarvanGoldenAegis>(2);
            Engine.Wait(1);
            Assert.True(Stats(foe).MoveSpeedRate < 1);
            Assert.True(me.CurrentHealth > health);

            Engine.Wait(2);
            Hold(0.4f);
            Cast<JarvanCataclysm>(6);
            // The opponent's x is read after Cast has moved it 6 units away. The leap must land
            // within 1 unit of that spot.
            x = foe.GetXPosition();
            Engine.Wait(0.55f);
            Assert.True(Mathf.Abs(me.GetXPosition() - x) < 1);
            Assert.IsType<HeroStunState>(foe.currentState);
            // GameObject.Find returns only active objects, so the wall must already be up here.
            // The reference is kept so it can be checked again after it hides.
            var wall = GameObject.Find("Wall");
            Assert.True(wall.activeSelf);
            Engine.Wait(3.5f);
            Assert.False(wall.activeSelf);
            Assert.Equal(exceptions, Engine.ExceptionCount);
        }

        [Fact]
        public void JuggernautSpinsHealsAndSlashes()
        {
            int exceptions = Engine.ExceptionCount;
            Meet(HeroId.Jug, HeroId.DragonKnight, 1);
            // The expected 0.3 is written as two parts and compared to 3 decimal places.
            Assert.Equal(0.2f + 0.1f, Stats(me).CritRate, 3);
            var model = me.transform.Find("Model").GetComponent<Renderer>();
            Cast<JuggerBladeFury>();
            Assert.True(Hurts(0.5f));
            Assert.False(model.enabled);
            // The left press is made while Blade Fury spins. The direction must turn negative
            // within one frame, so the spin can still be steered.
            me.OnPointerDownLeft();
            Engine.Frame();
            Assert.True(me.DirectionSpeed < 0);
            me.OnPointerUpLeft();
            Engine.Wait(2);
            Assert.True(model.enabled);

            Stats(me).GetDamaged(new SSkillDamages { value = 400 });
            int health = me.CurrentHealth;
            // The three-second hold outlasts the 2.5 s wait, so the opponent stays put while the
            // ward heals.
            Hold(3);
            Cast<JuggerHealingWard>(5);
            Engine.Wait(2.5f);
            Assert.True(me.CurrentHealth > health);

            Hold(2);
            Cast<JuggerOmnislash>(3);
            // The x is read after Cast has set the 3 unit gap. Omnislash must end between 3 and 5
            // units past the opponent's starting x.
            float x = foe.GetXPosition();
            Assert.False(me.isTargetable);
            Assert.True(Hurts(2.5f));
            Assert.True(me.isTargetable);
            Assert.True(model.enabled);
            Assert.InRange(me.GetXPosition(), x + 3, x + 5);
            Assert.Equal(exceptions, Engine.ExceptionCount);
        }

        [Fact]
        public void BladeFuryTicksHealJuggernautByHisLifeSteal()
        {
            Meet(HeroId.Jug, HeroId.DragonKnight, 1);
            // Lost health gives life steal room to show. The stun stops the opponent's own hits
            // from hiding the gain.
            Stats(me).GetDamaged(new SSkillDamages { value = 400 });
            int health = me.CurrentHealth;
            Hold(3);
            Cast<JuggerBladeFury>();
            Engine.Wait(1);
            Assert.True(me.CurrentHealth > health);
        }

        [Fact]
        public void GyrocopterHealsByHisHitsAndEnigmaEvadesSome()
        {
            Meet(HeroId.Gyro, HeroId.Jug, 5);
            Stats(me).GetDamaged(new SSkillDamages { value = 400 });
            int health = me.CurrentHealth;
            Cast<GyrocopterHomingMissible>();
            Engine.Wait(0.5f);
            Assert.True(me.CurrentHealth > health);

            // A second Meet replaces me and foe with a new fight.
            Meet(HeroId.Enigma, HeroId.Jug, 5);
            // Forty 1-point hits are made, and a hit that leaves health unchanged counts as
            // evaded. The range 1 to 39 requires some hits to be evaded but not all.
            int misses = Enumerable.Range(0, 40).Count(i =>
            {
                int before = me.CurrentHealth;
                Stats(me).GetDamaged(new SSkillDamages { value = 1 });
                return me.CurrentHealth == before;
            });
            Assert.InRange(misses, 1, 39);
        }

        [Fact]
        public void AManualHeroCastsOnlyWhatThePlayerSelects()
        {
            Meet(HeroId.DragonKnight, HeroId.Jug, 1.5f);
            // Only the caster is unlocked here, so any skill it uses comes from its own choice or
            // from the player's input.
            Stats(me).IsSkillLocked = false;
            Hold(5);
            var cataclysm = me.GetComponentInChildren<JarvanCataclysm>(true);
            me.OnPointerDownSkill(0);
            me.OnEnemyChangeCallback();
            Engine.Wait(1.5f);
            // Selecting index 0 and changing the enemy must not set off Cataclysm within 1.5 s.
            // Selecting index 3 casts it and uses it up.
            Assert.True(cataclysm.IsAvailable());
            me.OnPointerDownSkill(3);
            Assert.False(cataclysm.IsAvailable());
        }

        [Fact]
        public void GyrocopterFiresAMissileRocketsAndBombs()
        {
            int exceptions = Engine.ExceptionCount;
            Meet(HeroId.Gyro, HeroId.Jug, 5);
            Cast<GyrocopterHomingMissible>();
            Assert.True(Hurts(0.5f));
            Assert.IsType<HeroStunState>(foe.currentState);
            Cast<GyrocopterRocketBarrage>(3);
            Assert.True(Hurts(1.5f));
            // The two-second hold keeps the opponent inside Call Down's area for the 1.3 s check.
            Hold(2);
            Cast<GyrocopterCallDown>(6);
            Assert.True(Hurts(1.3f));
            Assert.Equal(exceptions, Engine.ExceptionCount);
        }

        [Fact]
        public void EnigmaSphereStunsRepeatedlyAndTheCloneExplodes()
        {
            int exceptions = Engine.ExceptionCount;
            Meet(HeroId.Enigma, HeroId.Jug, 8);
            Cast<EnigmaShadowSphere>();
            Assert.True(Hurts(1));
            Assert.IsType<HeroStunState>(foe.currentState);
            // A second drop within 2.2 s after the first shows the sphere hitting again.
            Assert.True(Hurts(2.2f));
            Cast<EnigmaShadowClone>(4);
            Assert.True(Hurts(0.8f));
            Assert.Equal(exceptions, Engine.ExceptionCount);
        }

        [Fact]
        public void ACooldownBlocksARecast()
        {
            Meet(HeroId.Gyro, HeroId.Jug, 5);
            var missile = me.GetComponentInChildren<GyrocopterHomingMissible>(true);
            Cast<GyrocopterHomingMissible>();
            Assert.False(missile.IsAvailable());
            Engine.Wait(2);
            // The state object is kept so the recast can be shown to change nothing. Still on
            // cooldown 2 s after the cast, the second Cast must leave the very same state in
            // place.
            var state = me.currentState;
            Cast<GyrocopterHomingMissible>();
            Assert.Same(state, me.currentState);
            // The skill is available again 8.5 s after the first cast.
            Engine.Wait(6.5f);
            Assert.True(missile.IsAvailable());
        }

        [Fact]
        public void RocketVisualsHideOnReachingTheirTarget()
        {
            Meet(HeroId.Gyro, HeroId.Jug, 12);
            Cast<GyrocopterRocketBarrage>();
            Engine.Wait(4);
            // FindObjectsOfType returns only active objects, so a rocket visual still moving after
            // 4 s fails the check.
            Assert.DoesNotContain(Object.FindObjectsOfType<Rigidbody2D>(), body => body.name == "Visual");
        }

        [Fact]
        public void RocketBarrageStopsOnAStunAndAtTheFightsEnd()
        {
            Meet(HeroId.Gyro, HeroId.Jug, 12);
            // The rockets are collected while inactive, before the cast, so Fires can watch all of
            // them.
            var rockets = me.GetComponentsInChildren<RocketBarrage>(true);
            Cast<GyrocopterRocketBarrage>();
            Engine.Wait(0.3f);
            Stats(me).GetBadEffect(new SBadEffect { duration = 3 });
            Engine.Wait(0.3f);
            Assert.False(Fires(rockets));

            // The cooldown is reset, and the 3 s wait lets the three-second stun run out before
            // the second cast.
            me.GetComponentInChildren<GyrocopterRocketBarrage>(true).RefreshCooldown();
            Engine.Wait(3);
            Cast<GyrocopterRocketBarrage>();
            Engine.Wait(0.3f);
            // Setting the Nexus health to a rate of 1 ends the fight during the barrage.
            EnemyManager.Instance.Nexus.GetDamageOnHealthRate(1);
            Engine.Wait(0.3f);
            Assert.True(GameplayManager.isGameOver);
            Assert.IsType<HeroVictoryState>(me.currentState);
            Assert.False(Fires(rockets));
        }
    }
}
