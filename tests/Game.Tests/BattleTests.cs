/*
 * Plays the game end to end through a test harness. Most tests reset it, boot to Home and enter a
 * level, then drive play with simulated button taps and map drags. They step engine frames with
 * EngineLoop until a map status, UI object or value appears within a time limit. Statuses sent on
 * MAP_STATUS_CHANGED are collected in m_Statuses once EnterLevel subscribes. Assertions read the
 * current battle's entities, data tables and UI texts, and several tests call battle controllers
 * or logic directly to reach states a shot cannot produce.
 */
using System.Collections.Generic;
using System.Linq;
using BrickGame;
using BrickGame.Battle;
using Cysharp.Threading.Tasks;
using UniFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class BattleTests
    {
        /// <summary>
        /// Each status is appended in the order it is sent. WaitFor compares only the newest entry,
        /// so tests clear the list before a step whose target status is already the last one;
        /// otherwise the wait would pass at once.
        /// </summary>
        private readonly List<MapConst.MapStatus> m_Statuses = new List<MapConst.MapStatus>();

        /// <summary>
        /// This is looked up again on every use, so after a replay or a Next it is the new battle
        /// object. Once the battle is left it is null, as WinAssembleEntersRepairOfTheLevelsGun
        /// asserts.
        /// </summary>
        private static BattleBase Battle => BattleFactory.CurrentBattle;

        /// <summary>Boots the game to Home and taps the level button; returns once the first shot is awaited.</summary>
        private void EnterLevel(int level = 1, System.Action atHome = null)
        {
            Harness.Reset();
            Harness.StartGame();
            // Home counts as ready as soon as any LevelEnterButton exists. RunUntil returning
            // false after 20 s fails the test here.
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsByType<BrickGame.Common.LevelEnterButton>(FindObjectsSortMode.None).Any(), 20f));
            // This records wins for levels 1 to level-1; for level 3, levels 1 and 2 are marked
            // won. The default level 1 records none.
            for (int won = 1; won < level; won++) DataManager.BattleDataTable.OnBattleWin(won);
            // The notice is sent after the wins are recorded, so whatever handles it reads the new
            // current level before the enter button is tapped.
            GameEvent.Send(NoticeConst.MAP_CURR_LEVEL_CHANGE);
            // The subscription is made only after boot, so the list holds just the statuses from
            // this level entry onward.
            GameEvent.AddEventListener<MapConst.MapStatus>(BattleEventStatus.MAP_STATUS_CHANGED, m_Statuses.Add);
            // This runs on the Home screen before the tap, so callers can read a value before
            // entry changes it (energy) or change a setting first (music).
            atHome?.Invoke();
            Tap(GameObject.Find("HomeView/SafeArea/Button_LevelEnter"));
            WaitFor(MapConst.MapStatus.WaitForShot);
        }

        /// <summary>
        /// Down, up and click come in the order a real tap produces. The Button and Toggle stubs
        /// act on the click alone and never read its position.
        /// </summary>
        private static void Tap(GameObject button)
        {
            EventSystem.PointerDown(button, Vector2.zero);
            EventSystem.PointerUp(button, Vector2.zero);
            EventSystem.Click(button, Vector2.zero);
        }

        /// <summary>
        /// On failure the message lists every status seen, in order. A status that another replaces
        /// before the check runs is never matched.
        /// </summary>
        private void WaitFor(MapConst.MapStatus status) =>
            Assert.True(EngineLoop.RunUntil(() => m_Statuses.LastOrDefault() == status, 20f), string.Join(",", m_Statuses));

        /// <summary>Runs frames until the UI object at the path is up (10 s at most) and returns it.</summary>
        private static GameObject WaitForObject(string path)
        {
            GameObject found = null;
            // The assignment inside the condition keeps the object that ended the wait, and the
            // path serves as the failure message.
            Assert.True(EngineLoop.RunUntil(() => (found = GameObject.Find(path)) != null, 10f), path);
            return found;
        }

        /// <summary>A finger drag on the map view from below the shooter to the screen point over world (x, y).</summary>
        private static void Shoot(float x, float y)
        {
            var map = GameObject.Find("BattleViewNormal/SafeArea/RawImage_MapView");
            // The world point goes to viewport space (0 to 1) and then to screen pixels. For
            // example, viewport (0.5, 0.25) on a 1080×1920 screen gives (540, 480).
            var vp = Battle.BattleScene.GetMapCamera().MapCamera.WorldToViewportPoint(new Vector3(x, y, 0));
            var to = new Vector2(vp.x * Screen.width, vp.y * Screen.height);
            // The press starts 200 px below the target and the drag begins 100 px below it, so the
            // drag runs straight up into the aimed point.
            EventSystem.PointerDown(map, to - new Vector2(0, 200));
            EventSystem.BeginDrag(map, to - new Vector2(0, 100));
            EventSystem.Drag(map, to);
            EventSystem.EndDrag(map, to);
            EventSystem.PointerUp(map, to);
        }

        /// <summary>
        /// Keys are place ids such as "P0" and "P3"; an entity that has been destroyed is no longer
        /// a key.
        /// </summary>
        private static Dictionary<string, MapEntity> Entities => Battle.BattleScene.GetController<MapEntityCtrl>().EntityDict;

        [Fact]
        public void ShotBreaksTargetWinsSavesLevelAndNextEntersLevel2()
        {
            int energy = 0;
            // Energy is read at Home, before entering level 1, so the win's reward and the next
            // entry's cost are both measured against it.
            EnterLevel(1, () => energy = DataManager.ItemDataTable.GetEnergyCount());
            Assert.Equal(1, Battle.Config.id);
            Shoot(3.5f, 3f);
            WaitFor(MapConst.MapStatus.BattleWin);
            // The shot at (3.5, 3) must destroy P3 while P0 is left at 50 HP.
            Assert.DoesNotContain("P3", Entities.Keys);
            Assert.Equal(50, Entities["P0"].ItemCollider.HP);
            Assert.Equal(2, DataManager.BattleDataTable.GetCurrMainLevel());
            // A win adds exactly one energy.
            Assert.Equal(energy + 1, DataManager.ItemDataTable.GetEnergyCount());
            var next = WaitForObject("BattleResultViewWin/SafeArea/Button_Next");
            // The list is cleared so that WaitFor does not match the earlier WaitForShot, which is
            // still the newest entry.
            m_Statuses.Clear();
            Tap(next);
            WaitFor(MapConst.MapStatus.WaitForShot);
            Assert.Equal(2, Battle.Config.id);
            // Entering level 2 spends one energy, which brings the count back to its value at
            // Home.
            Assert.Equal(energy, DataManager.ItemDataTable.GetEnergyCount());
        }

        /// <summary>A won level's Assemble leaves the battle for the repair of the gun its part belongs to (level 1's part 10001: gun 10).</summary>
        [Fact]
        public void WinAssembleEntersRepairOfTheLevelsGun()
        {
            EnterLevel();
            Shoot(3.5f, 3f);
            WaitFor(MapConst.MapStatus.BattleWin);
            Tap(WaitForObject("BattleResultViewWin/SafeArea/Button_Assemble"));
            GunAssembly.WeaponController weapon = null;
            Assert.True(EngineLoop.RunUntil(() => (weapon = Object.FindObjectOfType<GunAssembly.WeaponController>()) != null, 20f));
            // Only after the weapon exists does the test check that the state machine has switched
            // to the Gun state.
            Assert.Equal(GameState.Gun, Object.FindObjectOfType<GameApp>().GameStateMachine.CurrentStateName);
            Assert.Equal("Gun_M1911(Clone)", weapon.transform.parent.name);
            // Leaving for the repair screen ends the battle and closes the win window.
            Assert.Null(Battle);
            Assert.Null(GameObject.Find("BattleResultViewWin"));
        }

        /// <summary>With Music switched on, a battle's start plays its music and a block hit its sound; Music off in the settings window stops the music.</summary>
        [Fact]
        public void BattlePlaysMusicAndHitSoundsAndTheMusicSwitchStopsIt()
        {
            // Console output is captured because the sound check looks for the "[Audio] play" line
            // written when an effect plays.
            var console = System.Console.Out;
            var printed = new System.IO.StringWriter();
            System.Console.SetOut(printed);
            try
            {
                // Each call taps the music switch once. The first call, at Home before entry,
                // turns Music on; the second, after returning Home, turns it off.
                void Music()
                {
                    Tap(GameObject.Find("HomeView/SafeArea/Button_Setting"));
                    EngineLoop.RunSeconds(0.5f);
                    Tap(GameObject.Find("SettingPopView/UISafeArea/Bg/Button_Music"));
                    Tap(GameObject.Find("SettingPopView/UISafeArea/Bg/Button_CloseBtn"));
                    EngineLoop.RunSeconds(0.5f);
                }
                EnterLevel(1, Music);
                // The single looping AudioSource is taken as the music channel; Single throws if
                // there is none or more than one.
                var music = Object.FindObjectOfType<AudioManager>().GetComponents<AudioSource>().Single(s => s.loop);
                Assert.True(music.isPlaying);
                Assert.Equal("BGM_Battle", music.clip.name);
                Shoot(3.5f, 3f);
                WaitFor(MapConst.MapStatus.BattleWin);
                Assert.Contains("[Audio] play SFX_Block_Hit", printed.ToString());
                Tap(WaitForObject("BattleResultViewWin/SafeArea/Button_Home"));
                WaitForObject("HomeView/SafeArea/Button_Setting");
                Music();
                Assert.False(music.isPlaying);
            }
            finally
            {
                // Restored in finally so the real console output is back even when an assertion
                // throws.
                System.Console.SetOut(console);
            }
        }

        [Fact]
        public void WinningFirstMapOfTwoMapLevelGoesOnToSecondMapAndItsWinWinsTheLevel()
        {
            EnterLevel(2);
            var level = Battle.DataSystem.GetData<BattleLevelData>();
            // Level 2 has two maps, and BattleWin is also sent when the first map is cleared. The
            // loop shoots at most three times and stops once BattleWin has been seen. Each shot
            // waits until the newest status is WaitForShot or BattleWin.
            for (int shot = 0; shot < 3 && !m_Statuses.Contains(MapConst.MapStatus.BattleWin); shot++)
            {
                Shoot(3.5f, 3f);
                Assert.True(EngineLoop.RunUntil(() => m_Statuses.LastOrDefault() is MapConst.MapStatus.WaitForShot or MapConst.MapStatus.BattleWin, 20f));
            }
            m_Statuses.Clear();
            WaitFor(MapConst.MapStatus.WaitForShot);
            // Prepare coming first shows that the second map was loaded before play resumed.
            Assert.Equal(MapConst.MapStatus.Prepare, m_Statuses[0]);
            // Index 2 is the second map, while the main level stays at 2 because the level as a
            // whole is not yet won.
            Assert.Equal(2, level.GetCurLevelIndex());
            Assert.Equal(2, DataManager.BattleDataTable.GetCurrMainLevel());
            Assert.Equal(2, Entities["P3"].ItemCollider.HP);
            Assert.Null(GameObject.Find("BattleResultViewWin"));
            Shoot(3.5f, 3f);
            WaitFor(MapConst.MapStatus.BattleWin);
            // Only the second map's win advances the main level, from 2 to 3.
            Assert.Equal(3, DataManager.BattleDataTable.GetCurrMainLevel());
            WaitForObject("BattleResultViewWin/SafeArea/Button_Next");
        }

        [Fact]
        public void LosingShowsReviveWindowAndOkRevives()
        {
            EnterLevel();
            // The first low shot at (0.5, 1.5) ends its round normally with WaitForShot; the
            // second ends it with BattleFailed.
            for (int round = 0; round < 2; round++)
            {
                m_Statuses.Clear();
                Shoot(0.5f, 1.5f);
                WaitFor(round == 0 ? MapConst.MapStatus.WaitForShot : MapConst.MapStatus.BattleFailed);
            }
            Assert.Equal(MapConst.BattleResult.Failed, Battle.DataSystem.GetData<BattleMapStateData>().battleResult);
            var ok = WaitForObject("BattleMapReCoverWindow/SafeArea/Image/Button_OK");
            // The revive offer on OK shows a cost of 100 coins.
            Assert.Equal("100", ok.transform.Find("Text (TMP)_CoinCount").GetComponent<TMPro.TextMeshProUGUI>().text);
            Tap(ok);
            WaitFor(MapConst.MapStatus.WaitForShot);
            // BattleRecover must have passed on the way back to WaitForShot.
            Assert.Contains(MapConst.MapStatus.BattleRecover, m_Statuses);
            // After the revive, the row checked by CheckLineUpperHaveBlock(1) must hold no blocks.
            Assert.Empty(Battle.BattleScene.GetController<MapEntityCtrl>().CheckLineUpperHaveBlock(1));
        }
    
        [Fact]
        public void RecallButtonEndsTheVolley()
        {
            EnterLevel();
            m_Statuses.Clear();
            Shoot(0.5f, 1.5f);
            WaitFor(MapConst.MapStatus.BallRunning);
            Tap(GameObject.Find("BattleViewNormal/SafeArea/BottomUI/RectTransform_BallRunPanel/Button_Recover"));
            // Recall must end the round within 0.5 s; waiting for the balls to return on their own
            // would take longer.
            Assert.True(EngineLoop.RunUntil(() => m_Statuses.Contains(MapConst.MapStatus.RoundEnd), 0.5f), string.Join(",", m_Statuses));
            // After the recall, no ball's body is still simulated.
            Assert.DoesNotContain(Battle.BattleScene.GetController<MapBallItemController>().BallList, b => b.RB.simulated);
        }

        [Fact]
        public void FlyingBallsSpeedUpAfterTheWait()
        {
            // Level 3 is used because this test needs a volley that lasts until the speed-up wait
            // ends.
            EnterLevel(3);
            var consts = Battle.DataSystem.GetData<MapConstDTO>();
            Shoot(0.5f, 1.5f);
            WaitFor(MapConst.MapStatus.BallSpeedUp);
            // One more frame lets the speed-up reach the balls before their velocities are read.
            EngineLoop.Frame();
            var flying = Battle.BattleScene.GetController<MapBallItemController>().BallList.Where(b => b.RB.simulated).ToList();
            Assert.NotEmpty(flying);
            // Each flying ball's speed must equal BallSpeed × BallSpeedUp to one decimal place.
            Assert.All(flying, b => Assert.Equal(consts.BallSpeed * consts.BallSpeedUp, b.RB.linearVelocity.magnitude, 1));
        }

        [Fact]
        public void ReplayWithoutEnergyIsRefusedAndWithEnergySpendsOne()
        {
            EnterLevel();
            var items = DataManager.ItemDataTable;
            // This spends the whole energy count, leaving exactly zero.
            items.DecreaseEnergy(items.GetEnergyCount());
            var battle = Battle;
            m_Statuses.Clear();
            GameEvent.Send(LevelEvent.s_EnterBattle, battle.Config);
            // Two seconds with no status and the same battle object show that the entry was
            // refused.
            EngineLoop.RunSeconds(2f);
            Assert.Same(battle, Battle);
            Assert.Empty(m_Statuses);
            items.IncreaseEnergy(1);
            GameEvent.Send(LevelEvent.s_EnterBattle, battle.Config);
            WaitFor(MapConst.MapStatus.WaitForShot);
            Assert.NotSame(battle, Battle);
            // The single energy added was spent by the accepted entry.
            Assert.Equal(0, items.GetEnergyCount());
        }

        [Fact]
        public void WinDataCountsKillAllPlacesAndKeepsOnlyRealTargets()
        {
            var places = new MapPlaceDTO();
            foreach (var id in new[] { "P1", "P2" })
                places.AddPlaceData(new PlaceData(new MapPlaceConfig { Id = id, EntityId = "E1", Pos = new SerializableVector2Int { x = int.Parse(id.Substring(1)) }, Size = new ListVector2Int { 1, 1 } }));
            var allKill = new MapWinDTO();
            allKill.Init(new MapWinConfig(true, new Dictionary<string, MapKillData>()), places);
            // With kill-all and an empty kill dictionary, E1's count comes from the places: one
            // per place, 2 in all.
            Assert.Equal(2, allKill.KillList["E1"].KillNum);
            var targeted = new MapWinDTO();
            targeted.Init(new MapWinConfig(false, new Dictionary<string, MapKillData> { ["E1"] = new MapKillData { EntityId = "E1", KillNum = 1 }, ["blockId_2"] = new MapKillData { KillNum = 0 } }), places);
            // The "blockId_2" entry, which has no entity id and a KillNum of 0, is left out, so
            // only E1 remains.
            Assert.Equal(new[] { "E1" }, targeted.KillList.Keys);
        }

        [Fact]
        public void RoundEndMoveBringsBlocksToBottomAndFails()
        {
            EnterLevel();
            var ctrl = Battle.BattleScene.GetController<MapEntityCtrl>();
            var check = Battle.GetLogic<BattleResultCheckLogic>();
            // Right after entry no block has reached the bottom, so the result stays NoFinish.
            check.CheckFailed();
            Assert.Equal(MapConst.BattleResult.NoFinish, Battle.DataSystem.GetData<BattleMapStateData>().battleResult);
            bool moved = false;
            ctrl.EntityMoveDown(2, () => moved = true).Forget();
            Assert.True(EngineLoop.RunUntil(() => moved, 5f));
            // Moving down two rows brings P3 to y = 0.5, within three decimal places.
            Assert.Equal(0.5f, Entities["P3"].gameObject.transform.position.y, 3);
            // After the move, seven blocks are found in the row that CheckLineUpperHaveBlock(1)
            // looks at, so the second check reports Failed.
            Assert.Equal(7, ctrl.CheckLineUpperHaveBlock(1).Count);
            check.CheckFailed();
            Assert.Equal(MapConst.BattleResult.Failed, Battle.DataSystem.GetData<BattleMapStateData>().battleResult);
        }

        /// <summary>Once the won part has landed, the win window's gun part slider is shown and fills to full.</summary>
        [Fact]
        public void WinRewardFlowFillsTheGunPartSlider()
        {
            EnterLevel();
            Shoot(3.5f, 3f);
            WaitFor(MapConst.MapStatus.BattleWin);
            WaitForObject("BattleResultViewWin/SafeArea/Button_Next");
            // While the window or the fill image is missing, the `?.` gives null, which never
            // equals 1f, so the loop keeps waiting instead of throwing.
            Assert.True(EngineLoop.RunUntil(() => GameObject.Find("BattleResultViewWin/SafeArea/SliderContent/GameObject_SliderItemGunPart/Image_FillGunPart")?.GetComponent<UnityEngine.UI.Image>().fillAmount == 1f, 3f));
        }

        /// <summary>A "blockId_1" target counts kills of block config 1 only, not those of target group 1.</summary>
        [Fact]
        public void BlockTargetIgnoresKillsOfTheGroupWithTheSameId()
        {
            EnterLevel(2);
            // Group 1's dead count is written directly, and the destroy notice then makes the
            // target UI refresh.
            Battle.DataSystem.GetData<BattleMapEntityData>().DieTargetGroupIdItemDict[1] = 2;
            GameEvent.Send(BattleEventEntity.s_TargetItemDestroy);
            // The block target's Count must still read "2", so the kills set on group 1 do not
            // reach it.
            Assert.Equal("2", GameObject.Find("BattleViewNormal/SafeArea/TopUI/GameObject_BattleTargetUI/Transform_TargetBg/BattleTargetItemUI(Clone)/Count").GetComponent<TMPro.TextMeshProUGUI>().text);
        }

        /// <summary>Damage after a heal comes off the healed HP.</summary>
        [Fact]
        public void DamageAfterAHealKeepsTheHeal()
        {
            Harness.Reset();
            var go = new GameObject("Block");
            go.AddComponent<BoxCollider2D>();
            var block = go.AddComponent<MapItemCollider>();
            // This builds a bare block with no level loaded.
            block.Init(new BlockInitData { MaxHP = 3 });
            block.HurtItem(2, false);
            block.HealItem(1);
            block.HurtItem(1, false);
            // The HP goes 3, then 1 after the 2 damage, then 2 after the heal, then 1 after the
            // last hit. A result of 0 would show that the damage after the heal ignored it.
            Assert.Equal(1, block.HP);
        }

        /// <summary>Rows scrolled out of the top by revives are parked; loading a map again drops them and spawns its own rows.</summary>
        [Fact]
        public void MapLoadedAfterRowsWereParkedSpawnsItsRowsAndDropsTheParkedBlocks()
        {
            EnterLevel();
            bool moved = false;
            // Moving up six rows scrolls every block out of the top, which leaves the entity
            // dictionary empty.
            Battle.BattleScene.GetController<MapEntityCtrl>().EntityMoveUp(6, () => moved = true).Forget();
            Assert.True(EngineLoop.RunUntil(() => moved, 10f));
            Assert.Empty(Entities);
            m_Statuses.Clear();
            ((BattleNormal)Battle).ChangeStage().Forget();
            WaitFor(MapConst.MapStatus.WaitForShot);
            // The new map spawns its 7 blocks.
            Assert.Equal(7, Entities.Count);
            // Inactive objects are included in the search, so parked blocks that were only hidden
            // would push the count above 7.
            Assert.Equal(7, Object.FindObjectsByType<MapItemCollider>(FindObjectsInactive.Include, FindObjectsSortMode.None).Length);
        }

        /// <summary>
        /// One class implements both the logic and the system interfaces, so the same type can be
        /// registered either way. Both update hooks bump the counter.
        /// </summary>
        private class CountingLogic : IBattleLogic, IUpdateLogic, IBattleSystem, IBattleUpdateSystem
        {
            public int Updates;
            public void Init(BattleBase battle) { }
            public void OnUpdate() => Updates++;
            public void OnLateUpdate() => Updates++;
            public void Dispose() { }
        }

        [Fact]
        public void RemovedLogicAndSystemAreNoLongerUpdated()
        {
            // The battle is built directly, without booting the game. Each item is created and
            // removed before the single OnUpdate, so any call reaching either one would make the
            // sum non-zero.
            var battle = new BattleNormal();
            var logic = battle.CreateLogic<CountingLogic>();
            battle.RemoveLogic<CountingLogic>();
            var system = battle.CreateSystem<CountingLogic>();
            battle.RemoveSystem<CountingLogic>();
            battle.OnUpdate();
            Assert.Equal(0, logic.Updates + system.Updates);
        }

        [Fact]
        public void CanCompleteGameCountsTheGivenTargetBricks()
        {
            EnterLevel();
            var check = Battle.GetLogic<BattleResultCheckLogic>();
            // P0, which a won shot leaves at 50 HP, cannot complete the level by itself; P3 can.
            Assert.False(check.CheckCanCompleteGame(new List<string> { "P0" }));
            Assert.True(check.CheckCanCompleteGame(new List<string> { "P3" }));
        }

        /// <summary>A spawn row whose first cell is taken leaves that block out and places the rest.</summary>
        [Fact]
        public void SpawnRowLeavesOutABlockWithNoFreeCell()
        {
            EnterLevel();
            var ctrl = Battle.BattleScene.GetController<MapEntityCtrl>();
            // Block X takes cell (0, 0), the first cell of a spawn row.
            ctrl.AddEntity(new PlaceData(new MapPlaceConfig { Id = "X", EntityId = "E1", Pos = new SerializableVector2Int(), Size = new ListVector2Int { 1, 1 } }), MapConst.AddEntityType.Normal);
            var row = ctrl.GetEntityDataOnRows(new List<int> { 1 }, null);
            // The ids are sorted because only the set of placed blocks is asserted, not their
            // order.
            Assert.Equal(new[] { "P1", "P2", "P3", "P4", "P5", "P6" }, row.Select(p => p.Id).OrderBy(id => id));
        }

        /// <summary>Every rebuild of the blocks' shared collider pushes a ball that overlaps a block out below it.</summary>
        [Fact]
        public void ColliderRebuildPushesAnOverlappingBallOutOfABlock()
        {
            EnterLevel();
            var combine = Battle.BattleScene.GetController<MapEntityColliderCombineCtrl>();
            var block = Entities["P3"].gameObject.transform.position;
            // The ball is put on the Ball layer and placed at P3's centre, so it overlaps the
            // block.
            var ball = new GameObject("Ball") { layer = LayerMask.NameToLayer("Ball") };
            ball.AddComponent<CircleCollider2D>().radius = 0.2f;
            // The ball is moved back into the block before each rebuild, so the second pass checks
            // that a later rebuild still pushes it out.
            for (int sync = 0; sync < 2; sync++)
            {
                ball.transform.position = block;
                combine.OnEntityChange();
                combine.OnUpdate();
                Assert.True(ball.transform.position.y < block.y - 0.5f, $"sync {sync}: {ball.transform.position.y}");
            }
        }

        /// <summary>A ball that meets a brick's corner from below is sent back down with its sideways speed kept.</summary>
        [Fact]
        public void BallOffABrickCornerFlipsOnlyItsVerticalSpeed()
        {
            Harness.Reset();
            var brick = new GameObject("Brick");
            brick.AddComponent<BoxCollider2D>();
            brick.AddComponent<MapItemCollider>().Init(new BlockInitData { ItemId = "B", MaxHP = 3, ItemSizeX = 1, ItemSizeY = 1 });
            var go = new GameObject("Ball");
            // This starts the ball of radius 0.25 below and to the left of the 1×1 brick at the
            // origin, so moving up and to the right it meets the brick's corner.
            go.transform.position = new Vector3(-1.65f, -2.7f, 0);
            var body = go.AddComponent<Rigidbody2D>();
            body.gravityScale = 0;
            go.AddComponent<CircleCollider2D>().radius = 0.25f;
            var ball = go.AddComponent<MapBallCollider>();
            ball.Init();
            // The velocity (1, 2) normalized times 5 gives about (2.236, 4.472). SpeedSqr is set
            // to 25, the square of that speed of 5.
            body.linearVelocity = new Vector2(1, 2).normalized * 5f;
            ball.SpeedSqr = 25f;
            for (int frame = 0; frame < 60 && ball.BallHitCount == 0; frame++)
            {
                EngineLoop.Frame();
                // Physics is stepped by hand once per frame, for at most 60 frames, stopping at
                // the first hit.
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            Assert.Equal(1, ball.BallHitCount);
            // A ratio of -2 means the x speed of about 2.236 was kept and the y speed was flipped
            // to about -4.472.
            Assert.Equal(-2f, body.linearVelocity.y / body.linearVelocity.x, 2);
        }
}
}
