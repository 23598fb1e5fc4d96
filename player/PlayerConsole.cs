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
            try
            {
                return Run(line);
            }
            catch (Exception e)
            {
                // As Unity's input module does, an exception of the code that handles the input is logged and the
                // program goes on.
                Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
                return !Host.QuitRequested;
            }
        }

        private bool Run(string line)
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
                case "hold":
                    {
                        // hold left|right X Y DX DY: presses the mouse button at screen point (X, Y), moves by (DX, DY)
                        // over ten frames with the button held, releases it; a frame after each step.
                        string[] parts = rest.Split(' ');
                        float[] n = parts.Skip(1).Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                        int button = parts[0] == "right" ? 1 : 0;
                        Input.SetMousePosition(new Vector3(n[0], n[1], 0f));
                        Host.RunFrame();
                        Input.SetMouseButton(button, true);
                        Host.RunFrame();
                        for (int i = 1; i <= 10; i++)
                        {
                            Input.SetMousePosition(new Vector3(n[0] + n[2] * i / 10f, n[1] + n[3] * i / 10f, 0f));
                            Host.RunFrame();
                        }
                        Input.SetMouseButton(button, false);
                        Host.RunFrame();
                        break;
                    }
                case "wheel":
                    // wheel AMOUNT: the mouse wheel turns by AMOUNT ("Mouse ScrollWheel") for one frame.
                    Input.SetAxis("Mouse ScrollWheel", float.Parse(rest, CultureInfo.InvariantCulture));
                    Host.RunFrame();
                    break;
                case "look":
                    Look(rest);
                    break;
                case "slide":
                    {
                        // slide PATH VALUE: presses the slider at PATH, moves its handle to VALUE, releases.
                        int cut = rest.LastIndexOf(' ');
                        WithObject(cut < 0 ? rest : rest.Substring(0, cut),
                            go => UIInput.Slide(go, float.Parse(rest.Substring(cut + 1), CultureInfo.InvariantCulture)));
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
                case "show":
                    {
                        // As the program's callers show a window: its CustomUIClass name, with data when given.
                        string name = words.Length > 1 ? words[1] : "";
                        string data = words.Length > 2 ? words[2] : null;
                        try
                        {
                            Action after;
                            object value = ShowData(data, out after);
                            SELBETO.ManagerCenter.Dispatch(0, "UI_SHOW", value == null ? (object)name : new SELBETO.MessageData<object, object>(name, value));
                            after?.Invoke();
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(e.ToString());
                        }
                        Host.RunFrame();
                        break;
                    }
                case "place":
                    {
                        // Adds the project's component of that name to the object at PATH, or to a new object; its
                        // fields set as the scene set them: field=PATH (that object, or its component of the field's
                        // type), field=@NAME (the Resources asset NAME). A new object wakes after its fields are set.
                        Type type = typeof(GameRoot).Assembly.GetTypes().FirstOrDefault(
                            t => t.Name == (words.Length > 1 ? words[1] : "") && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
                        if (type == null)
                        {
                            output.WriteLine("[Player] no component " + rest);
                            break;
                        }
                        string[] args = (words.Length > 2 ? words[2] : "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        string at = string.Join(" ", args.Where(a => !a.Contains('=')));
                        GameObject go = at.Length > 0 ? Host.FindByPath(at) : new GameObject(type.Name);
                        if (go == null)
                        {
                            output.WriteLine("[Player] no object " + at);
                            break;
                        }
                        bool wake = at.Length == 0;
                        if (wake) go.SetActive(false);
                        Component placed = go.AddComponent(type);
                        foreach (string arg in args.Where(a => a.Contains('=')))
                        {
                            string field = arg.Substring(0, arg.IndexOf('=')), value = arg.Substring(arg.IndexOf('=') + 1);
                            if (value.StartsWith("@"))
                            {
                                System.Reflection.FieldInfo info = type.GetField(field);
                                info.SetValue(placed, Resources.Load(value.Substring(1), info.FieldType));
                            }
                            else
                            {
                                PlaceholderFactory.SetField(placed, field, Host.FindByPath(value));
                            }
                        }
                        if (wake) go.SetActive(true);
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
        /// The data of "show NAME DATA", as the window's callers hand it: "TYPE[.FIELD] FILE" is the project's class
        /// TYPE read with JsonUtility from the JSON file FILE (below StreamingAssets unless rooted), or that field of it;
        /// "VIEWMODEL.FIELD=VALUE" sets that bindable property of the bound view model to VALUE once the window is shown
        /// (the window reads it there); any other DATA is the text itself.
        /// </summary>
        private static object ShowData(string data, out Action after)
        {
            after = null;
            if (data == null)
            {
                return null;
            }
            string[] parts = data.Split(new[] { ' ' }, 2);
            int eq = parts[0].IndexOf('=');
            string head = eq < 0 ? parts[0] : parts[0].Substring(0, eq);
            int dot = head.IndexOf('.');
            Type type = typeof(GameRoot).Assembly.GetTypes().FirstOrDefault(t => t.Name == (dot < 0 ? head : head.Substring(0, dot)));
            if (type == null || (eq < 0 && parts.Length < 2))
            {
                return data;
            }
            if (eq > 0 && dot > 0 && typeof(SELBETO.IViewModel).IsAssignableFrom(type))
            {
                string field = head.Substring(dot + 1), text = data.Substring(eq + 1);
                after = () =>
                {
                    object property = typeof(SELBETO.ViewModelBinder).GetMethod("Get").MakeGenericMethod(type).Invoke(null, null);
                    property = type.GetField(field).GetValue(property);
                    property.GetType().GetProperty("Value").SetValue(property, text);
                };
                return null;
            }
            string file = Path.IsPathRooted(parts[1]) ? parts[1] : Path.Combine(Application.streamingAssetsPath, parts[1]);
            object value = JsonUtility.FromJson(File.ReadAllText(file), type);
            return dot < 0 ? value : type.GetField(head.Substring(dot + 1)).GetValue(value);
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
            // The last three words are the point when they are numbers; the words before them are the path (it may hold spaces).
            float[] xyz = new float[3];
            bool hasPoint = words.Length >= 4 && words.Skip(words.Length - 3).Select((w, i) =>
                float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out xyz[i])).All(ok => ok);
            string path = string.Join(" ", words.Take(hasPoint ? words.Length - 3 : words.Length));
            GameObject go = Host.FindByPath(path);
            Collider collider = go == null ? null : go.GetComponent<Collider>();
            if (collider == null)
            {
                output.WriteLine("[Player] no collider at " + path);
                return;
            }
            Vector3 point = hasPoint ? new Vector3(xyz[0], xyz[1], xyz[2]) : go.transform.position;
            Physics.SetPointerHit(collider, point, Vector3.up);
        }

        private void WithObject(string path, Action<GameObject> action)
        {
            GameObject go = Host.FindByPath(path);
            if (go == null)
            {
                output.WriteLine("[Player] no object " + path);
                return;
            }
            action(go);
            Host.RunFrame();
        }

        /// <summary>What the screen shows of the object at PATH: active or not, world position, rotation, scale, its text.</summary>
        private void Look(string path)
        {
            GameObject go = Host.FindByPath(path);
            if (go == null)
            {
                output.WriteLine("[Player] no object " + path);
                return;
            }
            Transform t = go.transform;
            // Looked up without growing a placeholder's components.
            Text text = go.GetComponents<Component>().OfType<Text>().FirstOrDefault();
            InputField field = go.GetComponents<Component>().OfType<InputField>().FirstOrDefault();
            Vector3 scale = Vector3.one;
            for (Transform p = t; p != null; p = p.parent) scale = Vector3.Scale(scale, p.localScale);
            output.WriteLine(t.name + (go.activeInHierarchy ? " active" : " inactive") + " position " + t.position.ToString("F2")
                + " rotation " + t.eulerAngles.ToString("F1") + " scale " + scale.ToString("F2")
                + (text != null ? " text \"" + text.text + "\"" : "") + (field != null ? " input \"" + field.text + "\"" : ""));
        }

        private void PrintTree(string path)
        {
            if (path.Length > 0)
            {
                GameObject go = Host.FindByPath(path);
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
