// Stands in for the device's screen, finger and keys: the commands the Player reads from stdin between frames.
//   tap PATH          press, release and click as a finger does (Button, Toggle, EventTrigger, pointer handlers);
//                     an object scaled to 0 (or under one) has no size on the screen, so a finger cannot reach it
//   type PATH TEXT    set an InputField's text (onValueChanged) and end the edit (onEndEdit); PATH may be "quoted",
//                     TEXT is the rest of the line ("quoted" to keep outer spaces or give "")
//   key NAME          one frame of Input.GetKeyDown(KeyCode.NAME)
//   wait SECONDS      let that much game time pass (frames run) before the reply
//   screen            each active object under the roots (not under a root named "~...") holding a Button, Toggle,
//                     InputField, Text or RawImage: its path and state
//   quit              stop
// PATH is a full path or the unique tail of one (a/b/c matches .../a/b/c); PATH#n takes the n-th of several matches.
// Each reply ends with a line "."; problems are told on lines starting with "!".
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    public static class Commands
    {
        private static readonly ConcurrentQueue<string> s_Lines = new ConcurrentQueue<string>();
        private static Thread s_Reader;
        private static volatile bool s_Closed;
        private static bool s_Quit;
        private static float s_WaitUntil;
        private static TextWriter s_Waiting;

        /// <summary>True while a wait command lets its game time pass; the fast clock hurries only then.</summary>
        internal static bool IsWaiting { get { return s_Waiting != null; } }

        /// <summary>Called between frames: finishes a wait that is over, else runs one line read from stdin if one has
        /// come. Never blocks. False after quit, or once stdin is closed and every line is done.</summary>
        public static bool PollStdin(TextWriter output)
        {
            if (s_Reader == null)
            {
                s_Reader = new Thread(ReadStdin) { IsBackground = true, Name = "stdin commands" };
                s_Reader.Start();
            }
            if (s_Waiting != null)
            {
                if (Time.time < s_WaitUntil)
                {
                    return true;
                }
                End(s_Waiting);
                s_Waiting = null;
            }
            bool closed = s_Closed;
            if (s_Lines.TryDequeue(out string line))
            {
                return Execute(line, output);
            }
            return !closed && !s_Quit;
        }

        private static void ReadStdin()
        {
            try
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    s_Lines.Enqueue(line);
                }
            }
            catch (IOException)
            {
            }
            s_Closed = true;
        }

        /// <summary>Runs one command and writes its reply. A wait's reply comes from PollStdin once the time has
        /// passed. False after quit.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            line = line.Trim();
            if (line.Length == 0)
            {
                return !s_Quit;
            }
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            try
            {
                switch (command)
                {
                    case "tap":
                        Tap(rest, output);
                        break;
                    case "type":
                        TypeText(rest, output);
                        break;
                    case "key":
                        if (Enum.TryParse(rest, true, out KeyCode key))
                        {
                            Keys.Press(key);
                        }
                        else
                        {
                            output.WriteLine("! no such key: " + rest);
                        }
                        break;
                    case "wait":
                        if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                        {
                            s_WaitUntil = Time.time + seconds - 0.001f;
                            s_Waiting = output;
                            return true;
                        }
                        output.WriteLine("! not a number of seconds: " + rest);
                        break;
                    case "screen":
                        Screen(output);
                        break;
                    case "quit":
                        s_Quit = true;
                        break;
                    default:
                        output.WriteLine("! unknown command: " + command);
                        break;
                }
            }
            catch (Exception e)
            {
                output.WriteLine("! exception: " + e.GetType().Name + ": " + e.Message);
                Debug.LogException(e);
            }
            End(output);
            return !s_Quit;
        }

        private static void End(TextWriter output)
        {
            output.WriteLine(".");
            output.Flush();
        }

        // The active objects under the roots, in hierarchy order, with their full paths.
        private static List<(string path, GameObject go)> ActiveObjects()
        {
            List<(string, GameObject)> list = new List<(string, GameObject)>();
            void Walk(Transform t, string path)
            {
                list.Add((path, t.gameObject));
                for (int i = 0; i < t.childCount; i++)
                {
                    Transform c = t.GetChild(i);
                    if (c.gameObject.activeSelf)
                    {
                        Walk(c, path + "/" + c.name);
                    }
                }
            }
            foreach (GameObject root in GameObject.s_All.ToArray())
            {
                if (root.transform.parent == null && root.activeSelf && !root.name.StartsWith("~"))
                {
                    Walk(root.transform, root.name);
                }
            }
            return list;
        }

        private static GameObject Find(string path, TextWriter output)
        {
            int index = 0;
            int hash = path.LastIndexOf('#');
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out index))
            {
                path = path.Substring(0, hash);
            }
            List<(string path, GameObject go)> all = ActiveObjects();
            List<(string path, GameObject go)> found = all.FindAll(o => o.path == path);
            if (found.Count == 0)
            {
                found = all.FindAll(o => o.path.EndsWith("/" + path));
            }
            if (index > 0)
            {
                if (index <= found.Count)
                {
                    return found[index - 1].go;
                }
                output.WriteLine("! no such object: " + path + "#" + index + " (" + found.Count + " matches)");
                return null;
            }
            if (found.Count == 1)
            {
                return found[0].go;
            }
            if (found.Count == 0)
            {
                output.WriteLine("! no such object: " + path);
                return null;
            }
            output.WriteLine("! ambiguous: " + path + " (" + found.Count + " matches)");
            for (int i = 0; i < found.Count; i++)
            {
                output.WriteLine("#" + (i + 1) + " " + found[i].path);
            }
            return null;
        }

        // The first object from go up its parents with an active handler of type T, as Unity's events bubble.
        private static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static List<T> Handlers<T>(GameObject go)
        {
            List<T> list = new List<T>();
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    list.Add(h);
                }
            }
            return list;
        }

        private static bool InputOff(TextWriter output)
        {
            if (EventSystem.InputOff)
            {
                output.WriteLine("! input off: no EventSystem is enabled");
            }
            return EventSystem.InputOff;
        }

        // As Unity's input module: down bubbles to its handler (else the click handler is the pressed object), up goes
        // to the pressed object, and the click is sent when the pressed object is the click handler of the target.
        private static void Tap(string path, TextWriter output)
        {
            GameObject go = Find(path, output);
            if (go == null || InputOff(output))
            {
                return;
            }
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.localScale.x == 0 || t.localScale.y == 0)
                {
                    output.WriteLine("! not shown (scaled to 0): " + path);
                    return;
                }
            }
            PointerEventData data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, clickCount = 1 };
            GameObject pressed = Handler<IPointerDownHandler>(go);
            if (pressed != null)
            {
                Handlers<IPointerDownHandler>(pressed).ForEach(h => h.OnPointerDown(data));
            }
            else
            {
                pressed = Handler<IPointerClickHandler>(go);
            }
            if (pressed == null)
            {
                output.WriteLine("! nothing to tap: " + path);
                return;
            }
            data.pointerPress = pressed;
            Handlers<IPointerUpHandler>(pressed).ForEach(h => h.OnPointerUp(data));
            if (Handler<IPointerClickHandler>(go) == pressed)
            {
                Handlers<IPointerClickHandler>(pressed).ForEach(h => h.OnPointerClick(data));
            }
            if (pressed.TryGetComponent(out Selectable s) && !s.IsInteractable())
            {
                output.WriteLine("! not interactable: " + path);
            }
        }

        private static void TypeText(string rest, TextWriter output)
        {
            string path;
            string text;
            if (rest.StartsWith("\"") && rest.IndexOf('"', 1) > 0)
            {
                int close = rest.IndexOf('"', 1);
                path = rest.Substring(1, close - 1);
                text = rest.Substring(close + 1);
            }
            else
            {
                int space = rest.IndexOf(' ');
                path = space < 0 ? rest : rest.Substring(0, space);
                text = space < 0 ? "" : rest.Substring(space + 1);
            }
            text = text.Trim();
            if (text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\""))
            {
                text = text.Substring(1, text.Length - 2);
            }
            GameObject go = Find(path, output);
            if (go == null || InputOff(output))
            {
                return;
            }
            InputField field = null;
            for (Transform t = go.transform; t != null && field == null; t = t.parent)
            {
                t.TryGetComponent(out field);
            }
            if (field == null)
            {
                output.WriteLine("! no InputField at " + path);
            }
            else if (!field.IsActive() || !field.IsInteractable())
            {
                output.WriteLine("! not interactable: " + path);
            }
            else
            {
                field.text = text;
                field.onEndEdit.Invoke(field.text);
            }
        }

        private static void Screen(TextWriter output)
        {
            foreach ((string path, GameObject go) in ActiveObjects())
            {
                List<string> parts = new List<string>();
                foreach (Component c in go.GetComponents<Component>())
                {
                    string off = c is Selectable s && !(s.isActiveAndEnabled && s.IsInteractable()) ? " disabled" : "";
                    switch (c)
                    {
                        case Button _:
                            parts.Add("[Button" + off + "]");
                            break;
                        case Toggle t:
                            parts.Add("[Toggle " + (t.isOn ? "on" : "off") + off + "]");
                            break;
                        case InputField f:
                            parts.Add("[InputField" + off + "] " + Quote(f.text));
                            break;
                        case Text x when x.enabled:
                            parts.Add("[Text] " + Quote(x.text));
                            break;
                        case RawImage r when r.enabled:
                            parts.Add(r.texture != null ? "[RawImage " + r.texture.width + "x" + r.texture.height + "]" : "[RawImage]");
                            break;
                    }
                }
                if (parts.Count > 0)
                {
                    output.WriteLine(path + " " + string.Join(" ", parts));
                }
            }
        }

        private static string Quote(string s)
        {
            return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n") + "\"";
        }
    }
}
