// The host's console: one command a line, each answered on the writer. It feeds the input the
// engine stand-in reads and shows what is on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// Each Execute runs one line against the loaded scene. Most commands then call
    /// EngineHost.Step, so their effect has gone through one frame before the next line. The writer
    /// only receives error notes and what show prints.
    /// </summary>
    public class Commands
    {
        public const string Help =
            "load N | click OBJECT METHOD [ARG] | click BUTTON | toggle OBJECT | type OBJECT TEXT | wait SECONDS | tilt X Y Z | joystick H V | key KEY down|up | " +
            "swipe X1 Y1 X2 Y2 [FINGERS] | press OBJECT | release OBJECT | " +
            "ad finished|skipped|failed|notready | seed N | show | quit   (OBJECT: a name, or name#2 for the second of that name)";

        readonly TextWriter output;
        public Commands(TextWriter output) { this.output = output; }

        /// <summary>Runs one command line; false once the session should end (quit, or the game quit).</summary>
        public bool Execute(string line)
        {
            // Double quotes keep spaces inside one word, so a quoted text reaches type or click
            // whole.
            string[] words = Split(line);
            // A blank line does nothing and keeps the session going.
            if (words.Length == 0) return true;
            try
            {
                // Only the command word is lower-cased; arguments keep their case. The result is
                // false after quit or exit, or once a step has set EngineHost.QuitRequested.
                return Run(words[0].ToLowerInvariant(), words.Skip(1).ToArray()) && !EngineHost.QuitRequested;
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                // A missing argument (IndexOutOfRangeException), a bad number (FormatException) or
                // an unknown object, method or enum name (ArgumentException) is reported with the
                // help text and the session goes on; any other exception reaches the caller.
                output.WriteLine("? " + e.Message + " (" + Help + ")");
                return true;
            }
        }

        bool Run(string command, string[] a)
        {
            switch (command)
            {
                case "load": SceneManager.LoadScene(Int(a[0])); EngineHost.Step(); break;
                case "click":
                    // One word taps a Button. With more words, the second names a method and all
                    // words after it are joined into one argument: click X m a b passes "a b".
                    if (a.Length == 1) Tap(Find(a[0]));
                    else Click(Find(a[0]), a[1], a.Length > 2 ? string.Join(" ", a.Skip(2)) : null);
                    EngineHost.Step();
                    break;
                case "toggle": Toggle toggle = Find(a[0]).GetComponent<Toggle>(); toggle.isOn = !toggle.isOn; EngineHost.Step(); break;
                // type sets the text directly and steps no frame; ad and seed below step none
                // either.
                case "type": Find(a[0]).GetComponent<Text>().text = a.Length > 1 ? string.Join(" ", a.Skip(1)) : ""; break;
                case "wait": EngineHost.Run(Float(a[0])); break;
                case "tilt": EngineHost.Tilt(new Vector3(Float(a[0]), Float(a[1]), Float(a[2]))); EngineHost.Step(); break;
                case "joystick": EngineHost.SetAxis("Horizontal", Float(a[0])); EngineHost.SetAxis("Vertical", Float(a[1])); EngineHost.Step(); break;
                // The key goes down unless the second word is exactly "up", so "key Space" alone
                // presses it; the key name is matched ignoring case.
                case "key": EngineHost.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), a[0], true), a.Length < 2 || a[1] != "up"); EngineHost.Step(); break;
                case "swipe": Swipe(new Vector2(Float(a[0]), Float(a[1])), new Vector2(Float(a[2]), Float(a[3])), a.Length > 4 ? Int(a[4]) : 1); break;
                case "press": Click(Find(a[0]), "SetDownState", null); EngineHost.Step(); break;
                case "release": Click(Find(a[0]), "SetUpState", null); EngineHost.Step(); break;
                case "ad": Ad(a[0]); break;
                case "seed": UnityEngine.Random.InitState(Int(a[0])); break;
                case "show": Show(); break;
                case "quit": case "exit": return false;
                default: output.WriteLine("? unknown command " + command + " (" + Help + ")"); break;
            }
            return true;
        }

        /// <summary>Finds an active scene object by name; "name#2" is the second of that name.</summary>
        public static GameObject Find(string name)
        {
            // index starts at 1 and a '#' at position 0 is not a suffix. "ball#2" gives name
            // "ball" and index 2, so Skip(1) takes the second match. For "a#x" TryParse fails and
            // leaves index 0, the name stays whole, and Skip(-1) skips nothing.
            int index = 1, hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
            // Only active objects count, in EngineHost.SceneObjects order, the same filter and
            // order Show uses, so a name#2 that show prints finds that object again.
            GameObject found = EngineHost.SceneObjects().Where(g => g.activeInHierarchy && g.name == name).Skip(index - 1).FirstOrDefault();
            if (found == null) throw new ArgumentException("no object named " + name);
            return found;
        }

        /// <summary>Calls a handler as a UI button or event trigger would, converting its argument.</summary>
        public static void Click(GameObject target, string method, string arg)
        {
            // The first script in GetComponents order that has a method with this name and
            // parameter count is called. Overloads are told apart only by that count, and later
            // scripts are not tried.
            foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
                if (m == null) continue;
                // The argument is converted with the invariant culture, so "0.5" becomes 0.5f for
                // a float parameter.
                object[] args = arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
                try { m.Invoke(script, args); }
                catch (TargetInvocationException e) { EngineHost.Errors.Add(e.InnerException); Console.Error.WriteLine(e.InnerException); }
                return;
            }
            throw new ArgumentException("no script on " + target.name + " has " + method + (arg == null ? "()" : "(arg)"));
        }

        /// <summary>Taps a UI button: its onClick listeners run, as the scene wired them.</summary>
        static void Tap(GameObject target)
        {
            Button button = target.GetComponent<Button>();
            if (button == null) throw new ArgumentException(target.name + " is not a button");
            button.onClick.Invoke();
        }

        /// <summary>A finger down at from, moved, and lifted at to, a frame each; more fingers stay still.</summary>
        public static void Swipe(Vector2 from, Vector2 to, int fingers)
        {
            // Fingers 1 to fingers-1 stay still at (100·i, 100); with fingers 1 there are none.
            // With fingers 0, Range gets count -1 and throws ArgumentOutOfRangeException, an
            // ArgumentException that Execute reports.
            Touch[] still = Enumerable.Range(1, fingers - 1)
                .Select(i => new Touch { fingerId = i, position = new Vector2(100 * i, 100), phase = TouchPhase.Stationary }).ToArray();
            foreach (var (position, phase) in new[] { (from, TouchPhase.Began), (to, TouchPhase.Moved), (to, TouchPhase.Ended) })
            {
                EngineHost.SetTouches(still.Concat(new[] { new Touch { fingerId = 0, position = position, phase = phase } }).ToArray());
                EngineHost.Step();
            }
            // Four steps in all: Began at from, Moved to to, Ended at to, then a frame with no
            // touches.
            EngineHost.SetTouches();
            EngineHost.Step();
        }

        void Ad(string outcome)
        {
            // Readiness is set before the outcome is parsed, so a misspelled outcome still marks
            // ads ready before its ArgumentException is reported.
            Advertisement.isReadyForHost = outcome != "notready";
            if (outcome != "notready") Advertisement.resultForHost = (ShowResult)Enum.Parse(typeof(ShowResult), outcome, true);
        }

        public void Show()
        {
            Scene scene = SceneManager.GetActiveScene();
            output.WriteLine("scene " + scene.buildIndex + " " + scene.name);
            List<GameObject> all = EngineHost.SceneObjects().Where(g => g.activeInHierarchy).ToList();
            output.WriteLine("canvases: " + string.Join(", ", all.Select(g => g.GetComponent<Canvas>()).Where(c => c != null && c.enabled).Select(c => c.name)));
            foreach (Text t in all.Select(g => g.GetComponent<Text>()).Where(t => t != null && t.enabled && t.text != "" && OnScreen(t.transform)))
                output.WriteLine("  " + t.name + ": " + t.text.Replace("\n", " / "));
            var seen = new Dictionary<string, int>();
            foreach (Shoot s in all.Select(g => g.GetComponent<Shoot>()).Where(s => s != null))
            {
                // Repeated character names get #2, #3 in the order shown, matching what Find
                // expects.
                seen[s.name] = seen.TryGetValue(s.name, out int n) ? n + 1 : 1;
                output.WriteLine("character " + s.name + (seen[s.name] > 1 ? "#" + seen[s.name] : "") + " lives " + s.lifes + " at " + s.transform.position);
            }
        }

        /// <summary>Not inside a hidden canvas.</summary>
        static bool OnScreen(Transform t)
        {
            for (; t != null; t = t.parent)
                if (t.GetComponent<Canvas>() != null && !t.GetComponent<Canvas>().enabled) return false;
            return true;
        }

        static string[] Split(string line)
        {
            var words = new List<string>();
            string[] parts = line.Trim().Split('"');
            for (int i = 0; i < parts.Length; i++)
                if (i % 2 == 1) words.Add(parts[i]);
                else words.AddRange(parts[i].Split(' ', StringSplitOptions.RemoveEmptyEntries));
            return words.ToArray();
        }

        /// <summary>
        /// The invariant culture makes "1.5" parse the same on any machine locale.
        /// </summary>
        static int Int(string s) { return int.Parse(s, CultureInfo.InvariantCulture); }
        static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    }
}
