/*
 * Drives the game without a player. Start resets the runtime, points prefs and persistent data at
 * the data folder, registers the scenes and loads one. Each typed command then acts on scene
 * objects and advances time by fixed 1/60 s frames. Input commands find their targets by name or
 * screen position and skip inactive objects and anything under a non-interactable canvas group or
 * a hiding animator; they then call the matching UI handlers directly. Screen and Prefs write text
 * snapshots of what is visible and what is stored, and most commands, including most failures, end
 * by running at least one frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// One run of the game: Unity's part (scenes, frames, input) and the typed commands.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Each Frame advances the runtime by this fixed step, so one simulated second is 60
        /// frames.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        public readonly string DataFolder;
        readonly TextWriter output;
        public bool ClearPrefsOnStart;
        public bool Quit { get { return Runtime.QuitRequested; } }

        public Session(string dataFolder, TextWriter output)
        {
            DataFolder = dataFolder;
            this.output = output;
        }

        /// <summary>A fresh start of the program: every static back to its first value, then the scene.</summary>
        public void Start(string scene = "0")
        {
            Runtime.Reset(typeof(StartSceneUIMain).Assembly, typeof(Session).Assembly);
            Runtime.Out = output;
            // The prefs folder is set before Reload reads it, and both happen before the scene
            // loads, so its scripts see the saved values.
            PlayerPrefs.DataFolder = DataFolder;
            PlayerPrefs.Reload();
            Application.persistentDataPath = DataFolder;
            // Resource files are looked up beside the built program.
            Runtime.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
            Scenes.Register(this);
            Runtime.LoadScene(scene);
            Frame();
        }

        public void Frame() { Runtime.Frame(FrameTime); }

        public void Wait(float seconds)
        {
            // Time is rounded to whole frames with a floor of one: Wait(0.5) runs 30 frames and
            // Wait(0) still runs 1. It stops early if a quit is requested.
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !Quit; i++) Frame();
        }

        public void Run(string line)
        {
            string[] a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) return;
            // Numbers are parsed with the invariant culture, so 0.5 reads the same on every
            // machine locale.
            Func<int, float> f = i => float.Parse(a[i], CultureInfo.InvariantCulture);
            try
            {
                switch (a[0])
                {
                    case "click": Click(a[1]); break;
                    // The form is drag x1 y1 x2 y2 [hold]; a sixth word of hold keeps the finger
                    // down for a later lift.
                    case "drag": Drag(f(1), f(2), f(3), f(4), a.Length > 5 && a[5] == "hold"); break;
                    case "lift": Lift(); break;
                    case "press": Pointer(a[1], true); break;
                    case "release": Pointer(a[1], false); break;
                    case "mouse": Mouse(a[1]); break;
                    case "gui": GUI.Click(f(1), f(2)); Frame(); break;
                    // Key names match KeyCode ignoring case, and an unknown name throws
                    // ArgumentException, which is caught below.
                    case "key": Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); Frame(); break;
                    case "select": Select(a[1], int.Parse(a[2])); break;
                    case "wait": Wait(f(1)); break;
                    case "scene": Runtime.LoadScene(a[1]); Frame(); break;
                    case "screen": output.Write(Screen()); Frame(); break;
                    case "prefs": output.Write(Prefs()); Frame(); break;
                    // An unknown command prints a notice and runs no frame.
                    default: output.WriteLine("[host] unknown command: " + a[0]); break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                // Only missing words, bad numbers and unknown enum names end up here, with no
                // frame run; any other exception leaves Run.
                output.WriteLine("[host] cannot do that: " + line.Trim() + " (" + e.Message + ")");
            }
        }

        /// <summary>The active object of that name, the last one built when several share it.</summary>
        public GameObject Find(string name)
        {
            return Runtime.SceneObjects().LastOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public string TextOf(string name)
        {
            GameObject go = Find(name);
            // Returns null when no active object has that name or when the object has no Text.
            return go == null ? null : go.GetComponent<Text>()?.text;
        }

        /// <summary>A window closed or a button hidden by its animator is left out of the screen.</summary>
        static bool Hidden(Animator anim) { return anim != null && (anim.GetBool("End") || anim.GetBool("Hide")); }

        /// <summary>
        /// Walks from the object up to the root. Any enabled canvas group that is not interactable
        /// or does not block raycasts, or any hiding animator, on the object or an ancestor makes
        /// it unreachable.
        /// </summary>
        static bool Interactable(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.gameObject.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && (!g.interactable || !g.blocksRaycasts)) return false;
                if (Hidden(t.gameObject.GetComponent<Animator>())) return false;
            }
            return true;
        }

        public bool Click(string name)
        {
            // Of all active, reachable objects with this name, the last one that carries a Button
            // is used.
            Button b = Runtime.SceneObjects().Where(g => g.name == name && g.activeInHierarchy && Interactable(g))
                .Select(g => g.GetComponent<Button>()).LastOrDefault(x => x != null);
            // A button that is disabled or not interactable counts as absent, so this prints a
            // notice, runs one frame and returns false.
            if (b == null || !b.interactable || !b.enabled)
            {
                output.WriteLine("[host] no button " + name + " to press");
                Frame();
                return false;
            }
            b.onClick.Invoke();
            Frame();
            return true;
        }

        static PointerEventData Pointer(float x, float y)
        {
            return new PointerEventData { position = new Vector2(x, y), pressPosition = new Vector2(x, y) };
        }

        GameObject held;
        Vector2 heldAt;

        /// <summary>A touch drag through the pointer handlers of the object under the start point; hold keeps the finger down.</summary>
        public void Drag(float x1, float y1, float x2, float y2, bool hold = false)
        {
            var start = new Vector2(x1, y1);
            // The target is the last active, reachable object whose RectTransform screen rectangle
            // contains the start point and that has any event handler component.
            GameObject target = Runtime.SceneObjects().Where(g => g.activeInHierarchy && Interactable(g)
                    && g.transform is RectTransform r && r.ScreenRect().Contains(start)
                    && g.GetComponents<IEventSystemHandler>().Length > 0).LastOrDefault();
            if (target == null) { output.WriteLine("[host] nothing to drag there"); Frame(); return; }
            // Down and begin-drag fire at the start point, then one frame runs, then four drag
            // steps each followed by a frame. A drag from y 100 to 500 reports y 200, 300, 400 and
            // 500.
            foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(Pointer(x1, y1));
            foreach (var h in target.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(Pointer(x1, y1));
            Frame();
            const int steps = 4;
            for (int i = 1; i <= steps; i++)
            {
                foreach (var h in target.GetComponents<IDragHandler>())
                    h.OnDrag(Pointer(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps));
                Frame();
            }
            // The end point is stored so that Lift releases where the drag stopped, even after
            // later waits.
            held = target;
            heldAt = new Vector2(x2, y2);
            if (!hold) Lift();
        }

        /// <summary>Lifts the finger of a held drag where it stopped.</summary>
        public void Lift()
        {
            GameObject target = held;
            // Cleared before the check, so a second lift reports that no finger is down.
            held = null;
            if (target == null) { output.WriteLine("[host] no finger down to lift"); Frame(); return; }
            foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(Pointer(heldAt.x, heldAt.y));
            foreach (var h in target.GetComponents<IEndDragHandler>()) h.OnEndDrag(Pointer(heldAt.x, heldAt.y));
            Frame();
        }

        public void Pointer(string name, bool down)
        {
            GameObject go = Find(name);
            if (go == null || !Interactable(go)) { output.WriteLine("[host] no " + name + " to press"); Frame(); return; }
            // The object's position is used as the pointer position for its handlers.
            Vector2 p = go.transform.position;
            if (down) foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(Pointer(p.x, p.y));
            else foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(Pointer(p.x, p.y));
            Frame();
        }

        public void Mouse(string name)
        {
            GameObject go = Find(name);
            if (go == null || go.GetComponent<Collider2D>() == null || !Interactable(go)) { output.WriteLine("[host] no collider " + name + " to click"); Frame(); return; }
            // Sends OnMouseDown as a message, as a mouse press on the collider would.
            Runtime.Send(go, "OnMouseDown");
            Frame();
        }

        public void Select(string name, int index)
        {
            Dropdown d = Find(name)?.GetComponent<Dropdown>();
            if (d == null) { output.WriteLine("[host] no dropdown " + name); Frame(); return; }
            d.value = index;
            Frame();
        }

        /// <summary>
        /// Prints two decimals in the invariant culture: (1.5, -28.45) prints as (1.50, -28.45).
        /// </summary>
        static string Point(Vector3 p) { return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", p.x, p.y); }

        /// <summary>What a player would see: the camera, texts, sprites, lines, particles, buttons, open windows and faded groups.</summary>
        public string Screen()
        {
            var sb = new StringBuilder("--- screen (" + Runtime.FrameCount + ") ---\n");
            Camera cam = Camera.main;
            if (cam != null)
                sb.Append(string.Format(CultureInfo.InvariantCulture, "camera at {0} size {1:0.00} rotation {2:0.00}\n",
                    Point(cam.transform.position), cam.orthographicSize, cam.transform.eulerAngles.z));
            // Only root objects start a walk, and Describe recurses into their children.
            foreach (GameObject root in Runtime.SceneObjects().Where(g => g.transform.parent == null)) Describe(root, 0, "", sb);
            foreach (GUI.Item i in GUI.Drawn)
                sb.Append("gui " + (i.button ? "button" : "box") + " \"" + i.text + "\" at " + i.rect.x + "," + i.rect.y + "\n");
            return sb.ToString();
        }

        static void Describe(GameObject go, int depth, string path, StringBuilder sb)
        {
            // An inactive object, an animator flagged End or Hide, or a canvas group at alpha 0 or
            // less drops the object and its whole subtree from the dump.
            if (!go.activeSelf) return;
            var parts = new List<string>();
            Animator anim = go.GetComponent<Animator>();
            if (Hidden(anim)) return;
            // An End flag marks a window and an On flag a toggle, whether or not the flag is set.
            if (anim != null && anim.bools.ContainsKey("End")) parts.Add("(window)");
            if (anim != null && anim.bools.ContainsKey("On")) parts.Add(anim.GetBool("On") ? "(on)" : "(off)");
            CanvasGroup cg = go.GetComponent<CanvasGroup>();
            if (cg != null && cg.alpha < 1f)
            {
                if (cg.alpha <= 0f) return;
                parts.Add("(alpha " + cg.alpha.ToString("0.00", CultureInfo.InvariantCulture) + ")");
            }
            Text text = go.GetComponent<Text>();
            // Texts that are empty or fainter than alpha 0.05 are left out, so a text coloured
            // Color.clear does not appear.
            if (text != null && text.text.Length > 0 && text.color.a > 0.05f) parts.Add("\"" + text.text + "\"");
            UILabel label = go.GetComponent<UILabel>();
            if (label != null && label.text.Length > 0) parts.Add("\"" + label.text + "\"");
            Image image = go.GetComponent<Image>();
            if (image != null && image.sprite) parts.Add("[" + image.sprite.name + "]");
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            if (sr != null && sr.sprite) parts.Add("[" + sr.sprite.name + "]");
            LineRenderer line = go.GetComponent<LineRenderer>();
            // A line whose points all coincide, such as a collapsed explosion line, is skipped;
            // otherwise its count and its first and last points are shown.
            if (line != null && line.enabled && line.positions.Distinct().Count() > 1)
                parts.Add("<line " + line.positionCount + " points " + Point(line.GetPosition(0)) + " .. " + Point(line.GetPosition(line.positionCount - 1)) + ">");
            ParticleSystem particles = go.GetComponent<ParticleSystem>();
            if (particles != null && particles.emissionEnabled) parts.Add("<particles>");
            if (go.GetComponent<Button>() != null) parts.Add("<button>");
            Dropdown dd = go.GetComponent<Dropdown>();
            // Shows the selected option's text only when the value indexes an existing option.
            if (dd != null && dd.options.Count > dd.value) parts.Add("<dropdown: " + dd.options[dd.value].text + ">");
            // An object with nothing to show gets no line of its own. Its name becomes a path
            // prefix for its children at the same depth, so a bare root A whose child B has a text
            // prints as A/B followed by the text.
            if (parts.Count > 0) sb.Append(new string(' ', depth * 2) + path + go.name + " " + string.Join(" ", parts) + "\n");
            for (int i = 0; i < go.transform.childCount; i++)
                Describe(go.transform.GetChild(i).gameObject, parts.Count > 0 ? depth + 1 : depth, parts.Count > 0 ? "" : path + go.name + "/", sb);
        }

        public string Prefs()
        {
            var sb = new StringBuilder("--- prefs ---\n");
            foreach (var p in PlayerPrefs.All()) sb.Append(p.Key + " = " + p.Value + "\n");
            return sb.ToString();
        }
    }
}
