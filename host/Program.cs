using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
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

        /// <summary>Frames keep running, one a step of real time, while the host waits for the next command.</summary>
        static string ReadLine()
        {
            string line;
            while (!lines.TryTake(out line, (int)(Engine.Step * 1000)))
            {
                if (lines.IsCompleted) return null;
                Engine.Frame();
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
                    case "show": output.Write(Show()); break;
                    case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1])); Engine.Frame(); break;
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
            Engine.Frame();
            return true;
        }

        /// <summary>Runs frames in real time, as the player does; while paused the app gets no frames.</summary>
        static void Wait(float seconds, bool paused = false)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                if (!paused) Engine.Frame();
                System.Threading.Thread.Sleep((int)(Engine.Step * 1000));
            }
        }

        /// <summary>A path as Transform.Find takes it, from a root.</summary>
        public static GameObject Find(string path)
        {
            var slash = path.IndexOf('/');
            var rootName = slash < 0 ? path : path.Substring(0, slash);
            foreach (var root in Engine.Roots.Where(r => r.name == rootName).Reverse())
            {
                var t = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
                if (t != null) return t.gameObject;
            }
            throw new ArgumentException("no object at " + path);
        }

        static void Click(GameObject target)
        {
            var button = target.GetComponent<Button>();
            var toggle = target.GetComponent<Toggle>();
            if (button != null && button.IsInteractable() && target.activeInHierarchy) button.onClick.Invoke();
            else if (toggle != null && toggle.IsInteractable() && target.activeInHierarchy) toggle.isOn = !toggle.isOn || toggle.group != null;
            else throw new InvalidOperationException(target.name + " can't be tapped");
        }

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

        static void Show(Transform t, string path, StringBuilder sb)
        {
            var go = t.gameObject;
            var what = new List<string>();
            var text = go.GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(text.text)) what.Add("\"" + text.text + "\"");
            var tmp = go.GetComponent<TMPro.TMP_Text>();
            if (tmp != null && !string.IsNullOrEmpty(tmp.text)) what.Add("\"" + tmp.text + "\"");
            var input = go.GetComponent<InputField>();
            if (input != null) what.Add("[input \"" + input.text + "\"]");
            if (go.GetComponent<Button>() != null) what.Add("[button]");
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) what.Add(toggle.isOn ? "[toggle on]" : "[toggle off]");
            if (what.Count > 0) sb.Append(path).Append(' ').AppendLine(string.Join(" ", what));
            for (int i = 0; i < t.childCount; i++)
            {
                var child = t.GetChild(i);
                if (child.gameObject.activeSelf) Show(child, path + "/" + child.name, sb);
            }
        }
    }
}
