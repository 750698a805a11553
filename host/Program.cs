// The Unity player's and the launcher's part: sets up the stand-in engine, adds the start
// component (GameApp unless the first argument names another) to a GameObject as the launcher
// does, runs frames, and reads the player's commands from standard input, one a line.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UniFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// Returns 1 when no MonoBehaviour type in GameApp's assembly has the start name as its
        /// short or full name. Otherwise it returns 0 once standard input ends or a quit line is
        /// read. After each command, half a second of frames runs so that its effects show before
        /// the next line is read.
        /// </summary>
        public static int Main(string[] args)
        {
            string start = args.Length > 0 ? args[0] : "GameApp";
            string dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            // GAME_DATA_DIR wins when it is set and not empty; otherwise the GameData folder
            // beside the executable is used. CreateDirectory does nothing when the folder already
            // exists.
            if (string.IsNullOrEmpty(dataDir)) dataDir = Path.Combine(AppContext.BaseDirectory, "GameData");
            Directory.CreateDirectory(dataDir);
            EngineLoop.Reset(dataDir);

            // Only GameApp's assembly is searched. When two MonoBehaviours share a short name, the
            // first type returned wins.
            var type = typeof(GameApp).Assembly.GetTypes()
                .FirstOrDefault(t => (t.Name == start || t.FullName == start) && typeof(MonoBehaviour).IsAssignableFrom(t));
            if (type == null)
            {
                Console.WriteLine($"[Host] no start component named {start}");
                return 1;
            }
            // The GameObject takes the type's short name even when the argument gave the full
            // name. The two seconds of frames that follow let start-up run before the first
            // command.
            new GameObject(type.Name).AddComponent(type);
            EngineLoop.RunSeconds(2f);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped without an echo. Other lines
                // are echoed with "> " so that each command's output follows it.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                // The line is not empty after trimming, so the split yields at least one word and
                // words[0] exists.
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // quit only leaves the loop, so the quit message below is still sent.
                if (words[0] == "quit") break;
                try
                {
                    Run(words);
                }
                catch (Exception e)
                {
                    // Any failure is printed and the loop goes on. Examples are a missing argument
                    // word (IndexOutOfRangeException), a bad number (FormatException) or no match.
                    // An exception thrown inside a "call" target arrives wrapped in a
                    // TargetInvocationException, so only that wrapper's message shows.
                    Console.WriteLine("[Host] " + e.Message);
                }
                EngineLoop.RunSeconds(0.5f);
            }
            EngineLoop.SendApplicationQuit();
            // One more frame runs after the quit message.
            EngineLoop.Frame();
            return 0;
        }

        /// <summary>
        /// Expected forms: screen; click target [x y]; drag target x1 y1 x2 y2; wait seconds; call
        /// target Component Method [argument]; pause; resume.
        /// </summary>
        private static void Run(string[] w)
        {
            switch (w[0])
            {
                case "screen": Screen(); break;
                case "click":
                {
                    var go = Resolve(w[1]);
                    // Without both coordinates, the object's centre on screen is used, which is
                    // (0,0) for an object without a RectTransform.
                    var p = w.Length >= 4 ? new Vector2(F(w[2]), F(w[3])) : Centre(go);
                    EventSystem.PointerDown(go, p);
                    EventSystem.PointerUp(go, p);
                    EventSystem.Click(go, p);
                    break;
                }
                case "drag":
                {
                    var go = Resolve(w[1]);
                    Vector2 a = new Vector2(F(w[2]), F(w[3])), b = new Vector2(F(w[4]), F(w[5]));
                    EventSystem.PointerDown(go, a);
                    EventSystem.BeginDrag(go, a);
                    // The pointer moves in five steps, one after each frame. From a=(0,0) to
                    // b=(100,50) it visits (20,10), (40,20), (60,30), (80,40) and (100,50), so the
                    // last Drag lands on b before EndDrag.
                    for (int i = 1; i <= 5; i++)
                    {
                        EngineLoop.Frame();
                        EventSystem.Drag(go, Vector2.Lerp(a, b, i / 5f));
                    }
                    EngineLoop.Frame();
                    EventSystem.EndDrag(go, b);
                    EventSystem.PointerUp(go, b);
                    break;
                }
                case "wait": EngineLoop.RunSeconds(F(w[1])); break;
                case "call":
                {
                    var go = Resolve(w[1]);
                    // First throws when no component matches. Components match by short or full
                    // type name, and the first in component order wins.
                    var comp = go.GetComponents<Component>().First(c => c.GetType().Name == w[2] || c.GetType().FullName == w[2]);
                    // Only public methods are searched, matched by name and by count: one
                    // parameter when a fifth word is given, else none. Words beyond the fifth are
                    // ignored.
                    var method = comp.GetType().GetMethods().First(m => m.Name == w[3] && m.GetParameters().Length == (w.Length > 4 ? 1 : 0));
                    // The word is converted to the parameter's type with the invariant culture, so
                    // "0.5" reads the same in every locale. Types Convert.ChangeType cannot
                    // produce from a string throw InvalidCastException.
                    var arg = w.Length > 4 ? new[] { Convert.ChangeType(w[4], method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) } : null;
                    method.Invoke(comp, arg);
                    break;
                }
                case "pause": EngineLoop.SendApplicationPause(true); break;
                case "resume": EngineLoop.SendApplicationPause(false); break;
                default: Console.WriteLine("[Host] unknown command " + w[0]); break;
            }
        }

        /// <summary>
        /// The invariant culture makes "1.5" read with a dot whatever the machine's locale.
        /// </summary>
        private static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>A window name then the path inside it, else a scene object's path.</summary>
        private static GameObject Resolve(string path)
        {
            // "Shop/Panel/Buy" splits into "Shop" and "Panel/Buy": each open window named Shop is
            // tried in turn, and the first with Panel/Buy inside wins. If none has it,
            // GameObject.Find gets the whole path, and a miss throws ArgumentException.
            var parts = path.Split('/', 2);
            foreach (Transform window in Windows())
            {
                if (window.name != parts[0]) continue;
                var t = parts.Length == 1 ? window : window.Find(parts[1]);
                if (t != null) return t.gameObject;
            }
            return GameObject.Find(path) ?? throw new ArgumentException("nothing at " + path);
        }

        private static Transform[] Windows()
        {
            // The UI root's children are walked as layers and their children as windows. They come
            // layer by layer in sibling order, and inactive ones are left out.
            var root = GameModule.UI.Root;
            return Enumerable.Range(0, root.childCount).Select(root.GetChild)
                .SelectMany(layer => Enumerable.Range(0, layer.childCount).Select(layer.GetChild))
                .Where(t => t.gameObject.activeInHierarchy).ToArray();
        }

        private static Vector2 Centre(GameObject go)
        {
            var rt = go.transform as RectTransform;
            // The rect's local centre goes to world space, then to screen space with no camera.
            return rt == null ? Vector2.zero : RectTransformUtility.WorldToScreenPoint(null, rt.TransformPoint(rt.rect.center));
        }

        private static string PathIn(Transform t, Transform window)
        {
            var sb = new StringBuilder(t.name);
            // The path climbs through the window itself and stops at its parent. A button Buy
            // under Panel in window Shop gives "Shop/Panel/Buy", the form Resolve reads back.
            for (var p = t.parent; p != null && p != window.parent; p = p.parent) sb.Insert(0, p.name + "/");
            return sb.ToString();
        }

        /// <summary>Where the player sees a world point when the camera's image fills the screen rectangle from..to.</summary>
        private static Vector2 OnScreen(Camera cam, Vector2 from, Vector2 to, Vector3 world) =>
            from + Vector2.Scale(to - from, cam.WorldToViewportPoint(world));

        /// <summary>Whether a world point lies in front of the camera and, unless only that is asked, inside its image.</summary>
        private static bool Seen(Camera cam, Vector3 world, bool inImage = true)
        {
            var v = cam.WorldToViewportPoint(world);
            // A viewport z above 0 means in front of the camera; x and y from 0 to 1 mean inside
            // its image.
            return v.z > 0 && (!inImage || v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1);
        }

        /// <summary>Its name, told apart by its parent's where others listed share it (a part's "Slide/Mesh").</summary>
        private static string Named(Component c, System.Collections.Generic.IEnumerable<Component> listed) =>
            listed.Count(o => o.name == c.name) > 1 && c.transform.parent != null ? c.transform.parent.name + "/" + c.name : c.name;

        /// <summary>
        /// Output has three parts. The first is each open window's buttons, toggles and texts. The
        /// second is what cameras show through RawImages in those windows. The third is the main
        /// camera's 3D colliders with their on-screen size.
        /// </summary>
        private static void Screen()
        {
            foreach (var window in Windows())
            {
                Console.WriteLine("window " + window.name);
                foreach (var c in window.GetComponentsInChildren<Component>())
                {
                    string path = PathIn(c.transform, window);
                    var at = Centre(c.gameObject);
                    // The first matching case wins. Other component types print nothing, and an
                    // object with both a Button and a Text prints a line for each.
                    switch (c)
                    {
                        case Button b:
                            // Coordinates are rounded to whole pixels.
                            Console.WriteLine($"  button {path} at ({at.x:0},{at.y:0}){(b.interactable ? "" : " (disabled)")}");
                            break;
                        case Toggle tg:
                            Console.WriteLine($"  toggle {path} {(tg.isOn ? "on" : "off")} at ({at.x:0},{at.y:0})");
                            break;
                        case TMP_Text tmp:
                            Console.WriteLine($"  text {path}: \"{tmp.text}\"");
                            break;
                        case Text text:
                            Console.WriteLine($"  text {path}: \"{text.text}\"");
                            break;
                    }
                }
            }
            // What each camera that renders into a RawImage of an open window shows, where that RawImage shows it.
            foreach (var view in Windows().SelectMany(w => w.GetComponentsInChildren<RawImage>()).Where(r => r.texture != null))
            {
                var rt = view.rectTransform;
                Vector2 from = RectTransformUtility.WorldToScreenPoint(null, rt.TransformPoint(rt.rect.min));
                // The RawImage's bottom-left and top-right corners on screen bound the area the
                // camera's viewport is mapped into.
                Vector2 to = RectTransformUtility.WorldToScreenPoint(null, rt.TransformPoint(rt.rect.max));
                // Every camera rendering into this RawImage's texture is listed, so one image can
                // show several cameras.
                foreach (var viewCam in UnityEngine.Object.FindObjectsOfType<Camera>().Where(c => c.targetTexture == view.texture))
                {
                    // A collider's centre may lie beyond the image (a wall outside the map), a text's not.
                    var colliders = UnityEngine.Object.FindObjectsOfType<Collider2D>()
                        .Where(c => c.enabled && (viewCam.cullingMask & (1 << c.gameObject.layer)) != 0 && Seen(viewCam, c.transform.TransformPoint(c.offset), false)).ToList();
                    foreach (var col in colliders)
                    {
                        // With from=(100,200), to=(300,400) and viewport point (0.5,0.25),
                        // OnScreen gives (100+200*0.5, 200+200*0.25) = (200,250).
                        var p = OnScreen(viewCam, from, to, col.transform.TransformPoint(col.offset));
                        Console.WriteLine($"map {Named(col, colliders)} at ({p.x:0},{p.y:0})");
                    }
                    // Only TMP and legacy texts outside the UI root are kept, and only those
                    // inside the camera's image.
                    var texts = UnityEngine.Object.FindObjectsOfType<Graphic>()
                        .Where(g => (g is TMP_Text || g is Text) && !g.transform.IsChildOf(GameModule.UI.Root) && Seen(viewCam, g.transform.position)).ToList();
                    foreach (var text in texts)
                    {
                        var p = OnScreen(viewCam, from, to, text.transform.position);
                        // The filter above keeps only TMP_Text and Text, so the cast to Text
                        // applies to the rest.
                        Console.WriteLine($"map text {Named(text, texts)}: \"{(text as TMP_Text)?.text ?? ((Text)text).text}\" at ({p.x:0},{p.y:0})");
                    }
                }
            }
            // Without a main camera, the world part is skipped.
            var cam = Camera.main;
            if (cam == null) return;
            var screen = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
            // A 3D collider is listed when its bounds' centre is inside the main camera's image.
            var seen = UnityEngine.Object.FindObjectsOfType<Collider>().Where(c => c.enabled && Seen(cam, c.bounds.center)).ToList();
            foreach (var col in seen)
            {
                string name = Named(col, seen);
                var b = col.bounds;
                var at = OnScreen(cam, Vector2.zero, screen, b.center);
                // min starts at the largest float and max at its negation, so the first corner
                // sets both.
                Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    // Bit 0 of i picks the x sign, bit 1 the y sign and bit 2 the z sign. For i=5
                    // the factors are (1*2-1, 0-1, 4/2-1) = (1,-1,1), giving all eight corners of
                    // the box.
                    var p = OnScreen(cam, Vector2.zero, screen, b.center + Vector3.Scale(b.extents, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)));
                    min = Vector2.Min(min, p);
                    max = Vector2.Max(max, p);
                }
                // The size is the width and height of the screen rectangle enclosing the eight
                // projected corners.
                Console.WriteLine($"world {name} at ({at.x:0},{at.y:0}) size {max.x - min.x:0}x{max.y - min.y:0}");
            }
        }
    }
}
