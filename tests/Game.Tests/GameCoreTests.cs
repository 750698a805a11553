/*
 * Tests for game-level services: config tables loaded from JSON, encrypted save tables written on
 * a timer and on pause, the energy check for entering a level, item ordering, and several asset
 * and UI helpers. Harness.Reset gives each test a fresh save directory, and passing that directory
 * back in simulates a relaunch that keeps the files on disk.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrickGame;
using BrickGame.Battle;
using BrickGame.Utils;
using UniFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 3: the game's config tables, save tables and the level-entry energy check.</summary>
    public class GameCoreTests
    {
        [Fact]
        public void ConfigMgr_LoadsTableFromJsonFile() => FrameworkTests.WithTestData(() =>
        {
            Harness.Reset();
            // Reads the tables from the test data folder that WithTestData sets, so row 7 comes
            // from the test JSON.
            ConfigMgr.Init();

            var row = ConfigMgr.DefaultConfigAccessor.GetConfig(7);
            Assert.Equal(42, row.value_int);
            Assert.Equal("seven", row.value_string);
        });

        [Fact]
        public void SaveTable_WrittenOnTimerAndPause_ReadBackAfterRelaunch()
        {
            string dir = Harness.Reset();
            DataManager.Instance.Init();
            DataManager.ItemDataTable.IncreaseEnergy(3);
            string file = Path.Combine(dir, "ItemData.data");

            // No save file exists after 29 s but one exists by 30.5 s, so the periodic save falls
            // between those two times.
            EngineLoop.RunSeconds(29f);
            Assert.False(File.Exists(file));
            EngineLoop.RunSeconds(1.5f);
            Assert.Contains("\"count\":3", EncryptUtil.DecryptTextFromFile(file));

            DataManager.ItemDataTable.DecreaseEnergy(1);
            // The pause event is expected to save at once: the second Reset reuses dir, and the
            // reloaded energy is 3 − 1 = 2 instead of the 3 saved by the timer.
            GameEvent.Send(AppEvent.s_ApplicationPause, true);

            Harness.Reset(dir);
            DataManager.Instance.Init();
            Assert.Equal(2, DataManager.ItemDataTable.GetEnergyCount());
        }

        [Fact]
        public void RequireLevelEnter_SpendsEnergyAndSelectsLevel_OrRefusesWithoutEnergy()
        {
            Harness.Reset();
            DataManager.Instance.Init();
            DataManager.ItemDataTable.IncreaseEnergy(1);
            var sent = new List<BattleEnterData>();
            GameEvent.AddEventListener<BattleEnterData>(LevelEvent.s_LevelSelect, sent.Add);
            var level = new BattleFullLevelConfig { id = 3 };

            // With one energy, entry succeeds, spends it to 0, and sends one selection event that
            // carries the same config object.
            Assert.Equal(LevelEnterRequireResult.Success, RequireLevelEnterLogic.CheckLevelEnter(level));
            Assert.Equal(0, DataManager.ItemDataTable.GetEnergyCount());
            Assert.Same(level, Assert.Single(sent).levelConfig);

            // With zero energy, entry is refused and no second event is sent.
            Assert.Equal(LevelEnterRequireResult.LackOfEnergy, RequireLevelEnterLogic.CheckLevelEnter(level));
            Assert.Single(sent);
        }

        [Fact]
        public void ItemData_Sort_PutsTimedItemsByLimitBeforePermanentOnes()
        {
            var items = new List<ItemData> { new ItemData { timeLimit = 0 }, new ItemData { timeLimit = 60 }, new ItemData { timeLimit = 30 } };
            items.Sort();
            // Timed items come first in ascending order of limit, and the 0 limit sorts last as
            // permanent.
            Assert.Equal(new long[] { 30, 60, 0 }, items.Select(i => i.timeLimit));
        }

        [Fact]
        public void TextureLoader_GivesTheLoadedTexture()
        {
            Harness.Reset();
            Assert.NotNull(new TextureLoader("Assets/Res/Module/Battle/Texture/TargetIcon/1.png").GetTexture());
        }

        [Fact]
        public void PrefabPoolUtil_LoadsByBundleUrlAlone_OneInstance_PooledUnderItsKey() => FrameworkTests.WithTestData(() =>
        {
            Harness.Reset();
            var pool = new PrefabPoolUtil();
            var g = pool.LoadGameObject("Assets/Test/TestWindow.prefab");
            // Loading by the prefab path alone is expected to make exactly one instance, which is
            // the single Button in the scene.
            Assert.Single(Object.FindObjectsOfType<Button>());

            pool.RecoverObj(g);
            // After RecoverObj the same object is handed back instead of a new instance being
            // made.
            Assert.Same(g, pool.LoadGameObject("Assets/Test/TestWindow.prefab"));
        });

        [Fact]
        public void RectTransSpriteMask_SizeChange_DestroysThePreviousTextureAndSprite()
        {
            Harness.Reset();
            var mask = new GameObject("Mask").AddComponent<RectTransSpriteMask>();
            var rt = mask.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(1.5f, 2f);
            EngineLoop.Frame();
            var old = mask.GetComponent<SpriteMask>().sprite;
            // A width of 1.5 gives a 150-pixel texture, so the mask uses 100 pixels per unit; at
            // width 3 it is 300.
            Assert.Equal(150, old.texture.width);

            rt.sizeDelta = new Vector2(3f, 2f);
            EngineLoop.Frame();
            Assert.Equal(300, mask.GetComponent<SpriteMask>().sprite.texture.width);
            // Destroyed-object equality shows that resizing destroys both the old sprite and its
            // texture.
            Assert.True(old == null && old.texture == null);
        }

        [Fact]
        public void SpriteRTSyncAuto_SpriteAssignedAfterEnable_CoversTheRect()
        {
            Harness.Reset();
            var sync = new GameObject("Sync").AddComponent<SpriteRTSyncAuto>();
            sync.GetComponent<RectTransform>().sizeDelta = new Vector2(4f, 4f);
            var texture = new Texture2D(200, 100);
            sync.GetComponent<SpriteRenderer>().sprite = Sprite.Create(texture, new Rect(0, 0, 200, 100), new Vector2(0.5f, 0.5f), 100);
            // The sprite is assigned after the component is added, and one frame must be enough
            // for the scale to follow it.
            EngineLoop.Frame();
            Assert.Equal(new Vector3(4f, 4f, 1f), sync.transform.localScale);
        }
    }
}
