/*
 * Exercises hero features on the booted menu: the skill popup and skill upgrades, spell unlocks,
 * star power-ups, the team card, the hero changer and the skill database. OwnedHero puts a hero
 * into HeroManager with a chosen star and level and zeroed skills. The constructor resets gold to
 * 1000, so each cost is read off a known balance. UI is reached through scene paths under
 * PopupManager or on objects built in the test. Events are captured with TestGame.Dispatched or
 * Received before the action that fires them.
 */
using System.Collections.Generic;
using Assets.Scripts.Common.UI.SetupTeam;
using Common.UI.Popup;
using Common.Utilities;
using Database;
using GameEvent;
using GameEvent.Events;
using GameEvent.Events.Hero;
using GameEvent.Events.Popup;
using GameEvent.Events.Spell;
using Gameplay;
using Hero.Data;
using Hero.Manager;
using Hero.Models;
using Managers.Inventory;
using PlayerData;
using Popup;
using SkillSystem.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class HeroTests
    {
        private readonly PlayerManager _player;
        private readonly HeroManager _heroes;

        public HeroTests()
        {
            TestGame.Menu();
            _player = Singleton<PlayerManager>.Instance;
            _heroes = Singleton<HeroManager>.Instance;
            _player.SetResourceValue(PlayerResourceType.Gold, 1000);
        }

        /// <summary>
        /// Adds the hero from the database only when it is missing, then overwrites its star, level
        /// and all four skill levels. That way, state left by other tests does not leak in.
        /// </summary>
        private BaseHero OwnedHero(HeroId id, int star, int level)
        {
            if (!_heroes.IsContainHero(id))
            {
                _heroes.AddHero(Singleton<DatabaseManager>.Instance.HeroDatabaseManager.GetHero(id));
            }
            var hero = _heroes.GetHero(id);
            hero.HeroStar = star;
            hero.HeroLevel = level;
            hero.SkillLevels = new List<int> { 0, 0, 0, 0 };
            return hero;
        }

        private static string Text(string path) => TestGame.Find<Text>("PopupManager/heroSkillPopup/" + path).text;

        [Fact]
        public void TheSkillPopupShowsTheSkillDataAndCyclesThroughFourSkills()
        {
            OwnedHero(HeroId.Jug, 2, 10);
            var popup = TestGame.Find<PopupManager>("PopupManager");

            // The popup opens at the given skill index, showing that skill's name, type, icon and
            // attribute rows.
            popup.ShowHeroSkill(HeroId.Jug, 2);
            Engine.Frame();
            Assert.Equal("Blade Dance", Text("_textSkillName"));
            Assert.Equal("Passive", Text("textSkillType"));
            Assert.Equal("Max level : 60", Text("_textLevelMax"));
            Assert.Equal("skill_Jug_2", TestGame.Find<Image>("PopupManager/heroSkillPopup/_iconSkill").sprite.name);
            Assert.Equal("Critical chance", Text("_skillAttributeContainer/prefabSkillRow/_textAttribute"));
            Assert.Equal("20.2", Text("_skillAttributeContainer/prefabSkillRow/_textAttributeNextLevel"));

            // The popup text updates as soon as each next or previous click lands, with no frame
            // wait.
            TestGame.Click("PopupManager/heroSkillPopup/nextSkill");
            Assert.Equal("Omnislash", Text("_textSkillName"));
            TestGame.Click("PopupManager/heroSkillPopup/nextSkill");
            Assert.Equal("Blade Fury", Text("_textSkillName"));
            TestGame.Click("PopupManager/heroSkillPopup/preSkill");
            Assert.Equal("Omnislash", Text("_textSkillName"));
        }

        [Fact]
        public void SkillsRiseForTheirGoldOneLevelOrToTheMaxAndNotWithoutIt()
        {
            var hero = OwnedHero(HeroId.Jug, 1, 10);
            var outOf = TestGame.Dispatched<OpenPopupOutOfResource>();
            TestGame.Find<PopupManager>("PopupManager").ShowHeroSkill(HeroId.Jug, 0);

            // A single upgrade costs 100 here: level 0 becomes 1 and gold goes from 1000 to 900.
            // The label shows "Level 2" because it counts from 1.
            TestGame.Click("PopupManager/heroSkillPopup/_btnUpgrade");
            Assert.Equal(1, hero.SkillLevels[0]);
            Assert.Equal(900, _player.GetValue(PlayerResourceType.Gold));
            Assert.Equal("Level 2", Text("_textCurrentLevel"));

            // For this star 1 hero the max is level 6, and reaching it from 1 spends 800 more,
            // leaving 100.
            _heroes.UpgradeSkillToMax(HeroId.Jug, 0);
            Assert.Equal(6, hero.SkillLevels[0]);
            Assert.Equal(100, _player.GetValue(PlayerResourceType.Gold));

            // One more upgrade with 100 gold left is refused and the level stays 6. A single
            // out-of-resource event for gold is expected, and no earlier upgrade dispatched one.
            _heroes.UpgradeSkill(HeroId.Jug, 0);
            Assert.Equal(6, hero.SkillLevels[0]);
            Assert.Equal(PlayerResourceType.Gold, Assert.Single(outOf).ResourceType);
        }

        [Fact]
        public void UnlockingASpellSpendsItsCostSetsItsBitAndTellsTheListeners()
        {
            var unlocked = TestGame.Dispatched<UnlockSpellEvent>();
            var popup = new GameObject("Spell").AddComponent<PopupUnlockSpell>();
            _player.SetResourceValue(PlayerResourceType.Gem, 100);

            // Freeze costs 80 gems, so 100 leaves 20. The unlock sets its bit, dispatches
            // UnlockSpellEvent and hides the popup.
            popup.Refresh(SpellType.Freeze);
            Assert.Equal("80", TestGame.Find<Text>("Spell/resourceValueText").text);
            Assert.Equal("spell_icon_Freeze", TestGame.Find<Image>("Spell/spellIcon").sprite.name);
            TestGame.Click("Spell/btnUnlock");
            Assert.Equal(20, _player.GetValue(PlayerResourceType.Gem));
            Assert.True(_player.IsSpellUnlock(SpellType.Freeze));
            Assert.Equal(SpellType.Freeze, Assert.Single(unlocked).SpellType);
            Assert.False(popup.gameObject.activeSelf);

            // The popup is reactivated because the successful unlock hid it. Fireball with only 20
            // gems must stay locked and spend nothing.
            popup.gameObject.SetActive(true);
            popup.Refresh(SpellType.Fireball);
            TestGame.Click("Spell/btnUnlock");
            Assert.False(_player.IsSpellUnlock(SpellType.Fireball));
            Assert.Equal(20, _player.GetValue(PlayerResourceType.Gem));
        }

        [Fact]
        public void AMaxLevelHeroGainsAStarForItsCostsAndFragments()
        {
            var hero = OwnedHero(HeroId.Lina, 3, 30);
            var upgraded = TestGame.Dispatched<HeroUpgradeEvent>();
            var messages = TestGame.Received<OpenMessagePopupEvent>();
            _player.SetResourceValue(PlayerResourceType.Gold, 5000);
            _player.SetResourceValue(PlayerResourceType.Gem, 100);
            var popups = TestGame.Find<PopupManager>("PopupManager");

            // With 5000 gold and 100 gems those costs show in black, while the 30 fragments show
            // in red because none are owned. The next-star icon uses the star 4 background.
            popups.ShowHeroPowerUp(HeroId.Lina);
            Assert.Equal("<color=black>3,000</color>", TestGame.Find<Text>("PopupManager/popupHeroPowerUp/goldValue/resourceText").text);
            Assert.Equal("<color=black>50</color>", TestGame.Find<Text>("PopupManager/popupHeroPowerUp/gemValue/resourceText").text);
            Assert.Equal("<color=red>30</color>", TestGame.Find<Text>("PopupManager/popupHeroPowerUp/heroFragmentValue/resourceText").text);
            Assert.Equal("hero_bg_star4", TestGame.Find<Image>("PopupManager/popupHeroPowerUp/nextStarHeroIcon/iconBg").sprite.name);

            // Without fragments the power-up is refused with a message and the star stays 3.
            TestGame.Click("PopupManager/popupHeroPowerUp/btnPowerUp");
            Assert.Contains(messages, m => m.Message == "Need more Hero Fragment");
            Assert.Equal(3, hero.HeroStar);

            // With 30 units of item 6011 the power-up succeeds: star 4, level reset to 1, gold
            // 5000 − 3000 = 2000 and one HeroUpgradeEvent.
            Singleton<InventoryManager>.Instance.AddItem(6011, 30);
            popups.ShowHeroPowerUp(HeroId.Lina);
            TestGame.Click("PopupManager/popupHeroPowerUp/btnPowerUp");
            Assert.Equal(4, hero.HeroStar);
            Assert.Equal(1, hero.HeroLevel);
            Assert.Equal(2000, _player.GetValue(PlayerResourceType.Gold));
            Assert.Equal(HeroId.Lina, Assert.Single(upgraded).HeroId);

            // Back at level 1, the button is expected to be disabled.
            popups.ShowHeroPowerUp(HeroId.Lina);
            Assert.False(TestGame.Find<Button>("PopupManager/popupHeroPowerUp/btnPowerUp").interactable);
        }

        [Fact]
        public void APowerUpPopupRefreshedBeforeItsAwakeStillShowsTheCost()
        {
            OwnedHero(HeroId.Lina, 3, 30);
            _player.SetResourceValue(PlayerResourceType.Gold, 5000);
            _player.SetResourceValue(PlayerResourceType.Gem, 100);
            var holder = new GameObject("PowerUp");
            // The holder is inactive, so Awake has not run when Refresh is called; the button must
            // still end up interactable.
            holder.SetActive(false);

            holder.AddComponent<PopupHeroPowerUp>().Refresh(HeroId.Lina);
            Assert.True(TestGame.Find<Button>("PowerUp/btnPowerUp").interactable);
        }

        [Fact]
        public void EveryHeroOfTheChestsAndRecipesOpensItsSkillPopup()
        {
            // Gathers the heroes of all craft recipes and of every summon box tier, where entries
            // with ItemId −1 carry a HeroId. The set drops duplicates and must hold 3 heroes.
            var heroes = new HashSet<HeroId>(Singleton<DatabaseManager>.Instance.CraftSystemDbManager.HeroReceipts.Keys);
            foreach (var box in TestGame.Find("MainMenuManager/summonCanvas").GetComponentsInChildren<LuckySummon.SummonBox>(true))
            {
                foreach (var list in new[] { box.SummonBoxData.NormalList, box.SummonBoxData.RareList, box.SummonBoxData.LegendList })
                {
                    list.ItemList.FindAll(item => item.ItemId == -1).ForEach(item => heroes.Add(item.HeroId));
                }
            }

            Assert.Equal(3, heroes.Count);
            foreach (var hero in heroes)
            {
                TestGame.Find<PopupManager>("PopupManager").ShowHeroSkill(hero, 3);
                // The expected icon name is built from the enum name, so each hero needs a sprite
                // named after it for skill index 3.
                Assert.Equal("skill_" + hero + "_3", TestGame.Find<Image>("PopupManager/heroSkillPopup/_iconSkill").sprite.name);
                Assert.NotEqual("", Text("_skillAttributeContainer/prefabSkillRow/_textAttributeCurrentLevel"));
            }
        }

        [Fact]
        public void SkillDataGivesEachSkillByLevelWithItsText()
        {
            // SkillSetDatabase is built directly, without the menu scene.
            var skills = new SkillSetDatabase();

            var skill = skills.GetSkillData(HeroId.Axe, 3, 10);
            Assert.Equal("400", skill.SkillData["Kill threshold"]);
            // GetAttribute lists attribute names, each with a colon and newline. GetSkillValues
            // starts with "Level 10" and lists the values one per line.
            Assert.Equal("\nKill threshold:\nDamage:\n", skill.GetAttribute());
            Assert.Equal("Level 10\n400\n350\n", skill.GetSkillValues(10));
            Assert.Equal("skill_axe_2", skills.GetSkillTextData(HeroId.Axe, 2).Name);
            // A hero and skill with no data give null instead of throwing.
            Assert.Null(skills.GetSkillData(HeroId.Zeus, 0, 1));
        }

        [Fact]
        public void GyrocoptersFirstSkillReadsItsDataFromTheHerosFolder()
        {
            Assert.Equal("20", new SkillSetDatabase().GetSkillData(HeroId.Gyro, 0, 0).SkillData["Damage per rocket"]);
        }

        [Fact]
        public void TheTeamUpCardShowsAHeroInItsStarColour()
        {
            var card = new GameObject("Card").AddComponent<TeamupHeroVisual>();
            card.HeroData = new MinimalHeroData { id = HeroId.Axe, star = 2, level = 3 };

            card.SetActive(true);
            Assert.Equal("Axe", TestGame.Find<Text>("Card/_heroNameText").text);
            // A star 2 hero draws its name in pure green.
            Assert.Equal(new Color(0, 1, 0, 1), TestGame.Find<Text>("Card/_heroNameText").color);
            Assert.Equal("3", TestGame.Find<Text>("Card/_heroLevelText").text);
            Assert.Equal(0f, TestGame.Find<Image>("Card/_imageExp").fillAmount);
            Assert.Equal("idle", TestGame.Find<Spine.Unity.SkeletonGraphic>("Card/_heroSkeletonGraphic").AnimationState.GetCurrent(0).Animation.Name);

            card.SetActive(false);
            Assert.False(card.gameObject.activeSelf);
            // With HeroData cleared, SetActive(true) must leave the card hidden.
            card.HeroData = null;
            card.SetActive(true);
            Assert.False(card.gameObject.activeSelf);
        }

        [Fact]
        public void TheHeroChangerStepsFromZeroToTenAndTellsEverySet()
        {
            var heard = new List<int>();
            // The handler is removed again after the clicks, so this static event does not keep
            // feeding the list from later tests.
            HeroChanger.OnHeroChange += heard.Add;
            new GameObject("Changer").AddComponent<HeroChanger>();
            Engine.Frame();
            TestGame.Click("Changer/BtnPreHero");
            for (int i = 0; i < 12; i++)
            {
                TestGame.Click("Changer/BtnNextHero");
            }
            HeroChanger.OnHeroChange -= heard.Add;

            Assert.Equal("BaseHero : 10", TestGame.Find<Text>("Changer/TextHeroId").text);
            // The changer starts at 0 and sends one event at start and one per click, 1 + 1 + 12 =
            // 14. Previous at 0 stays 0, and ids stop at 10, so the last two next clicks both
            // report 10.
            Assert.Equal(14, heard.Count);
            Assert.Equal(new[] { 0, 0, 1 }, heard.GetRange(0, 3));
            Assert.Equal(10, heard[13]);
        }
    }
}
