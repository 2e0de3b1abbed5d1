/*
 * Drives a running game session from typed commands. Start resets the engine host, registers the
 * scene builders, loads the first scene at once and runs one frame. Run splits each line into a
 * verb and the rest, then acts on live objects: it finds them by name or type, sets UI controls
 * and input state, or calls public methods by reflection. Commands that change state fall through
 * to one frame after the switch so their effects settle; quit, wait, frames, scene, show and
 * unknown verbs return early instead. A failing command is printed and the loop goes on, and Stop
 * ends the engine host.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Player
{
    /// <summary>The host's part: registers the scenes, loads scene 0, runs frames and carries out the typed commands.</summary>
    public static class Host
    {
        public static void Start()
        {
            EngineHost.Reset();
            Scenes.Register();
            SceneManager.LoadNow(Scenes.First, LoadSceneMode.Single);
            EngineHost.Frame();
        }

        public static void Stop() => EngineHost.Quit();

        /// <summary>Carries out one typed command; false for quit.</summary>
        public static bool Run(string line)
        {
            // With a count of 2 the second entry keeps everything after the verb, spaces included,
            // so names and texts with spaces reach the helpers whole.
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped without running a frame.
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            var rest = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                switch (words[0])
                {
                    // This is the only false result, and it ends the reading loop in Main.
                    case "quit": return false;
                    // wait and frames advance engine time themselves, so they return before the
                    // trailing frame.
                    case "wait": EngineHost.RunSeconds(Number(rest)); return true;
                    case "frames": EngineHost.RunFrames((int)Number(rest)); return true;
                    case "scene": ShowScenes(); return true;
                    case "show": Show(rest); return true;
                    case "press": Press(rest); break;
                    // A button that is not interactable is only reported, and the trailing frame
                    // still runs.
                    case "click": { var b = Ui<Button>(rest, out _); if (b != null && b.interactable) b.onClick.Invoke(); else if (b != null) Console.WriteLine(rest + " is not interactable"); break; }
                    // Setting the text and then firing onEndEdit with the same text acts like a
                    // user finishing an edit.
                    case "type": { var f = Ui<InputField>(rest, out var text); if (f != null) { f.text = text; f.onEndEdit.Invoke(text); } break; }
                    // Any argument other than "on", including none, turns the toggle off.
                    case "toggle": { var t = Ui<Toggle>(rest, out var on); if (t != null) t.isOn = on == "on"; break; }
                    case "slide": { var s = Ui<Slider>(rest, out var v); if (s != null) s.value = Number(v); break; }
                    case "key": Key(rest); break;
                    // Usage is "axis NAME VALUE"; a missing value throws, and the catch below
                    // reports it.
                    case "axis": { var a = rest.Split(' '); Input.SetAxis(a[0], Number(a[1])); break; }
                    case "touch": Touch(rest); break;
                    case "goto": Goto(rest); break;
                    case "pointer": Pointer(rest); break;
                    case "app": EngineHost.Pause(rest == "pause"); break; // app pause|resume: to the background and back; the time between is real time
                    // Unknown verbs return before the frame, so a mistyped line does not advance
                    // the game.
                    default: Console.WriteLine("unknown command: " + words[0]); return true;
                }
            }
            catch (Exception e) { Console.WriteLine("command failed: " + line + ": " + (e.InnerException ?? e).Message); }
            // A failed command still reaches this frame.
            EngineHost.Frame();
            return true;
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same on any machine locale; bad text throws
        /// a FormatException.
        /// </summary>
        static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>
        /// Passing !activeOnly includes inactive objects when asked; the first object with the
        /// exact name is returned.
        /// </summary>
        static GameObject Find(string name, bool activeOnly = true) =>
            Object.FindObjectsOfType<Transform>(!activeOnly).Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

        /// <summary>The UI component on the active object named by the first word; the rest of the text comes back.</summary>
        static T Ui<T>(string rest, out string argument) where T : Component
        {
            // For "Name hello world" the name is "Name" and the argument is "hello world", so the
            // object name itself cannot hold spaces here.
            var words = rest.Split(' ', 2);
            argument = words.Length > 1 ? words[1] : "";
            var go = Find(words[0]);
            // A missing object and an object without T both give null plus a printed message, so
            // every caller checks for null.
            var c = go == null ? null : go.GetComponent<T>();
            if (c == null) Console.WriteLine("no active " + typeof(T).Name + " named " + words[0]);
            return c;
        }

        static void Press(string rest)
        {
            var words = rest.Split(' ', 2);
            // The last dot separates type from method; without a dot Substring throws, and Run
            // reports it as a failed command.
            int dot = words[0].LastIndexOf('.');
            string typeName = words[0].Substring(0, dot), methodName = words[0].Substring(dot + 1);
            // For "Car#2.Honk" typeName is "Car#2" and nth is 1, so the first match is skipped.
            int nth = typeName.Contains('#') ? int.Parse(typeName.Split('#')[1]) - 1 : 0; // Type#N: the N-th active one, in hierarchy order
            typeName = typeName.Split('#')[0];
            // Only the short type name is compared, and disabled or inactive behaviours never
            // match.
            var target = Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.GetType().Name == typeName && b.isActiveAndEnabled).Skip(nth).FirstOrDefault();
            if (target == null) { Console.WriteLine("no active " + typeName); return; }
            // The whole remainder becomes a single string argument, so at most one parameter is
            // filled from the command.
            var args = words.Length > 1 ? new[] { words[1] } : new string[0];
            // With one argument, M(string a, int b = 3) qualifies: one required parameter and two
            // in total, while M() does not; the first qualifying overload wins.
            var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
            if (method == null) { Console.WriteLine("no method " + words[0]); return; }
            var parameters = method.GetParameters();
            // Parameters past the supplied argument take their declared defaults.
            var values = parameters.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            var result = method.Invoke(target, values);
            // An iterator method's body runs only when stepped, so a returned IEnumerator is
            // started as a coroutine on the target.
            if (result is System.Collections.IEnumerator routine) target.StartCoroutine(routine);
        }

        /// <summary>
        /// Tried in order: string as is, enum by name (case-sensitive), bool, HTML colour, then
        /// ChangeType with the invariant culture; any failure throws to Run's catch.
        /// </summary>
        static object Convert(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(bool)) return bool.Parse(text);
            if (type == typeof(Color)) return ColorUtility.TryParseHtmlString(text, out var color) ? color : throw new FormatException("not a colour: " + text);
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "key Jump down" holds the button and any other second word releases it; "key Jump" alone
        /// taps it: pressed for one frame, then released before Run's frame.
        /// </summary>
        static void Key(string rest)
        {
            var words = rest.Split(' ');
            if (words.Length > 1) { Input.SetButton(words[0], words[1] == "down"); return; }
            Input.SetButton(words[0], true);
            EngineHost.Frame();
            Input.SetButton(words[0], false);
        }

        static void Touch(string rest)
        {
            var w = rest.Split(' ');
            // "touch none" clears every touch.
            if (w[0] == "none") { Input.SetTouches(); return; }
            // For "touch 10 20 30 40 moved" the count is 5, so the last word is the phase (Moved),
            // and fingers 0 and 1 sit at (10,20) and (30,40); with an even count the phase is
            // Began.
            var phase = w.Length % 2 == 1 ? Enum.Parse<TouchPhase>(w[^1], true) : TouchPhase.Began; // touch X1 Y1 [X2 Y2 ...] [phase]: one finger per pair
            Input.SetTouches(Enumerable.Range(0, w.Length / 2).Select(i => new UnityEngine.Touch { fingerId = i, position = new Vector2(Number(w[2 * i]), Number(w[2 * i + 1])), phase = phase }).ToArray());
        }

        /// <summary>A finger down on or up from the UI element NAME: its pointer handlers are called.</summary>
        static void Pointer(string rest)
        {
            // Usage is "pointer NAME [up]": any second word but "up", or none, is a press.
            var w = rest.Split(' ');
            var go = Find(w[0]);
            if (go == null) { Console.WriteLine("no active object named " + w[0]); return; }
            var data = new UnityEngine.EventSystems.PointerEventData();
            // Only components on the named object itself are called, each with the same fresh
            // event data.
            foreach (var c in go.GetComponents<Component>())
                if (w.Length > 1 && w[1] == "up") (c as UnityEngine.EventSystems.IPointerUpHandler)?.OnPointerUp(data);
                else (c as UnityEngine.EventSystems.IPointerDownHandler)?.OnPointerDown(data);
        }

        /// <summary>
        /// Usage is "goto WHO WHERE"; only the position is copied and the rotation stays.
        /// </summary>
        static void Goto(string rest)
        {
            var w = rest.Split(' ');
            GameObject who = null, where = null;
            // Each split point is tried in turn: for "Red Car Start" it tries "Red" with "Car
            // Start", then "Red Car" with "Start", and it stops once both names resolve.
            for (int i = 1; i < w.Length && (who == null || where == null); i++) // names may hold spaces
            { who = Find(string.Join(" ", w.Take(i))); where = Find(string.Join(" ", w.Skip(i))); }
            if (who == null || where == null) { Console.WriteLine("no active objects named " + rest); return; }
            who.transform.position = where.transform.position;
        }

        static void ShowScenes()
        {
            // Each loaded scene is listed with its build index, an active mark and its root
            // objects that are themselves active.
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                var s = SceneManager.GetSceneAt(i);
                Console.WriteLine("scene " + s.buildIndex + " " + s.name + (s == SceneManager.GetActiveScene() ? " (active)" : "") + ": "
                    + string.Join(", ", s.GetRootGameObjects().Where(g => g.activeSelf).Select(g => g.name)));
            }
            // Objects kept across loads report the scene name "DontDestroyOnLoad", so their root
            // transforms are listed separately.
            var kept = Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.gameObject.scene.name == "DontDestroyOnLoad");
            Console.WriteLine("kept across loads: " + string.Join(", ", kept.Select(t => t.name)));
        }

        static void Show(string name)
        {
            // An active match is preferred, and inactive objects are searched only if none is
            // found.
            var go = Find(name) ?? Find(name, false);
            if (go == null) { Console.WriteLine("no object named " + name); return; }
            Console.WriteLine(go.name + (go.activeInHierarchy ? " (active)" : " (inactive)") + ": " + string.Join(", ", go.GetComponents<Component>()
                .Select(c => c.GetType().Name + (c is Behaviour { enabled: false } || c is Renderer { enabled: false } ? " (off)" : ""))));
            // Texts on inactive children are included and marked hidden; empty texts are left out.
            foreach (var text in go.GetComponentsInChildren<Text>(true).Where(t => !string.IsNullOrEmpty(t.text)))
                Console.WriteLine("  " + text.name + (text.gameObject.activeInHierarchy ? "" : " (hidden)") + ": " + text.text);
        }
    }
}
