using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The player's device: takes one command a line and prints what the screen shows.
    //   frames N | click PATH | send PATH METHOD [ARG] | type PATH TEXT | key KEYCODE | screen
    // (type on a Dropdown picks the option of index TEXT, on a Slider drags it to the value TEXT)
    // (click taps a Button, a Toggle, or else what takes a pointer click, e.g. a tab, or else puts the pointer on a 2D collider)
    // (a GameObject ARG is a PATH: the object a tap hits, for the views' ProcessTouch; a method of several parameters
    // takes one word each, a Vector2 as "x,y")
    // PATH is a GameObject path (the end of it is enough), e.g. Fullscreen/Shop/buyButton.
    public sealed class Device
    {
        private readonly TextWriter _out;

        public Device(TextWriter output)
        {
            _out = output;
        }

        public void Run(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return;
            var rest = parts.Length > 1 ? parts[1] : "";
            try
            {
                switch (parts[0])
                {
                    case "frames":
                        for (int i = int.Parse(rest); i > 0 && !EngineLoop.QuitRequested; i--) Player.Frame();
                        break;
                    case "click": Click(Find(rest)); break;
                    case "send": Send(rest.Split(new[] { ' ' }, 3)); break;
                    case "type": Type(rest.Split(new[] { ' ' }, 2)); break;
                    case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest)); break;
                    case "screen": Screen(); break;
                    default: _out.WriteLine("unknown command: " + parts[0]); break;
                }
            }
            catch (Exception e)
            {
                _out.WriteLine("failed: " + line + ": " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
            _out.Flush();
        }

        public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        // a PATH ending in "#N" is the N-th (from 1) of the objects at that path, in their order in the hierarchy (e.g. rows)
        public static GameObject Find(string path)
        {
            var hash = path.LastIndexOf('#');
            var n = hash > 0 && int.TryParse(path.Substring(hash + 1), out var i) ? i : 0;
            if (n > 0) path = path.Substring(0, hash);
            var matches = UnityEngine.Object.FindObjectsOfType<Transform>()
                .Select(t => (t, p: PathOf(t).Replace("(Clone)", "")))
                .Where(x => x.p == path || x.p.EndsWith("/" + path))
                .OrderBy(x => x.p.Length);
            var found = (n > 0 ? matches.ThenBy(x => Order(x.t), StringComparer.Ordinal).Skip(n - 1) : matches).FirstOrDefault().t;
            if (found == null) throw new ArgumentException("nothing shown at " + path);
            return found.gameObject;
        }

        private static string Order(Transform t) => (t.parent == null ? "" : Order(t.parent) + ".") + t.GetSiblingIndex().ToString("D5");

        private void Click(GameObject go)
        {
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null && toggle.interactable) toggle.isOn = !toggle.isOn;
            else if (go.GetComponent<Button>() is Button b && b.interactable) b.onClick.Invoke();
            else if (go.GetComponent<UnityEngine.EventSystems.IPointerClickHandler>() is UnityEngine.EventSystems.IPointerClickHandler tap && go.GetComponent<Button>() == null) tap.OnPointerClick(null);
            else if (go.GetComponent<Collider2D>() != null) Input.SetMousePosition(go.transform.position);   // the pointer on it, for a raycast
            else _out.WriteLine("not clickable: " + PathOf(go.transform));
        }

        private void Send(string[] args)
        {
            var go = Find(args[0]);
            foreach (var c in go.GetComponents<MonoBehaviour>())
            {
                var methods = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                var m = methods.FirstOrDefault(x => x.Name == args[1] && x.GetParameters().Length == (args.Length > 2 ? 1 : 0))
                    ?? methods.FirstOrDefault(x => x.Name == args[1] && args.Length > 2 && x.GetParameters().Length == args[2].Split(' ').Length);
                if (m == null) continue;
                var words = m.GetParameters().Length > 1 ? args[2].Split(' ') : args.Skip(2).ToArray();   // several ARGs: one word each
                var arg = m.GetParameters().Select((p, i) => Arg(p.ParameterType, words[i])).ToArray();
                m.Invoke(c, arg.Length > 0 ? arg : null);
                return;
            }
            _out.WriteLine("no method " + args[1] + " on " + args[0]);
        }

        // a GameObject ARG is a PATH, a Vector2 ARG is "x,y" (a screen position, e.g. of a tap)
        private static object Arg(System.Type type, string word)
        {
            if (type == typeof(GameObject)) return Find(word);
            if (type == typeof(Vector2)) return new Vector2(float.Parse(word.Split(',')[0]), float.Parse(word.Split(',')[1]));
            return Convert.ChangeType(word, type);
        }

        private static void Type(string[] args)
        {
            if (Find(args[0]).GetComponent<Dropdown>() is Dropdown dropdown)
            {
                dropdown.value = int.Parse(args[1]);   // a Dropdown: picks the option of that index
                return;
            }
            if (Find(args[0]).GetComponent<Slider>() is Slider slider)
            {
                slider.value = float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture);   // a Slider: drags it to that value
                return;
            }
            var field = Find(args[0]).GetComponent<InputField>();
            field.text = args.Length > 1 ? args[1] : "";
            field.onEndEdit.Invoke(field.text);
        }

        private void Screen()
        {
            foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>().OrderBy(PathOf, StringComparer.Ordinal))
            {
                if (t.GetComponent<prefabs.FullscreenWindow>() != null || t.GetComponent<prefabs.Page>() != null)
                    _out.WriteLine("window " + PathOf(t));
                if (t.GetComponent<Text>() is Text text && text.enabled && !string.IsNullOrEmpty(text.text))
                    _out.WriteLine("text " + PathOf(t) + ": " + text.text.Replace("\n", " | "));
                if (t.GetComponent<InputField>() is InputField input)
                    _out.WriteLine("input " + PathOf(t) + ": " + input.text);
                if (t.GetComponent<Toggle>() is Toggle toggle)
                    _out.WriteLine("toggle " + PathOf(t) + (toggle.isOn ? " [on]" : " [off]"));
                else if (t.GetComponent<Button>() is Button button)
                    _out.WriteLine("button " + PathOf(t) + (button.interactable ? "" : " (disabled)"));
            }
            _out.WriteLine("end of screen");
        }
    }
}
