/*
 * Runs whole battles and single heroes through the test harness and checks fight endings, rewards,
 * hard effects, displacement, movement, summoning limits, hero skills, the nexus, floating texts
 * and some rendering helpers. Most hero tests start from Summoned, which builds a DarkTower battle
 * with no enemy heroes, clicks the first summon button, puts that ally in manual mode and steps
 * one frame. Time moves only through Engine.Wait and Engine.Frame, so each assertion reads the
 * state after a known span of simulated seconds. Field reads private members, and
 * TestGame.SetField writes them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common.Pooling;
using Common.Utilities;
using Database;
using Gameplay;
using Gameplay.Combat;
using Hero.Data;
using Hero.Manager;
using Managers.Inventory;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class BattleTests
    {
        /// <summary>
        /// Scene path of the ally spawner; summon buttons sit under it as heroButtons0,
        /// heroButtons1 and so on, each with a button child.
        /// </summary>
        private const string Spawner = "GameplayManager/allySpawner";
        private readonly ITestOutputHelper _output;

        public BattleTests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>
        /// Walks from the runtime type up through each base type, because GetField with Instance
        /// binding does not return private fields declared on a base class. The first level that
        /// has the name wins, so a field redeclared lower down hides the base one. Throws
        /// KeyNotFoundException when no level has it; the cast throws if the value isn't a T.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            for (var type = owner.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (field != null)
                {
                    return (T)field.GetValue(owner);
                }
            }
            throw new KeyNotFoundException(name);
        }

        /// <summary>
        /// First throws InvalidOperationException when no live HeroController has the id, so a test
        /// fails here rather than carrying a null; with several matches it takes the first one
        /// FindObjectsOfType returns.
        /// </summary>
        private static HeroController Hero(HeroId id)
        {
            return Object.FindObjectsOfType<HeroController>().First(hero => hero.heroId == id);
        }

        /// <summary>A siege-free fight (God Tower) where the ally heroes wait for their summon buttons.</summary>
        private static HeroController Summoned(params HeroId[] allies)
        {
            // Only allies[0] is summoned through heroButtons0 and returned; any further ids stay
            // on their buttons, and an empty array fails at the index.
            TestGame.Battle(GameMode.DarkTower, allies, new HeroId[0]);
            TestGame.Click(Spawner + "/heroButtons0/button");
            var hero = Hero(allies[0]);
            // Manual mode lets the hero stand still between inputs, as the joystick test checks,
            // so positions and states change only through what a test applies; the frame lets the
            // switch take effect first.
            hero.ToManualMode();
            Engine.Frame();
            return hero;
        }

        private static string AnimationOf(HeroController hero)
        {
            // Reads the clip on track 0 of the hero's Spine skeleton; GetCurrent returns null for
            // an empty track, so this throws if nothing is playing.
            return hero.GetComponentInChildren<SkeletonAnimation>().AnimationState.GetCurrent(0).Animation.Name;
        }

        [Fact]
        public void AFightRunsUntilANexusFallsAndEachSideEndsAsItsResult()
        {
            // Taken before the fight so the equality check below fails if the count grows while
            // the fight runs.
            int exceptions = Engine.ExceptionCount;
            var manager = TestGame.Battle(GameMode.ARAM_Campaign, new[] { HeroId.DragonKnight, HeroId.Gyro }, new[] { HeroId.Jug, HeroId.Enigma });
            var events = new List<EGameplayEvents>();
            manager.gameEvent += events.Add;
            var seen = new HashSet<HeroId>();
            var damaged = new HashSet<HeroId>();
            // At most 800 half-second steps, 400 simulated seconds, ending as soon as the game is
            // over. Heroes are sampled at every step because a dead hero is destroyed a few
            // seconds later and would otherwise never be seen.
            for (int i = 0; i < 800 && !GameplayManager.isGameOver; i++)
            {
                Engine.Wait(0.5f);
                foreach (var hero in Object.FindObjectsOfType<HeroController>())
                {
                    seen.Add(hero.heroId);
                    if (hero.CurrentHealth < hero.MaxHealth)
                    {
                        damaged.Add(hero.heroId);
                    }
                }
            }
            Assert.Equal(exceptions, Engine.ExceptionCount);
            Assert.True(GameplayManager.isGameOver);
            // xUnit's Subset takes the superset first, so this passes when all four heroes were
            // seen at some point; extra ids in seen are allowed.
            Assert.Subset(seen, new HashSet<HeroId> { HeroId.DragonKnight, HeroId.Gyro, HeroId.Jug, HeroId.Enigma });
            Assert.NotEmpty(damaged);
            // The last event decides the side: anything other than AllyWin counts as an ally loss,
            // and then the ally nexus must be the one at zero health.
            bool allyWon = events.Last() == EGameplayEvents.AllyWin;
            Assert.Equal(0, (allyWon ? EnemyManager.Instance.Nexus : AllyManager.Instance.Nexus).Health);
            // Only heroes still targetable are checked. A winner must be in its victory state with
            // its skeleton running; a loser must be in its die state with its skeleton disabled.
            foreach (var hero in Object.FindObjectsOfType<HeroController>().Where(hero => hero.IsTargetable))
            {
                bool winner = hero.isAlly == allyWon;
                Assert.Same(winner ? (object)hero.victoryState : hero.dieState, hero.currentState);
                Assert.Equal(winner, hero.GetComponentInChildren<SkeletonAnimation>().enabled);
            }
        }

        [Fact]
        public void AWonFightGivesItsRewardsTellsTheTowerAndTakesThePlayerBack()
        {
            int floor = 3;
            var events = new List<EGameplayEvents>();
            // Sets floor 3, a 120 campaign experience bonus and one win reward of item 101 worth
            // 2. It also gives the enemy nexus 100 health and no armour, so the lone Gyro can
            // break it inside the 60-second loop.
            TestGame.Battle(GameMode.DarkTower, new[] { HeroId.Gyro }, new HeroId[0], (parameters, ally, enemy) =>
            {
                parameters.FloorId = floor;
                parameters.ExpCampainBonus = 120;
                parameters.AddWinReward(new RewardAndGiftStruct { rewardID = 101, rewardValue = 2 });
                enemy.nexusData.BaseStats = new CharacterBaseStats { Health = 100, Armor = 0 };
            });
            GameplayManager.Instance.gameEvent += events.Add;
            var heroes = Singleton<HeroManager>.Instance;
            // Gyro is put in the hero roster and on the tower's boss team before the fight ends,
            // so GetHero can return him for the experience check at the end.
            heroes.AddHero(Singleton<DatabaseManager>.Instance.HeroDatabaseManager.GetHero(HeroId.Gyro));
            Singleton<DatabaseManager>.Instance.HeroDatabaseManager.SetHeroToBossTeam(TeamId.Tower, HeroId.Gyro);
            TestGame.Click(Spawner + "/heroButtons0/button");
            // The loop below needs the hero to reach and break the enemy nexus with no input.
            Hero(HeroId.Gyro).ChangeControlMode();
            for (int i = 0; i < 120 && !GameplayManager.isGameOver; i++)
            {
                Engine.Wait(0.5f);
            }
            // Exactly one event and it is AllyWin, so no other gameplay event may fire during this
            // fight.
            Assert.Equal(new[] { EGameplayEvents.AllyWin }, events);
            Assert.Same(Hero(HeroId.Gyro).victoryState, Hero(HeroId.Gyro).currentState);
            Assert.Equal(2, Singleton<InventoryManager>.Instance.GetItem(101).ItemValue);
            Assert.Equal(floor, Tower.Logic.TowerManager.Instance.UserData.CurrentFloorCleared);
            Assert.Equal(120, heroes.GetHero(HeroId.Gyro).HeroExp);
            // Four more seconds after the win, the active scene must be Main.
            Engine.Wait(4);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void AHeroAtZeroHealthDiesLeavesItsSideFadesAndIsDestroyed()
        {
            var hero = Summoned(HeroId.Jug);
            var stats = hero.GetComponent<HeroStatsManager>();
            // 100000 is far above the hero's health; the check below shows health stops at 0
            // rather than going negative.
            stats.GetDamaged(new SSkillDamages { value = 100000 });
            Assert.Equal(0, hero.CurrentHealth);
            Assert.False(hero.IsTargetable);
            Assert.Same(hero.dieState, hero.currentState);
            // Once dead, the hero is gone both from nearest-target lookups on the ally side and
            // from the ally army's list.
            Assert.Null(AllyManager.Instance.GetTheNearstTargetableHero(0));
            Assert.Empty(TestGame.Find<ArmyManager>("GameplayManager/allyArmy").ArmyHeroes);
            Engine.Wait(3.5f);
            // Unity's bool conversion of an Object is false once it is destroyed. At 3.5 s the
            // hero still exists with its skeleton alpha near 0 (checked to one decimal place); by
            // 4.1 s it is gone.
            Assert.True(hero);
            Assert.Equal(0, hero.GetComponentInChildren<SkeletonAnimation>().skeleton.Color.a, 1);
            Engine.Wait(0.6f);
            Assert.False(hero);
        }

        [Fact]
        public void HardEffectsHoldAHeroForTheirTimeAndAResistantHeroIgnoresThem()
        {
            var hero = Summoned(HeroId.Jug);
            var stats = hero.GetComponent<HeroStatsManager>();
            var anim = hero.GetComponentInChildren<SkeletonAnimation>();
            stats.GetBadEffect(new SBadEffect { effectType = EffectType.Stun, duration = 1 });
            Assert.Same(hero.stunState, hero.currentState);
            Assert.Equal("Stun", AnimationOf(hero));
            Engine.Wait(0.5f);
            // A second 1 s stun at t = 0.5 extends the hold: the hero is still stunned at t = 1.3,
            // past the first stun's end at 1.0, and idle by t = 1.6, after the second ends at 1.5.
            stats.GetBadEffect(new SBadEffect { effectType = EffectType.Stun, duration = 1 });
            Engine.Wait(0.8f);
            Assert.Same(hero.stunState, hero.currentState);
            Engine.Wait(0.3f);
            Assert.Same(hero.idleState, hero.currentState);

            // Freeze stops the skeleton animation itself instead of playing a clip, and it runs
            // again once the 1 s has passed.
            stats.GetBadEffect(new SBadEffect { effectType = EffectType.Freeze, duration = 1 });
            Assert.False(anim.enabled);
            Engine.Wait(1.1f);
            Assert.True(anim.enabled);

            // Charm plays the Victory clip and returns to Idle after its second.
            stats.GetBadEffect(new SBadEffect { effectType = EffectType.Charm, duration = 1 });
            Assert.Equal("Victory", AnimationOf(hero));
            Engine.Wait(1.1f);
            Assert.Equal("Idle", AnimationOf(hero));

            stats.GetBadEffect(new SBadEffect { effectType = EffectType.Silence, duration = 1 });
            Assert.True(stats.IsSkillLocked);
            Engine.Wait(1.1f);
            Assert.False(stats.IsSkillLocked);

            // An EffectResist buff of 1 for 5 s makes the next stun leave the hero idle.
            stats.GetBuffs(new SStatEffect { stat = ECharacterStat.EffectResist, value = 1, duration = 5 });
            stats.GetBadEffect(new SBadEffect { effectType = EffectType.Stun, duration = 1 });
            Assert.Same(hero.idleState, hero.currentState);
        }

        [Fact]
        public void KnockPullAndPushMoveTheHero()
        {
            var hero = Summoned(HeroId.Jug);
            var stats = hero.GetComponent<HeroStatsManager>();
            var model = hero.GetComponentInChildren<SkeletonAnimation>().transform;
            // The knock lifts the skeleton's transform, not the hero's root. It is about 1 unit up
            // at half time with the hero stunned, and exactly back at 0 and idle after the 1 s
            // duration.
            stats.GetKnocked(new SKnockEffect { v0 = 4, duration = 1 });
            Engine.Wait(0.5f);
            Assert.Equal(1, model.localPosition.y, 1);
            Assert.Same(hero.stunState, hero.currentState);
            Engine.Wait(0.6f);
            Assert.Equal(0, model.localPosition.y);
            Assert.Same(hero.idleState, hero.currentState);

            float start = hero.GetXPosition();
            // The pull aims at start + 5 but stops deltaX short of it: 5 - 2 = 3, checked to three
            // decimal places.
            stats.GetPulled(new SPullEffect { desPosition = new Vector3(start + 5, 0, 0), speed = 10, deltaX = 2 });
            Engine.Wait(1);
            Assert.Equal(start + 3, hero.GetXPosition(), 3);

            // The push point lies to the right, so the hero is driven left from start + 3 by more
            // than 1 unit.
            stats.GetPushed(new SPushEffect { pushPoint = new Vector3(start + 10, 0, 0), speed = 10, pushTime = 0.5f });
            Engine.Wait(1);
            Assert.True(hero.GetXPosition() < start + 3 - 1);
        }

        [Fact]
        public void APushCoversItsOwnDistanceWhateverTheHerosMoveSpeed()
        {
            var hero = Summoned(HeroId.Jug);
            float start = hero.GetXPosition();
            // The push point is to the right, so the distance covered is measured as start minus
            // the new position.
            hero.GetComponent<HeroStatsManager>().GetPushed(new SPushEffect { pushPoint = new Vector3(start + 10, 0, 0), speed = 10, pushTime = 0.5f });
            Engine.Wait(1);
            // Speed 10 slowing to 0 over 0.5 s: 2.5 units, give or take a frame.
            Assert.InRange(start - hero.GetXPosition(), 2.2f, 2.9f);
        }

        [Fact]
        public void AManualHeroFollowsTheJoystickAndAnAutoHeroFindsItsTarget()
        {
            var hero = Summoned(HeroId.Jug);
            float start = hero.GetXPosition();
            // A -1 joystick value walks the hero left and turns it to face left.
            hero.OnJoystickMove(-1);
            Engine.Wait(1);
            Assert.True(hero.GetXPosition() < start - 1);
            Assert.True(hero.Direction < 0);
            // After touch-up, one frame settles the stop; the position must then hold exactly for
            // half a second.
            hero.OnJoystickTouchUp();
            Engine.Frame();
            float stopped = hero.GetXPosition();
            Engine.Wait(0.5f);
            Assert.Equal(stopped, hero.GetXPosition());
            hero.OnPointerDownRight();
            Engine.Wait(1);
            Assert.True(hero.GetXPosition() > stopped + 1);
            hero.OnPointerUpRight();

            // In auto mode the hero picks the enemy nexus transform as its accost target and walks
            // toward it, more than 2 units right of where it stopped.
            hero.ToAutoMode();
            Engine.Wait(1);
            Assert.Same(EnemyManager.Instance.Nexus.Trans, hero.accostState.targetToAccost);
            Assert.True(hero.GetXPosition() > stopped + 2);
        }

        [Fact]
        public void SummoningKeepsTheCooldownTheCapAndTheDeathCooldownAndStopsAtTheEnd()
        {
            var allies = new[] { HeroId.DragonKnight, HeroId.Gyro, HeroId.Jug };
            // Caps alive heroes at 2, so the third ally has to wait for a slot.
            TestGame.Battle(GameMode.DarkTower, allies, new HeroId[0], (parameters, ally, enemy) => parameters.maxAliveHero = 2);
            var spawner = TestGame.Find<HeroSpawnManager>(Spawner);
            string Button(int index) => Spawner + "/heroButtons" + index;
            TestGame.Click(Button(0) + "/button");
            Assert.False(TestGame.Find<UnityEngine.UI.Button>(Button(1) + "/button").interactable);
            // Summoning the first hero puts the other buttons on cooldown; the second shows 5, so
            // the 5.1 s wait clears it.
            Assert.Equal("5", TestGame.Find<UnityEngine.UI.Text>(Button(1) + "/textCooldown").text);
            Engine.Wait(5.1f);
            TestGame.Click(Button(1) + "/button");
            // Two alive heroes fill the cap, so Jug is Pending and its button shows the pending
            // mark.
            Assert.Equal(2, TestGame.Find<ArmyManager>("GameplayManager/allyArmy").ArmyHeroes.Count);
            Assert.Equal(HeroStatus.Pending, spawner.heroStatus[HeroId.Jug].status);
            Assert.True(TestGame.Find(Button(2) + "/pendingMark").activeSelf);

            Engine.Wait(6);
            // Six seconds on, Jug's updated death cooldown reads 25.
            Assert.Equal(25, spawner.heroStatus[HeroId.Jug].updatedDeadCooldown);
            // Killing Gyro frees a slot, so Jug becomes Available while Gyro turns Dead.
            Hero(HeroId.Gyro).GetComponent<HeroStatsManager>().GetDamaged(new SSkillDamages { value = 100000 });
            Assert.Equal(HeroStatus.Available, spawner.heroStatus[HeroId.Jug].status);
            Assert.Equal(HeroStatus.Dead, spawner.heroStatus[HeroId.Gyro].status);
            // Gyro is still Dead at 24 s and Available by 25.1 s, so his death cooldown ends
            // between those times.
            Engine.Wait(24);
            Assert.Equal(HeroStatus.Dead, spawner.heroStatus[HeroId.Gyro].status);
            Engine.Wait(1.1f);
            Assert.Equal(HeroStatus.Available, spawner.heroStatus[HeroId.Gyro].status);

            // Breaking the enemy nexus ends the game, after which invoking Jug leaves him
            // Available instead of summoning him.
            EnemyManager.Instance.Nexus.GetDamageOnHealthRate(1);
            spawner.InvokeHero(HeroId.Jug);
            Assert.Equal(HeroStatus.Available, spawner.heroStatus[HeroId.Jug].status);
        }

        [Fact]
        public void JarvansSwingAddsHisPassiveBonusFromTheTargetsHealthThenWaitsItsCooldown()
        {
            var hero = Summoned(HeroId.DragonKnight);
            var attack = hero.GetComponentInChildren<JarvanNormalAttack>();
            var passive = hero.GetComponentInChildren<JarvanPassive>();
            var nexus = EnemyManager.Instance.Nexus;
            attack.OnTriggerSkill();
            // Triggering the swing uses up the passive, so it is inactive straight away.
            Assert.False(passive.IsActive);
            int before = nexus.Health;
            attack.AffectOnTarget(nexus);
            // The swing's 50 lands first, so the bonus reads the health rate after it: 2950 / 3000 * 100 * 0.3 through armour 20.
            Assert.Equal(50 + 24, before - nexus.Health);
            // The passive comes back between 4.9 and 5.1 s after the swing.
            Engine.Wait(4.9f);
            Assert.False(passive.IsActive);
            Engine.Wait(0.2f);
            Assert.True(passive.IsActive);
        }

        [Fact]
        public void EveryFourthGyrocopterShotFiresTheMiniRocket()
        {
            var hero = Summoned(HeroId.Gyro);
            var attack = hero.GetComponentInChildren<GyrocopterNormalAttack>();
            // Returns the first body found among HorizontalMoveVelocity objects whose x velocity
            // isn't 0, or null when none is moving.
            Rigidbody2D Flying() => Object.FindObjectsOfType<HorizontalMoveVelocity>()
                .Select(rocket => rocket.GetComponent<Rigidbody2D>()).FirstOrDefault(body => body.velocity.x != 0);
            // The first three shots launch no moving rocket; the fourth, below, launches one
            // moving right at 30.
            for (int shot = 0; shot < 3; shot++)
            {
                attack.ActivateTheFirstAffecter();
                Engine.Frame();
                Assert.Null(Flying());
            }
            attack.ActivateTheFirstAffecter();
            Engine.Frame();
            Assert.Equal(30, Flying().velocity.x);
        }

        [Fact]
        public void TheNexusShowsItsSideAndLevelAndFallsInRuins()
        {
            // With the ally nexus level set to 1, the ally sprite is allyNexusSprite2, while the
            // enemy keeps its plain sprite.
            TestGame.Battle(GameMode.DarkTower, new[] { HeroId.Gyro }, new HeroId[0], (parameters, ally, enemy) => ally.nexusData.NexusLevel = 1);
            var allyNexus = (Nexus)AllyManager.Instance.Nexus;
            var enemyNexus = (Nexus)EnemyManager.Instance.Nexus;
            Assert.Equal("allyNexusSprite2", Field<SpriteRenderer>(allyNexus, "spriteVisual").sprite.name);
            Assert.Equal("enemyNexusSprite", Field<SpriteRenderer>(enemyNexus, "spriteVisual").sprite.name);
            Assert.True(enemyNexus.IsTargetable);
            enemyNexus.GetDamageOnHealthRate(1);
            Assert.Equal("enemyNexusDeadSprite", Field<SpriteRenderer>(enemyNexus, "spriteVisual").sprite.name);
            // When the nexus falls, a transform appears exactly 3 units above it; Unity's Vector3
            // equality allows a tiny tolerance.
            Assert.Contains(Object.FindObjectsOfType<Transform>(), item => item.position == enemyNexus.Trans.position + Vector3.up * 3);
            Assert.True(GameplayManager.isGameOver);

            // A NexusController on a bare object, given its box2D field, registers that collider
            // as a receiver within one frame and starts at a health rate of 1.
            var tower = new GameObject("Tower");
            var box = tower.AddComponent<BoxCollider2D>();
            var controller = tower.AddComponent<NexusController>();
            TestGame.SetField(controller, "box2D", box);
            Engine.Frame();
            Assert.Same(controller, ColliderDictionary.GetReceiver(box));
            Assert.Equal(1, controller.GetHealthRate());
        }

        [Fact]
        public void FloatingTextsShowEachKindOfHit()
        {
            var hero = Summoned(HeroId.Jug);
            var stats = hero.GetComponent<HeroStatsManager>();
            // A crit rate of 0 keeps the plain hit from turning into a crit by chance.
            TestGame.SetField(stats, "critRate", 0f);
            // Applies the hit, then reads the TextMesh of the last floating text FindObjectsOfType
            // returns; a character size above 0.1 is reported as big.
            string Shown(System.Action hit)
            {
                hit();
                var text = Object.FindObjectsOfType<TextMeshEffect>().Last().GetComponentInChildren<TextMesh>();
                return text.text + (text.characterSize > 0.1f ? " big" : "");
            }
            // Mirrors the armour reduction with truncation: with armour 25, for example, 99
            // becomes 9900 / 125 = 79.2, shown as 79.
            int Taken(float value) => (int)(value * 100 / (100 + stats.Armor));
            Assert.Equal(Taken(99).ToString(), Shown(() => stats.GetDamaged(new SSkillDamages { value = 99 })));
            // Crit damage 2 doubles 99 to 198 before armour; the text gets a "!" prefix and the
            // big size.
            Assert.Equal("!" + Taken(198) + " big", Shown(() => stats.GetDamaged(new SSkillDamages { value = 99, critRate = 1, critDamage = 2 })));
            // Damage over time is prefixed with "-", and a health buff shows "+" with its raw
            // value, without armour.
            Assert.Equal("-" + Taken(30), Shown(() => stats.GetDamaged(new SSkillDamages { value = 30, isOverTime = true })));
            Assert.Equal("+40", Shown(() => stats.GetBuffs(new SStatEffect { stat = ECharacterStat.Health, value = 40 })));
            // An evasion rate of 1 makes every hit a Miss, and health stays the same.
            TestGame.SetField(stats, "evasionRate", 1f);
            int health = hero.CurrentHealth;
            Assert.Equal("Miss", Shown(() => stats.GetDamaged(new SSkillDamages { value = 99 })));
            Assert.Equal(health, hero.CurrentHealth);
            // Every floating text is gone within 1.1 s.
            Engine.Wait(1.1f);
            Assert.Empty(Object.FindObjectsOfType<TextMeshEffect>());
        }

        [Fact]
        public void SpineRelayRenderOrderHelpersHealthBarsAndItemSkills()
        {
            var hero = Summoned(HeroId.Jug);
            // An ally shows only its ally health bar.
            Assert.True(TestGame.Find(hero.name + "/AllyHealthBar").activeSelf);
            Assert.False(TestGame.Find(hero.name + "/EnemyHealthBar").activeSelf);
            // The item skill is created as a direct child of the hero.
            hero.GetComponent<HeroComponents>().AddSkillItem(new SSkillItem { skillName = "Lifesteal", skillLevel = 2 });
            Assert.Same(hero.transform, hero.GetComponentInChildren<ItemSkill>().transform.parent);

            var fx = new GameObject("Fx");
            fx.AddComponent<SkeletonAnimation>();
            var relay = fx.AddComponent<SpineEffectAnimationEventTrigger>();
            var heard = new List<string>();
            foreach (var name in new[] { "eventName1", "eventName2", "eventName3" })
            {
                Field<UnityEvent>(relay, name).AddListener(() => heard.Add(name));
            }
            // After Init and SetAnimation, all three relay events fire within a second, in this
            // order.
            relay.Init();
            relay.SetAnimation("animation");
            Engine.Wait(1);
            Assert.Equal(new[] { "eventName1", "eventName2", "eventName3" }, heard);

            var sprite = new GameObject("Shadow");
            // The object is kept inactive while its height and offsetLayer are set, so both are in
            // place when it activates; at y 1.5 with offset 5 the order is -145.
            sprite.SetActive(false);
            sprite.transform.position = new Vector3(0, 1.5f, 0);
            var updater = sprite.AddComponent<SpriteLayerUpdater>();
            TestGame.SetField(updater, "offsetLayer", 5);
            sprite.SetActive(true);
            Assert.Equal(-145, sprite.GetComponentInChildren<SpriteRenderer>().sortingOrder);

            // The trail's layer name and order are set on its renderer after one frame.
            var trail = new GameObject("Trail").AddComponent<TrailRendererLayerSetter>();
            TestGame.SetField(trail, "layerName", "Effect");
            TestGame.SetField(trail, "orderInLayer", 7);
            Engine.Frame();
            var renderer = Field<TrailRenderer>(trail, "trailRenderer");
            Assert.Equal("Effect", renderer.sortingLayerName);
            Assert.Equal(7, renderer.sortingOrder);

            // Activating the setter brings the skeleton's alpha back from 0 to 1.
            var ghost = new GameObject("Ghost");
            ghost.SetActive(false);
            var setter = ghost.AddComponent<TranparentSpineSetter>();
            var skeleton = Field<SkeletonAnimator>(setter, "spineMecanim").skeleton;
            skeleton.Color = new Color(1, 1, 1, 0);
            ghost.SetActive(true);
            Assert.Equal(1, skeleton.Color.a, 3);
        }
    }
}
