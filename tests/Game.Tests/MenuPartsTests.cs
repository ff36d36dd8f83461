/*
 * Covers smaller menu pieces: the support popup's gift code request, the avatar picker, panels
 * made from resources, scene loading with a back stack, and layout helpers for tabs, costs, grids
 * and scrolling text. Each component is added to a bare GameObject, and TestGame.Find reaches the
 * children it creates by path. FreeLoopbackUrl gives the gift code test a local address whose port
 * has no listener until the test starts its server.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Assets.Scripts.Common.UI;
using BossSystem.Data;
using Common.UI;
using Common.UI.Popup;
using Common.Utilities;
using CommonComponents.Managers;
using GameEvent.Events;
using MainMenu;
using PlayerData;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MenuPartsTests
    {
        public MenuPartsTests()
        {
            TestGame.Menu();
        }

        /// <summary>
        /// Binding to port 0 on loopback makes the OS pick a free port. The port is read from the
        /// bound endpoint, and the listener is stopped so the port can be used again.
        /// </summary>
        internal static string FreeLoopbackUrl()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port;
        }

        [Fact]
        public void AGiftCodeGoesToTheServerAndAGoodOnePassesItsBonusOn()
        {
            var popup = new GameObject("Support").AddComponent<PopupSupportGetFCMId>();
            var field = TestGame.Find<InputField>("Support/fcmIdField");
            var noti = TestGame.Find<Text>("Support/noti");
            int gems = Singleton<PlayerManager>.Instance.GetValue(PlayerResourceType.Gem);

            // With no server URL set, the wait text shows first. On the next frame it is replaced
            // by a host resolution message.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            field.Type("WELCOME");
            popup.SubmitGiftCode();
            Assert.Equal("Please wait...", noti.text);
            Engine.Frame();
            Assert.Equal("Cannot resolve destination host", noti.text);

            Environment.SetEnvironmentVariable("GAME_SERVER_URL", FreeLoopbackUrl());
            // The server is only started after the variable holds the loopback address, and it
            // must report success.
            Assert.True(GameServerStandIn.GameServer.StartFromSetting());
            field.Type("NOPE");
            popup.SubmitGiftCode();
            Engine.Frame();
            Assert.Equal("The gift code is not valid", noti.text);
            field.Type("WELCOME");
            popup.SubmitGiftCode();
            Engine.Frame();
            // A valid code clears the field, adds 100 gems, and empties the notice after about two
            // seconds.
            Assert.Equal("The gift has been sent to you", noti.text);
            Assert.Equal("", field.text);
            Assert.Equal(gems + 100, Singleton<PlayerManager>.Instance.GetValue(PlayerResourceType.Gem));
            Engine.Wait(2.1f);
            Assert.Equal("", noti.text);

            popup.ShowUserID();
            // The user id line wraps the user id in angle brackets.
            Assert.Equal("User ID: <" + GameSingleton.Instance.AuthenticationManager.FirebaseUserID + ">", TestGame.Find<Text>("Support/fieldUserID").text);
            field.Type("ABC");
            popup.Coppy();
            // Coppy puts the field's current text on the clipboard.
            Assert.Equal("ABC", UniClipboard.GetText());
        }

        [Fact]
        public void TheChosenAvatarIsKeptAndSentToTheCloudData()
        {
            var panel = new GameObject("Avatars").AddComponent<AvatarPanelController>();
            var grid = TestGame.Find("Avatars/collectionView").transform.rectTransform();
            // The grid builds eight avatar entries, is 250 high, and highlights the first entry.
            Assert.Equal(8, grid.childCount);
            Assert.Equal(250, grid.sizeDelta.y);
            Assert.Contains(grid.GetChild(0).GetComponentsInChildren<RectTransform>(), t => t.name == "highlight");

            // Pressing the fourth entry's button picks avatar id 3. UpdateAvatar writes it into
            // the cloud user profile and hides the panel.
            grid.GetChild(3).GetComponent<AvatarElementButton>().transform.Find("button").GetComponent<Button>().onClick.Invoke();
            panel.UpdateAvatar();

            Assert.Equal(3, GameSingleton.Instance.CloudDataManager.UserProfile.avatarId);
            Assert.False(panel.gameObject.activeSelf);
        }

        [Fact]
        public void APanelIsMadeFromResourcesUnderTheMainCanvas()
        {
            var handler = new GameObject("Settings").AddComponent<PanelUIHandler>();

            handler.OpenPanel();

            // The opened panel is the last child of the main canvas. It is a SettingPanel clone
            // with unit scale, active in the hierarchy, and with its own sorting.
            var panel = GameMainCanvas.Instance.GetChild(GameMainCanvas.Instance.childCount - 1);
            Assert.Equal("SettingPanel(Clone)", panel.name);
            Assert.Equal(Vector3.one, panel.localScale);
            Assert.True(panel.gameObject.activeInHierarchy);
            Assert.True(panel.GetComponent<Canvas>().overrideSorting);
        }

        [Fact]
        public void ScenesLoadWithABackStackAndKeepTheBossAndMap()
        {
            var stack = StackSceneManager.Instance;
            stack.BossTypeSelected = BossType.WorldBoss;
            stack.MapScreenInfo = new MapScreenInfoStruct(2, 7);
            // The test registers which component types the roots of each scene carry, for Fight
            // and for the current menu scene.
            SceneManager.SceneRoots["Fight"] = new[] { typeof(Common.UI.TabManager) };
            string menuScene = SceneManager.GetActiveScene().name;
            SceneManager.SceneRoots[menuScene] = new[] { typeof(MainMenuManager), typeof(ScreenCoverManager), typeof(LoadingScreen), typeof(PopupManager) };

            // After 0.3 seconds the menu scene is still active. By 0.8 seconds the Fight scene is
            // active, and no menu manager is left.
            stack.LoadScene("Fight", true, true, null, 0.5f);
            Engine.Wait(0.3f);
            Assert.Equal(menuScene, SceneManager.GetActiveScene().name);
            Engine.Wait(0.5f);
            Assert.Equal("Fight", SceneManager.GetActiveScene().name);
            Assert.Null(UnityEngine.Object.FindObjectOfType<MainMenuManager>());

            // BackPress returns to the menu scene and brings its manager back. The boss type and
            // map info set before the load are still there. ClearMapScreenInfo then resets the
            // stage id to -1.
            stack.BackPress();
            Engine.Wait(0.2f);
            Assert.Equal(menuScene, SceneManager.GetActiveScene().name);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<MainMenuManager>());
            Assert.Equal(BossType.WorldBoss, StackSceneManager.Instance.BossTypeSelected);
            Assert.Equal(7, StackSceneManager.Instance.MapScreenInfo.MapId);
            stack.ClearMapScreenInfo();
            Assert.Equal(-1, stack.MapScreenInfo.StageId);
        }

        [Fact]
        public void TabsCostsGridsAndTextsFitTheirContent()
        {
            var tabs = new GameObject("Tabs").AddComponent<TabManager>();
            int opened = 0;
            tabs.SetCallBack(2, () => opened++);
            tabs.SetTabActive(2);
            // Tab 9 has no callback set here, and activating it does not run tab 2's callback
            // again, so that callback ran once.
            tabs.SetTabActive(9);
            Assert.Equal(1, opened);
            Assert.True(TestGame.Find<Toggle>("Tabs/_tabContainer/tab2").isOn);
            int added = 0;
            // A callback added to tab 3 runs once when tab 3 opens and does not run when switching
            // back to tab 2.
            tabs.AddCallBack(3, () => added++);
            tabs.SetTabActive(3);
            tabs.SetTabActive(2);
            Assert.Equal(1, added);

            Singleton<PlayerManager>.Instance.SetResourceValue(PlayerResourceType.Gold, 500);
            var cost = new GameObject("Cost").AddComponent<ShowResourceValue>();
            cost.SetValue(new PlayerResourceWithValue { ResourceType = PlayerResourceType.Gold, Value = 1500 });
            // A cost of 1500 against 500 gold held shows red with a thousands separator. A cost of
            // 500 shows black.
            Assert.Equal("<color=red>1,500</color>", TestGame.Find<Text>("Cost/resourceText").text);
            Assert.Equal("icon_195", TestGame.Find<Image>("Cost/resourceIcon").sprite.name);
            cost.SetValue(new PlayerResourceWithValue { ResourceType = PlayerResourceType.Gold, Value = 500 });
            Assert.Equal("<color=black>500</color>", TestGame.Find<Text>("Cost/resourceText").text);

            var parent = new GameObject("List").transform.rectTransform();
            parent.sizeDelta = new Vector2(300, 400);
            var grid = new GameObject("Grid", typeof(GridLayoutGroup));
            grid.transform.SetParent(parent);
            grid.AddComponent<UpdateGridSize>();
            Engine.Frame();
            // After a frame, the grid's cell width follows its parent's width of 300. The inactive
            // grid gets the same width when the private UpdateWidth is called through reflection.
            Assert.Equal(300, grid.GetComponent<GridLayoutGroup>().cellSize.x);
            var unplayed = new GameObject("Unplayed", typeof(GridLayoutGroup));
            unplayed.SetActive(false);
            unplayed.transform.SetParent(parent);
            var sizer = unplayed.AddComponent<UpdateGridSize>();
            typeof(UpdateGridSize).GetMethod("UpdateWidth", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(sizer, null);
            Assert.Equal(300, unplayed.GetComponent<GridLayoutGroup>().cellSize.x);

            var text = new GameObject("Scroll").AddComponent<UpdateSizeTextScroll>();
            var content = TestGame.Find<Text>("Scroll/_textContent");
            content.fontSize = 20;
            content.text = "a\nb\nc\nd";
            text.UpdateHeight();
            // Four lines at font size 20 give a height of 80. One line gives 50, not 20.
            Assert.Equal(80, text.transform.rectTransform().sizeDelta.y);
            content.text = "a";
            text.UpdateHeight();
            Assert.Equal(50, text.transform.rectTransform().sizeDelta.y);
        }
    }
}
