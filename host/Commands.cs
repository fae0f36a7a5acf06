using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The typed commands: show, tap PATH, type PATH TEXT, drag PATH DX DY, android OBJECT METHOD
    /// TEXT, back, pause, wait SECONDS, quit.
    /// After each command a few frames run, so that replies and short animations arrive.
    /// A PATH is an object's name or the end of its a/b/c path. A button's wiring to its panel is
    /// prefab data that nobody wrote, so a PATH may also end with the name of a method of one of
    /// the object's scripts ("LoginPagePanel/OnFastBtnClick"): the tap then calls it, as the
    /// button's UIButtonMessage would; "Method(true)" sends a checkbox's state to a method that
    /// takes it, and "Method(PATH)" the object at PATH to a method that takes the button (as a
    /// UIButtonMessage sends its own GameObject). show lists such methods.
    /// </summary>
    public class Commands
    {
        public const int FramesAfterCommand = 5;
        public const float DragStep = 20f;

        static readonly string[] UIRoots = { "UI Root (2D)", "UI Root (2D)_2" };
        static readonly HashSet<string> EngineMessages = new HashSet<string>
        {
            "Awake", "Start", "Update", "LateUpdate", "FixedUpdate", "OnEnable", "OnDisable", "OnDestroy",
            "OnGUI", "OnApplicationPause", "OnApplicationQuit", "OnApplicationFocus", "OnValidate", "Reset",
        };

        readonly TextWriter m_Output;

        public Commands(TextWriter output)
        {
            m_Output = output;
        }

        /// <summary>
        /// Runs one command line; false once the command was quit.
        /// </summary>
        public bool Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                return true;
            string[] parts = line.Split(new char[] { ' ' }, 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            try
            {
                switch (parts[0])
                {
                    case "show": m_Output.Write(Show()); return true;
                    case "tap": Tap(arg); break;
                    case "type":
                        {
                            string[] pathText = arg.Split(new char[] { ' ' }, 2);
                            Type(pathText[0], pathText.Length > 1 ? pathText[1] : string.Empty);
                            break;
                        }
                    case "drag":
                        {
                            string[] pathDelta = arg.Split(' ');
                            Drag(pathDelta[0], new Vector3(float.Parse(pathDelta[1], CultureInfo.InvariantCulture), float.Parse(pathDelta[2], CultureInfo.InvariantCulture), 0f));
                            break;
                        }
                    case "android":
                        {
                            // What the phone's plug-ins send back (UnitySendMessage): OBJECT METHOD TEXT.
                            string[] answer = arg.Split(new char[] { ' ' }, 3);
                            Find(answer[0]).SendMessage(answer[1], answer.Length > 2 ? answer[2] : string.Empty, SendMessageOptions.RequireReceiver);
                            break;
                        }
                    case "back": Back(); break;
                    case "pause": Pause(); break;
                    case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); return true;
                    case "quit": return false;
                    default: m_Output.WriteLine("unknown command: " + parts[0]); return true;
                }
            }
            catch (HostException e)
            {
                m_Output.WriteLine(e.Message);
            }
            Frames(FramesAfterCommand);
            return true;
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Engine.Step(Engine.FrameTime);
        }

        public void Wait(float seconds)
        {
            Engine.Run(seconds);
        }

        /// <summary>
        /// The player leaves the game and comes back: the phone pauses it and resumes it.
        /// </summary>
        public void Pause()
        {
            Engine.Pause(true);
            Engine.Pause(false);
        }

        /// <summary>
        /// Presses the back key for one frame.
        /// </summary>
        public void Back()
        {
            Input.SimulateKeyDown(KeyCode.Escape);
            Engine.Step(Engine.FrameTime);
        }

        /// <summary>
        /// Sends what a touch sends: OnPress true, OnPress false, OnClick.
        /// </summary>
        public void Tap(string path)
        {
            GameObject go = FindOrNull(path);
            if (go != null)
            {
                go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                return;
            }
            int slash = path.LastIndexOf('/', path.EndsWith(")") ? ArgumentStart(path) : path.Length - 1);
            if (slash > 0)
            {
                string method = path.Substring(slash + 1);
                go = FindOrNull(path.Substring(0, slash));
                if (go != null && Handlers(go).Contains(method))
                {
                    go.SendMessage(method, SendMessageOptions.RequireReceiver);
                    return;
                }
                // A checkbox's message carries its new state: "ShowSideBar(true)".
                foreach (bool state in new bool[] { true, false })
                {
                    string call = "(" + state.ToString().ToLowerInvariant() + ")";
                    if (go != null && method.EndsWith(call) && Handlers(go).Contains(method.Substring(0, method.Length - call.Length) + "(bool)"))
                    {
                        go.SendMessage(method.Substring(0, method.Length - call.Length), state, SendMessageOptions.RequireReceiver);
                        return;
                    }
                }
                // A button's message carries the button: "RecallBtnClick(Grid/2/Button)".
                int open = method.IndexOf('(');
                if (go != null && open > 0 && method.EndsWith(")") && Handlers(go).Contains(method.Substring(0, open) + "(GameObject)"))
                {
                    go.SendMessage(method.Substring(0, open), Find(method.Substring(open + 1, method.Length - open - 2)), SendMessageOptions.RequireReceiver);
                    return;
                }
            }
            Find(path);
        }

        // Where the argument of a path's final "Method(...)" begins: the '(' matching its last ')'.
        static int ArgumentStart(string path)
        {
            int depth = 0;
            for (int i = path.Length - 1; i >= 0; i--)
            {
                if (path[i] == ')')
                    depth++;
                else if (path[i] == '(' && --depth == 0)
                    return i;
            }
            return path.Length - 1;
        }

        /// <summary>
        /// A finger on a draggable panel: it presses, moves the panel by delta at most DragStep a
        /// frame, as the panel follows the finger, and lifts. The panel's contents, which pass the
        /// finger on to it, are prefab data that nobody wrote, so the finger is put on the panel.
        /// </summary>
        public void Drag(string path, Vector3 delta)
        {
            UIDraggablePanel panel = Find(path).GetComponent<UIDraggablePanel>();
            if (panel == null)
                throw new HostException("no draggable panel at " + path);
            panel.Press(true);
            int steps = Mathf.CeilToInt(delta.magnitude / DragStep);
            for (int i = 0; i < steps; i++)
            {
                panel.MoveRelative(Vector3.Scale(delta / steps, panel.scale));
                Engine.Step(Engine.FrameTime);
            }
            panel.Press(false);
        }

        /// <summary>
        /// Fills the input as typing would; its label shows the text. The game never asks an input
        /// for a submit message, so none is sent.
        /// </summary>
        public void Type(string path, string text)
        {
            GameObject go = Find(path);
            UIInput input = Get<UIInput>(go);
            UILabel label = Get<UILabel>(go);
            if (input != null)
                input.text = text;
            else if (label != null)
                label.text = text; // the label an input of the prefab (not written) types into
            else
                throw new HostException("no input at " + path);
        }

        public GameObject Find(string path)
        {
            List<GameObject> matches = Matches(path);
            if (matches.Count == 0)
                throw new HostException("nothing at " + path);
            foreach (GameObject go in matches)
            {
                if (go.activeInHierarchy)
                    return go;
            }
            StringBuilder error = new StringBuilder("no active object at " + path + ":");
            foreach (GameObject go in matches)
                error.Append("\n  " + PathOf(go));
            throw new HostException(error.ToString());
        }

        GameObject FindOrNull(string path)
        {
            foreach (GameObject go in Matches(path))
            {
                if (go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        // "PATH#N" is the N-th (from 1) active object at PATH, for rows of the same name.
        List<GameObject> Matches(string path)
        {
            int nth = 0;
            int hash = path.LastIndexOf('#');
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth))
                path = path.Substring(0, hash);
            string suffix = "/" + path.Trim('/');
            List<GameObject> matches = new List<GameObject>();
            foreach (GameObject go in AllObjects())
            {
                if (("/" + PathOf(go)).EndsWith(suffix, StringComparison.Ordinal) && (nth == 0 || go.activeInHierarchy))
                    matches.Add(go);
            }
            if (nth > 0)
                return matches.Count >= nth ? new List<GameObject> { matches[nth - 1] } : new List<GameObject>();
            return matches;
        }

        /// <summary>
        /// Every object of the scene, depth first, the UI roots first.
        /// </summary>
        static List<GameObject> AllObjects()
        {
            List<Transform> roots = new List<Transform>();
            foreach (string name in UIRoots)
            {
                GameObject root = GameObject.Find(name);
                if (root != null)
                    roots.Add(root.transform);
            }
            foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
            {
                Transform t = (Transform)o;
                if (t.parent == null && !roots.Contains(t))
                    roots.Add(t);
            }
            List<GameObject> all = new List<GameObject>();
            foreach (Transform root in roots)
                Collect(root, all);
            return all;
        }

        static void Collect(Transform t, List<GameObject> all)
        {
            all.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++)
                Collect(t.GetChild(i), all);
        }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent)
                path = t.name + "/" + path;
            return path;
        }

        /// <summary>
        /// Every active object under the UI roots, indented, with its label text, sprite or
        /// texture name and input text; "[tap]" marks what can be tapped, and the methods its
        /// buttons could call on its scripts are listed under it. Then each open web view with
        /// the URL it shows, and each sound source with its clip.
        /// </summary>
        public string Show()
        {
            StringBuilder text = new StringBuilder();
            foreach (string name in UIRoots)
            {
                GameObject root = GameObject.Find(name);
                if (root != null)
                    Show(root.transform, 0, text);
            }
            // A web view lies over the screen, outside the UI roots.
            foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(WebViewObject)))
            {
                WebViewObject webView = (WebViewObject)o;
                if (webView.gameObject.activeInHierarchy)
                    text.Append(webView.gameObject.name).Append("  url=\"").Append(webView.Url).Append("\"\n");
            }
            // Sound plays outside the UI roots too: each source with a clip, its volume, and whether it plays.
            foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
            {
                AudioSource source = (AudioSource)o;
                if (source.clip != null)
                    text.Append(source.gameObject.name).Append("  audio=").Append(source.clip.name).Append(" volume=")
                        .Append(source.volume.ToString("0.###", CultureInfo.InvariantCulture))
                        .Append(source.isPlaying ? " playing" : " stopped").Append('\n');
            }
            return text.ToString();
        }

        static void Show(Transform t, int depth, StringBuilder text)
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf)
                return;
            string indent = new string(' ', depth * 2);
            text.Append(indent).Append(go.name);
            UILabel label = Get<UILabel>(go);
            if (label != null)
                text.Append("  label=\"").Append(label.text.Replace("\n", "\\n")).Append('"');
            UISprite sprite = Get<UISprite>(go);
            if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
                text.Append("  sprite=").Append(sprite.spriteName);
            UITexture texture = Get<UITexture>(go);
            if (texture != null && texture.mainTexture != null)
                text.Append("  texture=").Append(texture.mainTexture.name);
            UIInput input = Get<UIInput>(go);
            if (input != null)
                text.Append("  input=\"").Append(input.text).Append('"');
            if (Tappable(go))
                text.Append("  [tap]");
            text.Append('\n');
            List<string> handlers = PanelHandlers(go);
            if (handlers.Count > 0)
                text.Append(indent).Append("  ").Append(go.name).Append("/{").Append(string.Join(", ", handlers)).Append("}  [tap]\n");
            for (int i = 0; i < t.childCount; i++)
                Show(t.GetChild(i), depth + 1, text);
        }

        static bool Tappable(GameObject go)
        {
            if (Get<Collider>(go) != null || Get<UIButtonMessage>(go) != null || Get<UIEventListener>(go) != null
                || Get<UICheckbox>(go) != null || Get<UIButton>(go) != null || Get<UIImageButton>(go) != null)
                return true;
            foreach (Component c in go.GetComponents(typeof(MonoBehaviour)))
            {
                if (HasMethod(c.GetType(), "OnClick"))
                    return true;
            }
            return false;
        }

        // GetComponent would add the component to an object of a placeholder prefab; looking must
        // not change the scene.
        static T Get<T>(GameObject go) where T : Component
        {
            Component[] components = go.GetComponents(typeof(T));
            return components.Length > 0 ? (T)components[0] : null;
        }

        static bool HasMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == 0)
                        return true;
                }
            }
            return false;
        }

        // The methods a button could call on the object's scripts, its private helpers ("_...")
        // left out.
        static List<string> PanelHandlers(GameObject go)
        {
            List<string> names = new List<string>();
            foreach (string name in Handlers(go))
            {
                if (!name.StartsWith("_"))
                    names.Add(name);
            }
            return names;
        }

        static List<string> Handlers(GameObject go)
        {
            List<string> names = new List<string>();
            foreach (Component c in go.GetComponents(typeof(MonoBehaviour)))
                names.AddRange(Handlers(c.GetType()));
            return names;
        }

        // The game's own methods that take no argument, what a UIButtonMessage can call, a bool,
        // what a checkbox sends, or a GameObject, the button a UIButtonMessage sends.
        static List<string> Handlers(Type type)
        {
            List<string> names = new List<string>();
            if (type.Assembly.GetName().Name != "Client")
                return names;
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                ParameterInfo[] parameters = m.GetParameters();
                if (m.ReturnType != typeof(void) || m.IsSpecialName || EngineMessages.Contains(m.Name) || m.Name.StartsWith("<"))
                    continue;
                string name = parameters.Length == 0 ? m.Name
                    : parameters.Length == 1 && parameters[0].ParameterType == typeof(bool) ? m.Name + "(bool)"
                    : parameters.Length == 1 && parameters[0].ParameterType == typeof(GameObject) ? m.Name + "(GameObject)" : null;
                if (name != null && !names.Contains(name))
                    names.Add(name);
            }
            return names;
        }
    }

    public class HostException : Exception
    {
        public HostException(string message) : base(message)
        {
        }
    }
}
