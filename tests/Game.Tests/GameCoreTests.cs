using System.Collections.Generic;
using System.IO;
using BrickGame;
using BrickGame.Battle;
using UniFramework;
using UnityEngine;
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

            EngineLoop.RunSeconds(29f);
            Assert.False(File.Exists(file));
            EngineLoop.RunSeconds(1.5f);
            Assert.Contains("\"count\":3", EncryptUtil.DecryptTextFromFile(file));

            DataManager.ItemDataTable.DecreaseEnergy(1);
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

            Assert.Equal(LevelEnterRequireResult.Success, RequireLevelEnterLogic.CheckLevelEnter(level));
            Assert.Equal(0, DataManager.ItemDataTable.GetEnergyCount());
            Assert.Same(level, Assert.Single(sent).levelConfig);

            Assert.Equal(LevelEnterRequireResult.LackOfEnergy, RequireLevelEnterLogic.CheckLevelEnter(level));
            Assert.Single(sent);
        }
    }
}
