using System.Collections.Generic;
using System.Linq;
using BrickGame;
using BrickGame.Gun;
using GunAssembly;
using UniFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class GunTests
    {
        private const string Channels = "Assets/Res/Module/GunGame/Channel/";

        private static List<WeaponState> Listen(string channel)
        {
            var heard = new List<WeaponState>();
            ((WeaponStateDataEventChannelSO)AssetFiles.Load(Channels + channel, typeof(WeaponStateDataEventChannelSO))).OnEventRaised += heard.Add;
            return heard;
        }

        private static GameObject View => Object.FindObjectOfType<TouchField>().gameObject;

        private static void Tap(GameObject go)
        {
            Vector2 p = Camera.main.WorldToScreenPoint(go.GetComponent<Collider>().bounds.center);
            EventSystem.PointerDown(View, p);
            EventSystem.PointerUp(View, p);
            EngineLoop.RunSeconds(1f);
        }

        private static GameObject Part(WeaponController w, string name) => w.WeaponParts.First(p => p.partName == name).gameObject;

        /// <summary>Home → gun 10: taking it apart enters the rinse stage; the fire stage shoots the target; Close goes Home.</summary>
        [Fact]
        public void GunRepair_EntersStagesFiresAndLeavesToHome()
        {
            Harness.Reset();
            Harness.StartGame();
            EngineLoop.RunUntil(() => GameObject.Find("HomeView") != null, 20f);
            EngineLoop.RunSeconds(1f);
            var entered = Listen("StateSwitched.asset");
            GameEvent.Send(LevelEvent.s_EnterGunRepair, new GunEnterData { weaponId = 10 });
            EngineLoop.RunSeconds(3f);
            var w = Object.FindObjectOfType<WeaponController>();
            Assert.Equal(new[] { WeaponState.Disassemble }, entered);

            foreach (var n in new[] { "Magazine", "Slide", "Barrel" }) Tap(Part(w, n));
            Assert.Equal(WeaponState.Rinse, entered.Last());
            Assert.Equal("0 / 3", GameObject.Find("Text (TMP)_ProgressNum").GetComponent<TMPro.TextMeshProUGUI>().text);

            w.SwitchState(WeaponState.Fire);
            EngineLoop.RunSeconds(0.5f);
            var target = Object.FindObjectOfType<WeaponTarget>().GetComponent<Renderer>();
            Tap(Part(w, "Slide"));
            Assert.Equal(99, w.CurrentAmmo);
            Assert.Equal(6, w.AmmoInMag);
            Assert.NotEqual(Color.white, target.material.color);

            var close = GameObject.Find("Button_Close");
            EventSystem.PointerDown(close, new Vector2(675, 1267));
            EventSystem.PointerUp(close, new Vector2(675, 1267));
            EventSystem.Click(close, new Vector2(675, 1267));
            Assert.True(EngineLoop.RunUntil(() => GameObject.Find("HomeView") != null, 20f));
            Assert.Null(Object.FindObjectOfType<WeaponController>());
        }

        private static WeaponController SpawnAlone(string gun, System.Action<GameObject> edit = null)
        {
            Harness.Reset();
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 0, -3);
            var template = (GameObject)AssetFiles.Load($"Assets/Res/Module/GunGame/Weapon/{gun}.prefab", typeof(GameObject));
            edit?.Invoke(template);
            return Object.Instantiate(template).transform.GetChild(1).GetComponent<WeaponController>();
        }

        /// <summary>A finished stage asks for the next stage its configuration lists (gun 7: Disassemble then Rinse).</summary>
        [Fact]
        public void FinishedStage_RequestsNextStageOfConfiguration()
        {
            var w = SpawnAlone("Gun_M4");
            var requested = Listen("StateRequest.asset");
            w.SwitchState(WeaponState.Disassemble);
            foreach (var n in new[] { "Barrel", "Magazine", "Slide", "Barrel" })
            {
                GameEvent.Send(GunInputEvent.ON_WORLD_CLICK, Part(w, n));
                EngineLoop.RunSeconds(0.2f);
            }
            Assert.Equal(new[] { WeaponState.Rinse }, requested);
        }

        /// <summary>
        /// Picks the slide up in the sand stage; the stroke returned drags across its front face at the given
        /// heights, then waits for the progress check.
        /// </summary>
        private static System.Action<float[]> SandSlide(WeaponController w, List<int> progress)
        {
            GameEvent.AddEventListener<PartRepairUIData>(GunEvent.UPDATE_PROGRESS, d => progress.Add(d.progress));
            w.SwitchState(WeaponState.Sand);
            var slide = Part(w, "Slide");
            GameEvent.Send(GunInputEvent.ON_WORLD_CLICK, slide);
            var face = slide.GetComponent<Collider>().bounds;
            return vs =>
            {
                foreach (var v in vs)
                    foreach (var u in new[] { 0.125f, 0.5f, 0.875f })
                    {
                        var p = Camera.main.WorldToScreenPoint(face.min + Vector3.Scale(face.size, new Vector3(u, v, 0)));
                        GameEvent.Send(GunInputEvent.ON_DRAGGING, new TouchData { NormalizedPosition = p });
                    }
                EngineLoop.RunSeconds(5f);
            };
        }

        /// <summary>
        /// A part is finished only once the brush strokes cover the finish percent (75) of its mesh's samples:
        /// three of five rows (60%) are not enough, all five are.
        /// </summary>
        [Fact]
        public void Paint_FinishesPartOnlyAtThresholdCoverage()
        {
            var progress = new List<int>();
            var stroke = SandSlide(SpawnAlone("Gun_M1911"), progress);

            stroke(new[] { 0.25f, 0.5f, 0.75f });
            Assert.Equal(new[] { 0 }, progress);

            stroke(new[] { 0.02f });
            Assert.Equal(new[] { 0, 1 }, progress);
        }

        /// <summary>Leaving the wood-sand stage shrinks its tools to nothing; entering it again shows them at their authored scale.</summary>
        [Fact]
        public void WoodSand_ReenteredShowsToolsAtAuthoredScale()
        {
            Harness.Reset();
            var template = (GameObject)AssetFiles.Load("Assets/Res/Module/GunGame/GunBG/GunSceneBG_2.prefab", typeof(GameObject));
            var scene = Object.Instantiate(template).GetComponent<GunRepairScene>();
            var brush = scene.transform.Find("Stage_WoodSand/Brush");
            scene.SwitchState(WeaponState.WoodSand);
            EngineLoop.RunSeconds(1f);
            scene.SwitchState(WeaponState.WoodSand);
            EngineLoop.RunSeconds(1f);
            Assert.Equal(Vector3.one, brush.localScale);
        }

        private static Transform SpawnBits()
        {
            Harness.Reset();
            return Object.Instantiate((GameObject)AssetFiles.Load("Assets/Test/GunBits.prefab", typeof(GameObject))).transform;
        }

        /// <summary>A part whose collider sits above its pivot is tossed with its collider centre inside the area's depth.</summary>
        [Fact]
        public void AnimToArea_LandsColliderCentreInsideArea() => FrameworkTests.WithTestData(() =>
        {
            var part = SpawnBits().Find("Part").gameObject;
            ((GameObjectDataEventChannelSO)AssetFiles.Load("Assets/Test/TossPart.asset", typeof(GameObjectDataEventChannelSO))).RaiseEvent(part);
            EngineLoop.RunSeconds(0.6f);
            Assert.InRange(part.GetComponent<Collider>().bounds.center.z, 4.5f, 5.5f);
        });

        /// <summary>Ejected shells do not pile up: each is gone a few seconds after firing.</summary>
        [Fact]
        public void ShellEject_RemovesShellsAfterFlight() => FrameworkTests.WithTestData(() =>
        {
            var shells = SpawnBits().Find("Shells").GetComponent<ShellEject>();
            for (int i = 0; i < 3; i++) shells.Eject();
            EngineLoop.RunSeconds(3f);
            Assert.Null(GameObject.Find("Cube"));
        });

        private static Texture2D Filled(Color c)
        {
            var tex = new Texture2D(4, 4);
            tex.SetPixels(Enumerable.Repeat(c, 16).ToArray());
            return tex;
        }

        /// <summary>
        /// A quarter-strength brush adds a quarter of full paint to what a pixel has: three passes over the slide
        /// (0.75) stay below the 0.8 that counts as painted, the fourth finishes it.
        /// </summary>
        [Fact]
        public void Paint_LightBrushAddsUpOverPasses()
        {
            var progress = new List<int>();
            var pass = SandSlide(SpawnAlone("Gun_M1911", t => t.transform.Find("Weapon/Slide").GetComponent<TexExchangeOmni>().Brush = Filled(new Color(0.75f, 0.75f, 0.75f))), progress);
            var rows = new[] { 0.02f, 0.25f, 0.5f, 0.75f };

            pass(rows);
            pass(rows);
            pass(rows);
            Assert.Equal(new[] { 0 }, progress);
            pass(rows);
            Assert.Equal(new[] { 0, 1 }, progress);
        }

        /// <summary>A part mask whose bottom row lies wholly in the part readies the part without an error.</summary>
        [Fact]
        public void Paint_PartMaskWithFullBottomRowLoads()
        {
            var errors = new List<string>();
            Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Exception) errors.Add(text); };
            Application.logMessageReceived += onLog;
            SpawnAlone("Gun_M1911", t => t.transform.Find("Weapon/Slide").GetComponent<TexExchangeOmni>().MeshInTex = Filled(Color.white));
            Application.logMessageReceived -= onLog;
            Assert.Empty(errors);
        }

        /// <summary>A drag reports its start at the press point, and a quick swipe is no tap; a tap after it still is.</summary>
        [Fact]
        public void TouchField_SwipeStartsAtItsPointAndIsNoTap()
        {
            Harness.Reset();
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            var view = new GameObject("View");
            var rect = view.AddComponent<RectTransform>();
            rect.SetParent(UIModule.Instance.Root, false);
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            var field = view.AddComponent<TouchField>();
            var started = new List<Vector2>();
            int taps = 0;
            field.OnTouchStart.AddListener(d => started.Add(d.Viewport));
            field.OnTouch.AddListener(d => taps++);

            Vector2 a = new Vector2(375, 667), b = new Vector2(375, 1000);
            EventSystem.PointerDown(view, a);
            EventSystem.BeginDrag(view, a);
            EventSystem.Drag(view, b);
            EventSystem.EndDrag(view, b);
            EventSystem.PointerUp(view, b);
            Assert.Equal(new[] { new Vector2(0.5f, 0.5f) }, started);
            Assert.Equal(0, taps);

            EngineLoop.RunSeconds(1f);
            EventSystem.PointerDown(view, a);
            EventSystem.PointerUp(view, a);
            Assert.Equal(1, taps);
        }

        /// <summary>
        /// A held part turns by the drag's offset from where it started: holding still adds no more turn, and
        /// going back to the start point turns it back.
        /// </summary>
        [Fact]
        public void PartRotate_FollowsDragOffset()
        {
            var w = SpawnAlone("Gun_M1911");
            EngineLoop.Frame();
            var slide = Part(w, "Slide").transform;
            w.GetComponent<WeaponPartRotate>().SetObjRot(slide.gameObject);
            var start = slide.rotation;
            var touch = new TouchData { Position = new Vector2(20, 0) };
            GameEvent.Send(GunInputEvent.ON_DRAG_START, touch);
            GameEvent.Send(GunInputEvent.ON_DRAGGING, touch);
            var turned = slide.rotation;
            GameEvent.Send(GunInputEvent.ON_DRAGGING, touch);
            Assert.Equal(10f, Quaternion.Angle(start, turned), 2);
            Assert.Equal(0f, Quaternion.Angle(turned, slide.rotation), 2);

            touch.Position = Vector2.zero;
            GameEvent.Send(GunInputEvent.ON_DRAGGING, touch);
            Assert.Equal(0f, Quaternion.Angle(start, slide.rotation), 2);
        }

        /// <summary>A jump-rotate lifts a part by the relative height asked for, wherever it stands.</summary>
        [Fact]
        public void PartJump_RisesByRelativeHeight()
        {
            var w = SpawnAlone("Gun_M1911");
            var slide = Part(w, "Slide").transform;
            slide.position += Vector3.up;
            float startY = slide.position.y, top = startY;
            bool done = false;
            w.StartCoroutine(WeaponPartRotate.SmoothJumpRotateAround(slide, slide.eulerAngles, slide.position, 0.1f, 0.3f, () => done = true));
            while (!done)
            {
                EngineLoop.Frame();
                top = Mathf.Max(top, slide.position.y);
            }
            Assert.Equal(0.1f, top - startY, 2);
        }

        /// <summary>On a part, the wood-sand brush lies along the surface it touches, wherever the touch is.</summary>
        [Fact]
        public void BrushTool_LiesAlongTouchedSurface()
        {
            Harness.Reset();
            var scene = (GameObject)AssetFiles.Load("Assets/Res/Module/GunGame/GunBG/GunSceneBG_2.prefab", typeof(GameObject));
            var stage = Object.Instantiate(scene.transform.Find("Stage_WoodSand").gameObject);
            stage.SetActive(true);
            EngineLoop.Frame();
            var place = (RaycastHitDataEventChannelSO)AssetFiles.Load(Channels + "PlaceTool.asset", typeof(RaycastHitDataEventChannelSO));
            var normal = new Vector3(0, 1, -1).normalized;
            var hit = new RaycastHit { point = new Vector3(0.2f, 0.1f, 0.5f), normal = normal };
            for (int i = 0; i < 180; i++)
            {
                place.RaiseEvent(new Ray(Vector3.zero, Vector3.forward), true, hit);
                EngineLoop.Frame();
            }
            Assert.Equal(0f, Vector3.Dot(stage.transform.Find("Brush").forward, normal), 2);
        }
    }
}
