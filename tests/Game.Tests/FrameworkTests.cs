using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BrickGame;
using UniFramework;
using UniFramework.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 2: the framework parts the game runs on (UniFramework and EncryptUtil).</summary>
    public class FrameworkTests
    {
        /// <summary>
        /// Static and shared by every test in the class, and GameCoreTests uses this class too, so
        /// each test that reads Log clears it first.
        /// </summary>
        internal static readonly List<string> Log = new List<string>();

        /// <summary>
        /// The attribute gives the layer and the prefab path the UI module loads this window from,
        /// and the test later checks the window lands under that layer's root.
        /// </summary>
        [Window(UILayer.Top, "Assets/Test/TestWindow.prefab")]
        private class TestWindow : UIWindow
        {
            public Button Button;
            /// <summary>
            /// Looks up the button at the path the prefab's hierarchy must contain; the UI test
            /// asserts the lookup found it.
            /// </summary>
            protected override void ScriptGenerator() { Button = FindChildComponent<Button>("Panel/Button"); Log.Add("ScriptGenerator"); }
            protected override void RegisterEvent() => Log.Add("RegisterEvent");
            protected override void OnCreate() => Log.Add("OnCreate:" + UserData);
            protected override void OnRefresh() => Log.Add("OnRefresh");
            protected override void UnregisterEvent() => Log.Add("UnregisterEvent");
            protected override void OnDestroy() => Log.Add("OnDestroy");
        }

        private class TestState : IState<GameState>
        {
            private StateMachine<GameState> m_Machine;
            public GameState Name { get; set; }
            /// <summary>
            /// Log shows the state's Name, so the expected "Regiseter Home" means RegisterState
            /// sets Name before calling this.
            /// </summary>
            public void Regiseter(StateMachine<GameState> stateMachine) { m_Machine = stateMachine; Log.Add("Regiseter " + Name); }
            public StateMachine<GameState> GetStateMachine() => m_Machine;
            /// <summary>
            /// On the first change lastState is null, so ?. gives null and the interpolation writes
            /// nothing, giving "Enter Home from ".
            /// </summary>
            public void Enter(IState<GameState> lastState) => Log.Add($"Enter {Name} from {lastState?.Name}");
            public void Exit(IState<GameState> nextState) => Log.Add($"Exit {Name} to {nextState.Name}");
        }

        private class Counted : SingleMonoInstance<Counted>
        {
            public static int Awakes;
            /// <summary>
            /// Counts setups across instances so the singleton test can show that the second
            /// object's setup never ran.
            /// </summary>
            protected override void DoAwake() => Awakes++;
        }

        /// <summary>Runs a test with the stand-in loader reading the test's own data folder.</summary>
        internal static void WithTestData(Action body)
        {
            // Saved so the finally block can put it back even when an assertion in body throws.
            string root = AssetFiles.Root;
            AssetFiles.Root = Path.Combine(AppContext.BaseDirectory, "Data");
            try { body(); }
            finally { AssetFiles.Root = root; }
        }

        /// <summary>
        /// The expected list shows matching by exact payload type: "a" reaches the object and
        /// string handlers but 5 reaches only the int handler, and the string handler removed by
        /// remover during the "a" dispatch is already skipped in that same dispatch.
        /// </summary>
        [Fact]
        public void GameEvent_CallsHandlersByPayloadType_AndSkipsOneRemovedMidDispatch()
        {
            Harness.Reset();
            int id = RuntimeId.ToRuntimeId("FrameworkTests.Event");
            var got = new List<string>();
            Action<object> onObject = o => got.Add("object " + o);
            Action<int> onInt = i => got.Add("int " + i);
            // Declared null first so remover's lambda can capture the variable before the handler
            // is assigned.
            Action<string> onString = null;
            Action<string> remover = s => { got.Add("remover " + s); GameEvent.RemoveEventListener(id, onString); };
            onString = s => got.Add("string " + s);
            GameEvent.AddEventListener(id, onObject);
            GameEvent.AddEventListener(id, onInt);
            GameEvent.AddEventListener(id, remover);
            GameEvent.AddEventListener(id, onString);

            GameEvent.Send(id, "a");
            GameEvent.Send(id, 5);
            GameEvent.Send(id, "b");

            Assert.Equal(new[] { "object a", "remover a", "int 5", "object b", "remover b" }, got);
        }

        [Fact]
        public void StateMachine_RegistersStates_AndExitsOldBeforeEnteringNew()
        {
            Harness.Reset();
            Log.Clear();
            var machine = new StateMachine<GameState>();
            machine.RegisterState(GameState.Home, new TestState());
            machine.RegisterState(GameState.Battle, new TestState());

            machine.ChangeState(GameState.Home);
            machine.ChangeState(GameState.Battle);

            // Registration logs both states before any change, and the second change logs Exit
            // Home before Enter Battle.
            Assert.Equal(new[] { "Regiseter Home", "Regiseter Battle", "Enter Home from ", "Exit Home to Battle", "Enter Battle from Home" }, Log);
            Assert.Equal(GameState.Battle, machine.CurrentStateName);
        }

        [Fact]
        public void UIModule_OpensWindowFromPrefab_RunsLifecycle_AndCloses() => WithTestData(() =>
        {
            Harness.Reset();
            Log.Clear();
            // The asynchronous load completes over engine frames, so the test runs frames for up
            // to one second until the window exists.
            GameModule.UI.ShowUIAsync<TestWindow>("first");
            Assert.True(EngineLoop.RunUntil(() => UIModule.Instance.HasWindow<TestWindow>(), 1f));
            var window = UIModule.Instance.GetWindow<TestWindow>();
            Assert.Equal(new[] { "ScriptGenerator", "RegisterEvent", "OnCreate:first", "OnRefresh" }, Log);
            Assert.NotNull(window.Button);
            Assert.Same(UIModule.Instance.GetLayerRoot(UILayer.Top), window.transform.parent);

            // A second show of an open window is expected to log only OnRefresh, with no second
            // create, and to replace UserData.
            GameModule.UI.ShowUI<TestWindow>("second");
            Assert.Equal("second", window.UserData);
            GameModule.UI.CloseUI<TestWindow>();
            EngineLoop.Frame();

            // Entries 4 to 6 follow the four opening entries: the refresh from the second show,
            // then the unregister and destroy from closing.
            Assert.Equal(new[] { "OnRefresh", "UnregisterEvent", "OnDestroy" }, Log.GetRange(4, 3));
            // Uses == rather than Assert.Null because a destroyed engine object only compares
            // equal to null.
            Assert.True(window.gameObject == null);
            Assert.False(UIModule.Instance.HasWindow<TestWindow>());
        });

        [Fact]
        public void ResourceModule_LoadsTextAsset_AndThrowsOrCallsFailureOnMissingAddress() => WithTestData(() =>
        {
            Harness.Reset();
            Assert.Equal("hello", GameModule.Resource.LoadAsset<TextAsset>("Assets/Test/hello.txt").text);
            Assert.Throws<GameFrameworkException>(() => GameModule.Resource.LoadAsset<TextAsset>("Assets/Test/missing.txt"));
            string failed = null;
            // The failure callback's first and fourth arguments are expected to be the asset name
            // and the user data passed in, giving "Assets/Test/missing.txt data".
            GameModule.Resource.LoadAsset("Assets/Test/missing.txt", new LoadAssetCallbacks((n, a, d, u) => { }, (n, s, e, u) => failed = n + " " + u), "data");
            Assert.Equal("Assets/Test/missing.txt data", failed);
        });

        [Fact]
        public void GameTaskUtil_FiresTimedTaskOnFrames_AndStopsAfterItsCount()
        {
            Harness.Reset();
            int fired = 0, repeats = 0;
            // Delay 0.5 s, two runs: nothing at 0.4 s, one run at 0.6 s, and the second at 1.6 s
            // with no more after that.
            GameTaskUtil.AddTask(() => fired++, 0.5f, 2, PeTimeEnum.SECOND);
            int forever = GameTaskUtil.AddTask(() => repeats++, 100f);

            EngineLoop.RunSeconds(0.4f);
            Assert.Equal(0, fired);
            int repeatsBeforeDelete = repeats;
            // The repeating task is expected to have fired at least three times within 0.4 s, and
            // deleting it reports success.
            Assert.True(GameTaskUtil.DeleteTask(forever) && repeatsBeforeDelete >= 3);
            EngineLoop.RunSeconds(0.2f);
            Assert.Equal(1, fired);
            EngineLoop.RunSeconds(1f);
            Assert.Equal(2, fired);
            Assert.Equal(repeatsBeforeDelete, repeats);
        }

        [Fact]
        public void GameTaskUtil_ReplaceTask_RunsTheNewCallbackAfterTheNewDelay()
        {
            Harness.Reset();
            var fired = new List<string>();
            int id = GameTaskUtil.AddTask(() => fired.Add("old"), 0.2f, 1, PeTimeEnum.SECOND);
            EngineLoop.Frame();

            // The old task would have fired at 0.2 s; after the replacement nothing fires by 0.3 s
            // and "new" fires by 0.6 s, so the new delay counts from the replacement.
            Assert.True(GameTaskUtil.Instance.ReplaceTask(id, () => fired.Add("new"), 0.5f, 1, PeTimeEnum.SECOND));
            EngineLoop.RunSeconds(0.3f);
            Assert.Empty(fired);
            EngineLoop.RunSeconds(0.3f);
            Assert.Equal(new[] { "new" }, fired);
        }

        [Fact]
        public void UpdateListener_RemovedInTheFrameItIsAdded_NeverRuns()
        {
            Harness.Reset();
            int updates = 0, lateUpdates = 0;
            Action<float> onUpdate = dt => updates++, onLateUpdate = dt => lateUpdates++;
            GameObjectUtil.AddUpdateListener(onUpdate);
            GameObjectUtil.AddLateUpdateListener(onLateUpdate);
            // Both removals happen before any frame runs, and five frames must then call neither
            // listener.
            GameObjectUtil.RemoveUpdateListener(onUpdate);
            GameObjectUtil.RemoveLateUpdateListener(onLateUpdate);
            EngineLoop.RunFrames(5);
            Assert.Equal((0, 0), (updates, lateUpdates));
        }

        [Fact]
        public void SingleMonoInstance_SecondObject_IsDestroyedWithoutItsSetUp()
        {
            Harness.Reset();
            Counted.Awakes = 0;
            var first = new GameObject("First").AddComponent<Counted>();
            var second = new GameObject("Second").AddComponent<Counted>();
            EngineLoop.Frame();
            Assert.Equal(1, Counted.Awakes);
            Assert.Same(first, Counted.Instance);
            // == null again relies on destroyed-object equality; the second component and its
            // object are expected to be gone after one frame.
            Assert.True(second == null);
        }

        [Fact]
        public void UIAdapter_TallScreenWithoutNotch_LeavesUIRootFullSize()
        {
            Harness.Reset();
            // A 1:2 screen against a 750×1334 reference: scaling 1500 to 750 gives a factor of
            // 0.5, so the expected total area is 750×(3000×0.5) = 750×1500.
            Screen.SetResolution(1500, 3000, true);
            var root = new GameObject("Root", typeof(RectTransform)).GetComponent<RectTransform>();
            root.anchorMin = Vector2.zero;
            root.anchorMax = Vector2.one;
            root.sizeDelta = Vector2.zero;
            var scaler = new GameObject("Canvas").AddComponent<CanvasScaler>();
            scaler.referenceResolution = new Vector2(750, 1334);
            UIAdapterModule.Instance.UIRoot = root;

            UIAdapterModule.Instance.DoCanvasAdapter(scaler);

            Assert.Equal(new Rect(0, 0, 750, 1500), UIAdapterModule.Instance.uiTotalAreaRect);
            // With no notch inset, both offsets of the stretched root stay zero.
            Assert.Equal((Vector2.zero, Vector2.zero), (root.offsetMin, root.offsetMax));
        }

        [Fact]
        public void FullScreenUIProportional_OnStretchedRect_ScalesByItsLaidOutSize()
        {
            Harness.Reset();
            var parent = new GameObject("Parent", typeof(RectTransform)).GetComponent<RectTransform>();
            parent.sizeDelta = new Vector2(750, 1334);
            var child = new GameObject("Background", typeof(RectTransform)).GetComponent<RectTransform>();
            child.anchorMin = Vector2.zero;
            child.anchorMax = Vector2.one;
            child.sizeDelta = Vector2.zero;
            child.SetParent(parent, false);
            child.gameObject.AddComponent<FullScreenUIProportional>();
            // While the parent still matches the reference size, the scale stays one.
            Assert.Equal(Vector3.one, child.localScale);

            parent.sizeDelta = new Vector2(750, 1624);
            child.gameObject.SetActive(false);
            // Toggling the object off and back on makes the component measure again after the
            // parent grows.
            child.gameObject.SetActive(true);
            // Height grows from 1334 to 1624, so the expected scale is 1624 / 1334 ≈ 1.2174,
            // checked to four decimals.
            Assert.Equal(1624f / 1334f, child.localScale.x, 4);
        }

        [Fact]
        public void EncryptUtil_FileRoundTrip_KeepsTextAndHidesIt()
        {
            string dir = Harness.Reset();
            string path = Path.Combine(dir, "sub", "save.data");
            string text = "{\"name\":\"玩家\",\"coins\":12345}";

            EncryptUtil.EncryptTextToFile(text, path);

            byte[] bytes = File.ReadAllBytes(path);
            // The encrypted file length is a multiple of 8, and the decrypted text can carry
            // trailing '\0' padding that the test trims.
            Assert.Equal(0, bytes.Length % 8);
            Assert.DoesNotContain("coins", Encoding.UTF8.GetString(bytes));
            Assert.Equal(text, EncryptUtil.DecryptTextFromFile(path).TrimEnd('\0'));
            // A missing file is expected to decrypt to an empty string rather than throw.
            Assert.Equal("", EncryptUtil.DecryptTextFromFile(Path.Combine(dir, "none.data")));
        }
    }
}
