// The player's input lines: what a user does to the running program, one line at a time (see README).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public class PlayerConsole
    {
        private readonly TextWriter output;

        public PlayerConsole(TextWriter output)
        {
            this.output = output;
        }

        /// <summary>Runs one input line; false at quit.</summary>
        public bool Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return true;
            }
            string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
            switch (words[0])
            {
                case "quit":
                    return false;
                case "frames":
                    Host.RunFrames(words.Length > 1 ? int.Parse(words[1]) : 1);
                    break;
                case "tree":
                    PrintTree(rest);
                    break;
                case "click":
                    WithObject(rest, go => UIInput.Click(go));
                    break;
                case "toggle":
                    {
                        int cut = rest.LastIndexOf(' ');
                        string path = cut < 0 ? rest : rest.Substring(0, cut);
                        bool on = cut < 0 || rest.Substring(cut + 1) != "off";
                        WithObject(path, go => go.GetComponent<Toggle>().isOn = on);
                        break;
                    }
                case "dropdown":
                    {
                        int cut = rest.LastIndexOf(' ');
                        WithObject(cut < 0 ? rest : rest.Substring(0, cut),
                            go => go.GetComponent<Dropdown>().value = int.Parse(rest.Substring(cut + 1)));
                        break;
                    }
                case "type":
                    {
                        string path = words.Length > 1 ? words[1] : "";
                        string text = words.Length > 2 ? words[2] : "";
                        WithObject(path, go =>
                        {
                            InputField field = go.GetComponent<InputField>();
                            field.text = text;
                            field.onEndEdit.Invoke(text);
                        });
                        break;
                    }
                case "drag":
                    {
                        // drag PATH X Y DX DY: presses at screen point (X, Y) on PATH, moves by (DX, DY), releases.
                        string[] parts = rest.Split(' ');
                        if (parts.Length < 5)
                        {
                            output.WriteLine("[Player] drag PATH X Y DX DY");
                            break;
                        }
                        float[] n = parts.Skip(parts.Length - 4).Select(p => float.Parse(p, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                        string path = string.Join(" ", parts.Take(parts.Length - 4));
                        Input.SetMousePosition(new Vector3(n[0], n[1], 0f));
                        WithObject(path, go => UIInput.Drag(go, new Vector2(n[2], n[3])));
                        break;
                    }
                case "key":
                    {
                        var key = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
                        Input.SetKey(key, true);
                        Host.RunFrame();
                        Input.SetKey(key, false);
                        break;
                    }
                case "send":
                    {
                        string target = words.Length > 1 ? words[1] : "";
                        string[] call = (words.Length > 2 ? words[2] : "").Split(new[] { ' ' }, 2);
                        GameObject go = GameObject.Find(target);
                        if (go == null)
                        {
                            output.WriteLine("[Player] no object " + target);
                            break;
                        }
                        go.SendMessage(call[0], call.Length > 1 ? call[1] : "");
                        Host.RunFrame();
                        break;
                    }
                case "choose":
                    FileDialogHost.PendingChoice = rest;
                    break;
                case "pointer":
                    Pointer(rest);
                    break;
                case "mouseclick":
                    {
                        KeyCode[] keys = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                            .Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToArray();
                        foreach (KeyCode k in keys) Input.SetKey(k, true);
                        Input.SetMouseButton(0, true);
                        Host.RunFrame();
                        Input.SetMouseButton(0, false);
                        Host.RunFrame();
                        foreach (KeyCode k in keys) Input.SetKey(k, false);
                        break;
                    }
                case "show":
                    SELBETO.ManagerCenter.Dispatch(0, "UI_SHOW", rest);
                    Host.RunFrame();
                    break;
                case "place":
                    {
                        int cut = rest.LastIndexOf(' ');
                        string className = rest.Substring(cut + 1);
                        Type type = typeof(GameRoot).Assembly.GetTypes().FirstOrDefault(t => t.Name == className
                            && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract);
                        if (type == null)
                        {
                            output.WriteLine("[Player] no component class " + className);
                            break;
                        }
                        WithObject(cut < 0 ? "" : rest.Substring(0, cut), go => go.AddComponent(type));
                        break;
                    }
                case "gui":
                    GUI.PendingPress = rest;
                    Host.RunFrame();
                    GUI.PendingPress = null;
                    break;
                default:
                    output.WriteLine("[Player] unknown input: " + line);
                    break;
            }
            return !Host.QuitRequested;
        }

        /// <summary>
        /// The object at PATH; a segment NAME[N] is the N-th (from 0) child of that name.
        /// </summary>
        private static GameObject Find(string path)
        {
            if (!path.Contains("["))
            {
                return Host.FindByPath(path);
            }
            string[] parts = path.Trim('/').Split('/');
            GameObject go = Host.FindByPath(parts[0]);
            for (int i = 1; i < parts.Length && go != null; i++)
            {
                string name = parts[i];
                int index = 0;
                int open = name.LastIndexOf('[');
                if (open > 0 && name.EndsWith("]") && int.TryParse(name.Substring(open + 1, name.Length - open - 2), out index))
                {
                    name = name.Substring(0, open);
                }
                Transform found = null;
                for (int c = 0; c < go.transform.childCount && found == null; c++)
                {
                    Transform child = go.transform.GetChild(c);
                    if (child.name == name && index-- == 0)
                    {
                        found = child;
                    }
                }
                go = found == null ? null : found.gameObject;
            }
            return go;
        }

        /// <summary>
        /// The host reports what is under the pointer: "pointer PATH [X Y Z]" (the hit point, default
        /// the object's position); "pointer" alone: nothing.
        /// </summary>
        private void Pointer(string rest)
        {
            string[] words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                Physics.SetPointerHit(null, Vector3.zero, Vector3.zero);
                return;
            }
            GameObject go = Find(words[0]);
            Collider collider = go == null ? null : go.GetComponent<Collider>();
            if (collider == null)
            {
                output.WriteLine("[Player] no collider at " + words[0]);
                return;
            }
            Vector3 point = words.Length >= 4
                ? new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture))
                : go.transform.position;
            Physics.SetPointerHit(collider, point, Vector3.up);
        }

        private void WithObject(string path, Action<GameObject> action)
        {
            GameObject go = Find(path);
            if (go == null)
            {
                output.WriteLine("[Player] no object " + path);
                return;
            }
            action(go);
            Host.RunFrame();
        }

        private void PrintTree(string path)
        {
            if (path.Length > 0)
            {
                GameObject go = Find(path);
                if (go == null)
                {
                    output.WriteLine("[Player] no object " + path);
                    return;
                }
                PrintTree(go.transform, 0);
                return;
            }
            foreach (GameObject root in Host.RootObjects.ToList())
            {
                PrintTree(root.transform, 0);
            }
        }

        private void PrintTree(Transform t, int depth)
        {
            string components = string.Join(", ", t.GetComponents<Component>()
                .Where(c => !(c is Transform)).Select(c => c.GetType().Name));
            output.WriteLine(new string(' ', depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " (inactive)")
                + (components.Length > 0 ? " [" + components + "]" : ""));
            for (int i = 0; i < t.childCount; i++)
            {
                PrintTree(t.GetChild(i), depth + 1);
            }
        }
    }
}
