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

        public static GameObject Find(string path)
        {
            var found = UnityEngine.Object.FindObjectsOfType<Transform>()
                .Select(t => (t, p: PathOf(t).Replace("(Clone)", "")))
                .Where(x => x.p == path || x.p.EndsWith("/" + path))
                .OrderBy(x => x.p.Length).FirstOrDefault().t;
            if (found == null) throw new ArgumentException("nothing shown at " + path);
            return found.gameObject;
        }

        private void Click(GameObject go)
        {
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null && toggle.interactable) toggle.isOn = !toggle.isOn;
            else if (go.GetComponent<Button>() is Button b && b.interactable) b.onClick.Invoke();
            else _out.WriteLine("not clickable: " + PathOf(go.transform));
        }

        private void Send(string[] args)
        {
            var go = Find(args[0]);
            foreach (var c in go.GetComponents<MonoBehaviour>())
            {
                var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == args[1] && x.GetParameters().Length == (args.Length > 2 ? 1 : 0));
                if (m == null) continue;
                var arg = args.Length > 2 ? new[] { Convert.ChangeType(args[2], m.GetParameters()[0].ParameterType) } : null;
                m.Invoke(c, arg);
                return;
            }
            _out.WriteLine("no method " + args[1] + " on " + args[0]);
        }

        private static void Type(string[] args)
        {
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
