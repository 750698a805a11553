/*
 * Drives the game from a fresh start to Home and checks what is on screen and what reaches disk.
 * Each test calls Harness.Reset first, so singletons and static event tables start empty, then
 * Harness.StartGame, and only after that inspects windows or clicks. Windows are found by walking
 * the UI root by name and active state. A click goes through the event system and is followed by a
 * short run of frames. Save files are read back by decrypting them from the folder that Reset
 * returned.
 */
using System.IO;
using BrickGame;
using BrickGame.Gun;
using UniFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 4: the start, the saves, Home and its windows.</summary>
    public class HomeTests
    {
        /// <summary>The open window's object at "Window/path", or null.</summary>
        private static GameObject Ui(string path)
        {
            // A split limit of 2 keeps everything after the first slash together, so
            // "HomeView/SafeArea/Button_Shop" gives the window "HomeView" and the child path
            // "SafeArea/Button_Shop" for Transform.Find.
            var parts = path.Split('/', 2);
            var root = GameModule.UI.Root;
            // Windows sit one level below the root's children, so the search is two levels deep
            // and returns the first active window of that name in child order; a missing child
            // path gives null through ?. instead of throwing.
            for (int l = 0; l < root.childCount; l++)
                foreach (Transform w in root.GetChild(l))
                    if (w.name == parts[0] && w.gameObject.activeInHierarchy)
                        return (parts.Length == 1 ? w : w.Find(parts[1]))?.gameObject;
            return null;
        }

        private static void Click(string path)
        {
            EventSystem.Click(Ui(path), Vector2.zero);
            // The 0.2 s of frames lets the click's handlers open or close windows before the
            // caller looks at the UI.
            EngineLoop.RunSeconds(0.2f);
        }

        /// <summary>
        /// Saves are encrypted on disk, so checks on their JSON text go through the same decryption
        /// helper.
        /// </summary>
        private static string Save(string dir, string file) => EncryptUtil.DecryptTextFromFile(Path.Combine(dir, file));

        [Fact]
        public void StartReachesHomeWithItsWindows()
        {
            Harness.Reset();
            var app = Harness.StartGame();
            Assert.Equal(GameState.Home, app.GameStateMachine.CurrentStateName);
            Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.NotNull(Ui("HomeView/SafeArea/Button_Shop"));
            Assert.NotNull(Ui("GunCollectionWindow/SafeArea/Button_GunAk"));
            Assert.Equal("Level.1", Ui("HomeView/SafeArea/Button_LevelEnter/Text (TMP)_Level").GetComponent<TMPro.TMP_Text>().text);
            Assert.Null(Ui("LoadingWindow"));
        }

        [Fact]
        public void SavesAreWrittenReadBackAndABrokenFileFallsBack()
        {
            string dir = Harness.Reset();
            Harness.StartGame();
            // No user save is expected right after start, and one is expected after 30 seconds of
            // run time.
            Assert.False(File.Exists(Path.Combine(dir, "UserData.data")));
            EngineLoop.RunSeconds(30f);
            Assert.Contains("\"loginCount\":1", Save(dir, "UserData.data"));
            // Corrupting the battle save before the second launch checks that loading falls back
            // to a new record at main level 1 instead of breaking the start.
            File.WriteAllText(Path.Combine(dir, "BattleData.data"), "not a save file!");

            // Reusing the folder keeps the files, so this start reads them again, and loginCount
            // is expected to go from 1 to 2.
            Harness.Reset(dir);
            var app = Harness.StartGame();
            Assert.Equal(GameState.Home, app.GameStateMachine.CurrentStateName);
            Assert.Equal(1, DataManager.BattleDataTable.GetCurrMainLevel());
            // Quitting writes the saves at once, so the file checks after it need no further
            // frames.
            EngineLoop.SendApplicationQuit();
            Assert.Contains("\"loginCount\":2", Save(dir, "UserData.data"));
            Assert.Contains("\"currentMainLevel\":1", Save(dir, "BattleData.data"));
        }

        [Fact]
        public void GunButtonSendsTheWeaponToGunState()
        {
            Harness.Reset();
            var app = Harness.StartGame();
            Click("GunCollectionWindow/SafeArea/Button_Gun1911");
            Assert.Equal(GameState.Gun, app.GameStateMachine.CurrentStateName);
            // The entry data is a private field of GunState, so it is read by reflection; this
            // button is expected to pass weapon id 10.
            var data = (GunEnterData)typeof(GunState).GetField("_gunEnterData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(app.GameStateMachine.CurrentState);
            Assert.Equal(10, data.weaponId);
            Assert.Null(Ui("HomeView"));
        }

        [Fact]
        public void SettingsWindowTogglesSoundSavesItAndCloses()
        {
            string dir = Harness.Reset();
            Harness.StartGame();
            Click("HomeView/SafeArea/Button_Setting");
            Assert.NotNull(Ui("SettingPopView"));
            // After one click on each button, sound is expected off and music on, and the save
            // written on pause must hold the same values as bgmOn 1 and soundOn 0.
            Click("SettingPopView/UISafeArea/Bg/Button_Sound");
            Click("SettingPopView/UISafeArea/Bg/Button_Music");
            Assert.False(GameModule.Audio.SoundEnable);
            Assert.True(GameModule.Audio.MusicEnable);
            Click("SettingPopView/UISafeArea/Bg/Button_PrivacyPolicy");
            Assert.Contains("https://legal.example/gunsmith-privacy", EngineLoop.OpenedUrls);
            Click("SettingPopView/UISafeArea/Bg/Button_CloseBtn");
            Assert.Null(Ui("SettingPopView"));
            EngineLoop.SendApplicationPause(true);
            Assert.Contains("\"bgmOn\":1,\"soundOn\":0", Save(dir, "SettingData.data"));
        }

        [Fact]
        public void HomeButtonsOpenShopEnergyAndGmWindows()
        {
            Harness.Reset();
            Harness.StartGame();
            Click("HomeView/SafeArea/Button_Shop");
            Assert.NotNull(Ui("ShopView"));
            Click("ShopView/UISafeArea/Content/Button_CloseBtn");
            Assert.Null(Ui("ShopView"));
            // Both windows are checked after both clicks, so Energy and GM are expected to be open
            // together.
            Click("HomeView/SafeArea/EnergyBtn");
            Click("HomeView/SafeArea/GmBtn");
            Assert.NotNull(Ui("EnergyView"));
            Assert.NotNull(Ui("GMView"));
        }

        [Fact]
        public void LoadingWindowClosedEarlyClosesOnceItsMinimumTimeIsUp()
        {
            Harness.Reset();
            Harness.StartGame();
            // Closing straight after opening does not close at once: the window is still up after
            // 0.3 s and gone after 0.6 s, so its minimum time is more than 0.3 s and at most 0.6
            // s.
            GameEvent.Send(NoticeConst.OPEN_LOADING_WINDOW);
            GameEvent.Send(NoticeConst.CLOSE_LOADING_WINDOW);
            EngineLoop.RunSeconds(0.3f);
            Assert.NotNull(Ui("LoadingWindow"));
            EngineLoop.RunSeconds(0.3f);
            Assert.Null(Ui("LoadingWindow"));
        }
    }
}
