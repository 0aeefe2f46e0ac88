using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The start: does the Unity player's part. Registers the scenes the game loads ("Splash", "Loading",
    /// "MainScene") as the root objects each holds, points the sheet host at the stand-in server, loads
    /// "Splash", runs frames, and reads one command a line on standard input (the touch screen).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Configure();
            Scenes.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene("Splash");
            var console = new Commands(Console.Out);
            string line;
            while (!Engine.QuitRequested && (line = ReadLine()) != null)
            {
                if (!console.Execute(line)) break;
            }
            Engine.SendQuit();
            return 0;
        }

        /// <summary>Settings: the environment of the README; the sheets' host reaches the stand-in server.</summary>
        public static void Configure()
        {
            HostMap.Parse("docs.google.com=127.0.0.1:8276");
            Directory.CreateDirectory(Engine.DataDir);
        }

        static readonly System.Collections.Concurrent.BlockingCollection<string> lines = StartReading();

        static System.Collections.Concurrent.BlockingCollection<string> StartReading()
        {
            var queue = new System.Collections.Concurrent.BlockingCollection<string>();
            new System.Threading.Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) queue.Add(line);
                queue.CompleteAdding();
            }) { IsBackground = true }.Start();
            return queue;
        }

        /// <summary>Frames keep running, each when it is due, while the host waits for the next command.</summary>
        static string ReadLine()
        {
            string line;
            while (!lines.TryTake(out line, Commands.UntilDue()))
            {
                if (lines.IsCompleted) return null;
                Commands.Frame();
            }
            return line;
        }
    }

    /// <summary>The commands of the touch screen, as DESIGN.md lists them.</summary>
    public class Commands
    {
        readonly TextWriter output;

        public Commands(TextWriter output) { this.output = output; }

        public bool Execute(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            try
            {
                switch (parts[0])
                {
                    case "click": Click(Find(parts[1])); break;
                    case "type": Type(Find(parts[1]), parts.Length > 2 ? parts[2] : ""); break;
                    case "call": Find(parts[1]).SendMessage(parts[2]); break;
                    case "select": Select(Find(parts[1]), int.Parse(parts[2])); break;
                    case "drag": var ends = parts[2].Split(' '); Drag(Find(parts[1]), Find(ends[0])); break;
                    case "show": output.Write(Show()); break;
                    case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1])); Frame(); break;
                    case "pause": Engine.SendPause(true); Wait(float.Parse(parts[1]), paused: true); Engine.SendPause(false); break;
                    case "wait": Wait(float.Parse(parts[1])); break;
                    case "quit": return false;
                    default: output.WriteLine("unknown command: " + parts[0]); break;
                }
            }
            catch (Exception e)
            {
                output.WriteLine("error: " + e.Message);
            }
            Frame();
            return true;
        }

        /// <summary>When the next frame is due: a step after the last one's, so frames keep to the wall clock, each one's work included.</summary>
        static DateTime due = DateTime.Now;

        /// <summary>Milliseconds until the next frame is due (0 once it is).</summary>
        public static int UntilDue() => Math.Max(0, (int)Math.Ceiling((due - DateTime.Now).TotalMilliseconds));

        /// <summary>Runs a frame; the next is due a step later (a clock more than a second behind starts again from now).</summary>
        public static void Frame()
        {
            Engine.Frame();
            due = due.AddSeconds(Engine.Step);
            if (due < DateTime.Now.AddSeconds(-1)) due = DateTime.Now;
        }

        /// <summary>Runs frames in real time, as the player does; while paused the app gets no frames.</summary>
        static void Wait(float seconds, bool paused = false)
        {
            if (paused) { System.Threading.Thread.Sleep(TimeSpan.FromSeconds(seconds)); due = DateTime.Now; return; }
            var end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                System.Threading.Thread.Sleep(UntilDue());
                Frame();
            }
        }

        /// <summary>
        /// A path as Transform.Find takes it, from a root; a step "name#n" is the n-th (from 1) of the active
        /// siblings of that name, as `show` numbers them.
        /// </summary>
        public static GameObject Find(string path)
        {
            var steps = path.Split('/');
            foreach (var root in Engine.Roots.Where(r => r.name == steps[0]).Reverse())
            {
                var t = root.transform;
                for (int i = 1; i < steps.Length && t != null; i++)
                {
                    var hash = steps[i].LastIndexOf('#');
                    if (hash < 0) { t = t.Find(steps[i]); continue; }
                    var name = steps[i].Substring(0, hash);
                    t = Children(t).Where(c => c.name == name && c.gameObject.activeSelf).Skip(int.Parse(steps[i].Substring(hash + 1)) - 1).FirstOrDefault();
                }
                if (t != null) return t.gameObject;
            }
            throw new ArgumentException("no object at " + path);
        }

        static IEnumerable<Transform> Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild);

        /// <summary>A finger pressed on the target for a frame (Input's mouse state at its position) and lifted: the tap.</summary>
        static void Click(GameObject target)
        {
            var button = target.GetComponent<Button>();
            var toggle = target.GetComponent<Toggle>();
            Engine.Pointer(true, target.transform.position);
            Frame();
            Engine.Pointer(false, target.transform.position);
            if (button != null && button.IsInteractable() && button.isActiveAndEnabled) button.onClick.Invoke();
            else if (toggle != null && toggle.IsInteractable() && toggle.isActiveAndEnabled) toggle.isOn = !toggle.isOn || toggle.group != null;
            else throw new InvalidOperationException(target.name + " can't be tapped");
        }

        /// <summary>A tap on the option at index (from 0) of a Dropdown's or TMP_Dropdown's list.</summary>
        static void Select(GameObject target, int index)
        {
            var dropdown = target.GetComponent<Dropdown>();
            var tmp = target.GetComponent<TMPro.TMP_Dropdown>();
            var count = dropdown != null ? dropdown.options.Count : tmp != null ? tmp.options.Count : -1;
            if (count < 0 || !target.activeInHierarchy || !((Selectable)dropdown ?? tmp).IsInteractable())
                throw new InvalidOperationException(target.name + " is not a dropdown that can be tapped");
            if (index < 0 || index >= count) throw new ArgumentException(target.name + " has " + count + " options");
            if (dropdown != null) dropdown.value = index; else tmp.value = index;
        }

        /// <summary>
        /// A finger pressed on one object, held there (a long press), moved onto another and lifted: the pointer
        /// state that Input reports, and the pointer, drag and drop events sent as the event system sends them.
        /// </summary>
        static void Drag(GameObject from, GameObject to)
        {
            var data = new PointerEventData(EventSystem.current) { position = from.transform.position };
            Engine.Pointer(true, from.transform.position);
            Send<IPointerEnterHandler>(from, h => h.OnPointerEnter(data));
            var pressed = Send<IPointerDownHandler>(from, h => h.OnPointerDown(data));
            Wait(0.5f);
            var dragged = Send<IBeginDragHandler>(from, h => h.OnBeginDrag(data));
            Send<IPointerExitHandler>(from, h => h.OnPointerExit(data));
            data.delta = to.transform.position - from.transform.position;
            data.position = to.transform.position;
            Engine.Pointer(true, to.transform.position);
            if (dragged != null) Send<IDragHandler>(dragged, h => h.OnDrag(data));
            Send<IPointerEnterHandler>(to, h => h.OnPointerEnter(data));
            Wait(0.2f);
            Engine.Pointer(false, to.transform.position);
            if (pressed != null) Send<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
            Send<IDropHandler>(to, h => h.OnDrop(data));
            if (dragged != null) Send<IEndDragHandler>(dragged, h => h.OnEndDrag(data));
            Send<IPointerExitHandler>(to, h => h.OnPointerExit(data));
            Wait(0.2f);
        }

        static GameObject Send<T>(GameObject target, Action<T> call) where T : class =>
            ExecuteEvents.ExecuteHierarchy<T>(target, null, (h, e) => call(h));

        static void Type(GameObject target, string text)
        {
            var input = target.GetComponent<InputField>();
            if (input == null) throw new InvalidOperationException(target.name + " is not an input field");
            input.text = text;
            input.onEndEdit.Invoke(text);
        }

        /// <summary>The screen: each active object that shows a text or can be tapped, by path.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (var root in Engine.Roots.Where(r => r.activeSelf)) Show(root.transform, root.name, sb);
            return sb.ToString();
        }

        /// <summary>A dropdown: its options, by index, the chosen one marked.</summary>
        static string Options(int value, List<string> options) =>
            "[dropdown " + string.Join(", ", options.Select((o, i) => (i == value ? "*" : "") + i + " \"" + o + "\"")) + "]";

        static void Show(Transform t, string path, StringBuilder sb)
        {
            var go = t.gameObject;
            var what = new List<string>();
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) what.Add("\"" + text.text + "\"");
            var tmp = go.GetComponent<TMPro.TMP_Text>();
            if (tmp != null && tmp.enabled && !string.IsNullOrEmpty(tmp.text)) what.Add("\"" + tmp.text + "\"");
            var input = go.GetComponent<InputField>();
            if (input != null) what.Add("[input \"" + input.text + "\"]");
            var dropdown = go.GetComponent<Dropdown>();
            if (dropdown != null) what.Add(Options(dropdown.value, dropdown.options.Select(o => o.text).ToList()));
            var tmpDropdown = go.GetComponent<TMPro.TMP_Dropdown>();
            if (tmpDropdown != null) what.Add(Options(tmpDropdown.value, tmpDropdown.options.Select(o => o.text).ToList()));
            if (go.GetComponent<Button>() != null) what.Add("[button]");
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) what.Add(toggle.isOn ? "[toggle on]" : "[toggle off]");
            if (what.Count > 0) sb.Append(path).Append(' ').AppendLine(string.Join(" ", what));
            var seen = new Dictionary<string, int>();
            foreach (var child in Children(t).Where(c => c.gameObject.activeSelf))
            {
                seen[child.name] = seen.TryGetValue(child.name, out var n) ? n + 1 : 1;
                Show(child, path + "/" + child.name + (seen[child.name] > 1 ? "#" + seen[child.name] : ""), sb);
            }
        }
    }
}
