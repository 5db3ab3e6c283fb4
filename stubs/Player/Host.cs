// Stands in for the host program that loads the app (Unity's player): it points the engine
// stand-in at src/Assets, says which start component each scene's root carries, loads "login",
// runs frames and carries out commands, one a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Threading;
using LitJson;
using UIFramework;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public class Host
    {
        /// <summary>Game time of one frame.</summary>
        public const float FrameTime = 1f / 30f;

        private static readonly Assembly Game = typeof(UIType).Assembly;
        private readonly StringBuilder output = new StringBuilder();

        /// <summary>The backend stand-in, when this host started it.</summary>
        public Server.GameServer Backend { get; private set; }

        /// <summary>Starts the backend stand-in on a free loopback port when the setting names
        /// no server, loads the "login" scene and runs until the app is idle.</summary>
        public void Start()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(Server.GameServer.SERVER_SETTING)))
            {
                Backend = new Server.GameServer();
                Environment.SetEnvironmentVariable(Server.GameServer.SERVER_SETTING, "http://127.0.0.1:" + Backend.Start(0));
            }
            Application.dataPath = Path.Combine(FindRoot(), "src", "Assets");
            foreach (string scene in new[] { "login", "main" })
            {
                Type start = Game.GetType("GameStart");
                SceneManager.SceneRoots[scene] = start == null ? new Type[0] : new[] { start };
            }
            SceneManager.LoadScene("login");
            RunUntilIdle();
        }

        private static string FindRoot()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "src", "Assets"))) return dir.FullName;
            throw new DirectoryNotFoundException("src/Assets not found above " + AppContext.BaseDirectory);
        }

        /// <summary>Runs frames until a few frames passed with no request in flight, or until
        /// about five seconds passed.</summary>
        public void RunUntilIdle()
        {
            DateTime until = DateTime.UtcNow.AddSeconds(5);
            for (int quiet = 0; quiet < 10 && DateTime.UtcNow < until; quiet++)
            {
                if (RequestTracker.InFlight > 0) quiet = 0;
                AwaitRequests();
                // Every frame advances game time by exactly FrameTime, unlike Unity's player,
                // where Time.deltaTime follows the real time each frame took.
                EngineLoop.Step(FrameTime);
            }
        }

        /// <summary>Runs frames for the given game time.</summary>
        public void Wait(float seconds)
        {
            for (float t = 0; t < seconds; t += FrameTime)
            {
                AwaitRequests();
                EngineLoop.Step(FrameTime);
            }
            RunUntilIdle();
        }

        /// <summary>Requests take no game time: while one is in flight, frames run without time
        /// passing, for up to five seconds.</summary>
        private static void AwaitRequests()
        {
            for (DateTime until = DateTime.UtcNow.AddSeconds(5); RequestTracker.InFlight > 0 && DateTime.UtcNow < until; EngineLoop.Step(0)) Thread.Sleep(1);
        }

        /// <summary>Carries out one command and returns what it printed.</summary>
        public string Execute(string line)
        {
            output.Clear();
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            string rest = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                switch (words[0])
                {
                    case "tree": Tree(rest); break;
                    case "click": Click(rest); break;
                    case "type": Type(rest); break;
                    case "call": Call(rest); break;
                    case "push": Push(rest); break;
                    case "photo": Photo(rest); break;
                    case "say": com.acupoint.app.NativeBridge.Hear(rest); break;
                    case "wait": Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); return "";
                    default: return "unknown command: " + words[0];
                }
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                output.AppendLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message);
            }
            RunUntilIdle();
            return output.ToString();
        }

        /// <summary>The first active object whose name path ends with the given '/'-separated path;
        /// "PATH#N" is the N-th of them.</summary>
        public GameObject Find(string path)
        {
            string[] pick = path.Split('#');
            int nth = pick.Length > 1 ? int.Parse(pick[1]) : 1;
            foreach (GameObject root in EngineLoop.Roots)
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                    if (Matches(t, pick[0]) && --nth == 0) return t.gameObject;
            throw new ArgumentException("no active object at " + path);
        }

        private static bool Matches(Transform t, string path)
        {
            string[] parts = path.Trim('/').Split('/');
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != parts[i]) return false;
            return true;
        }

        private void Tree(string path)
        {
            IEnumerable<GameObject> tops = path.Length == 0 ? EngineLoop.Roots.Where(r => r.activeSelf) : new[] { Find(path) };
            foreach (GameObject top in tops) Print(top, 0);
        }

        private void Print(GameObject go, int depth)
        {
            var line = new StringBuilder(new string(' ', depth * 2) + go.name);
            foreach (Component c in go.GetComponents<Component>())
            {
                switch (c)
                {
                    case Text text: line.Append(" [Text \"" + text.text + "\"]"); break;
                    case InputField input: line.Append(" [InputField \"" + input.text + "\"]"); break;
                    case Toggle toggle: line.Append(toggle.isOn ? " [Toggle on]" : " [Toggle off]"); break;
                    case Image image: line.Append(" [Image " + (image.sprite == null ? "none" : image.sprite.name) + "]"); break;
                    case Button button: line.Append(button.interactable ? " [Button]" : " [Button disabled]"); break;
                    case AudioSource audio: line.Append(audio.isPlaying ? " [AudioSource playing]" : " [AudioSource]"); break;
                }
            }
            output.AppendLine(line.ToString());
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Print(child.gameObject, depth + 1);
        }

        private void Click(string path)
        {
            GameObject go = Find(path);
            Toggle toggle = go.GetComponents<Toggle>().FirstOrDefault();
            // A toggle is flipped by setting isOn directly, whereas a Unity click flips it only
            // when the toggle is active and interactable; neither is checked here.
            if (toggle != null) { toggle.isOn = !toggle.isOn; return; }
            Button button = go.GetComponents<Button>().FirstOrDefault();
            if (button == null) throw new ArgumentException(path + " is no button or toggle");
            if (!button.IsInteractable()) throw new ArgumentException(path + " is not interactable");
            // The listeners are invoked directly, not through the EventSystem and Button.Press as
            // a Unity click is; only interactability is checked here, not whether the button is
            // active.
            button.onClick.Invoke();
        }

        private void Type(string rest)
        {
            string[] parts = rest.Split(' ', 2);
            InputField input = Find(parts[0]).GetComponents<InputField>().FirstOrDefault()
                ?? throw new ArgumentException(parts[0] + " is no input field");
            string text = parts.Length > 1 ? parts[1] : "";
            input.text = text;
            input.onValueChanged.Invoke(text);
            input.onEndEdit.Invoke(text);
        }

        private void Call(string rest)
        {
            string[] parts = rest.Split(' ', 3);
            string[] target = parts[1].Split('.');
            // A manager made on its first use (by its static Instance) is made, as a first caller would.
            if (Game.GetType(target[0])?.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static) is PropertyInfo instance
                && typeof(Component).IsAssignableFrom(instance.PropertyType))
                instance.GetValue(null);
            Component component = Find(parts[0]).GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == target[0])
                ?? throw new ArgumentException(parts[0] + " has no " + target[0]);
            List<string> args = Arguments(parts.Length > 2 ? parts[2] : "");
            MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == target[1] && m.GetParameters().Length == args.Count)
                ?? throw new ArgumentException(target[0] + " has no public " + target[1] + " taking " + args.Count);
            object result = method.Invoke(component, Convert(args, method.GetParameters()));
            if (method.ReturnType != typeof(void)) output.AppendLine(result == null ? "null" : JsonText(result));
        }

        private void Push(string rest)
        {
            string[] parts = rest.Split(' ', 2);
            string[] names = parts[0].Split('.');
            System.Type context = Game.GetType(names[0] + "+" + names[1]) ?? throw new ArgumentException("no context " + parts[0]);
            List<string> args = Arguments(parts.Length > 1 ? parts[1] : "");
            ConstructorInfo ctor = context.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == args.Count)
                ?? throw new ArgumentException(parts[0] + " takes no " + args.Count + " arguments");
            ContextManager.Instance.Push((BaseContext)ctor.Invoke(Convert(args, ctor.GetParameters())));
        }

        /// <summary>What the camera sees from now on: the PNG picture in the file, or with no file
        /// nothing (blank frames).</summary>
        private static void Photo(string file)
        {
            Texture2D picture = null;
            if (file.Length > 0)
            {
                picture = new Texture2D(2, 2);
                if (!picture.LoadImage(File.ReadAllBytes(file))) throw new ArgumentException(file + " is no PNG picture");
            }
            WebCamTexture.Picture = picture;
        }

        /// <summary>Splits arguments: JSON values, or bare words.</summary>
        private static List<string> Arguments(string text)
        {
            var args = new List<string>();
            int i = 0;
            while (i < text.Length)
            {
                if (text[i] == ' ') { i++; continue; }
                int start = i, depth = 0;
                bool quoted = false;
                for (; i < text.Length; i++)
                {
                    char c = text[i];
                    if (quoted) { if (c == '\\') i++; else if (c == '"') quoted = false; continue; }
                    if (c == '"') quoted = true;
                    else if (c == '{' || c == '[') depth++;
                    else if (c == '}' || c == ']') depth--;
                    else if (c == ' ' && depth == 0) break;
                }
                args.Add(text.Substring(start, i - start));
            }
            return args;
        }

        /// <summary>Each argument to its parameter's type: a UIType by its field name, an enum by
        /// its member, a callback (any word) by one that prints what it is called with, anything
        /// else as JSON through LitJson.</summary>
        private object[] Convert(List<string> args, ParameterInfo[] parameters)
        {
            var values = new object[args.Count];
            for (int i = 0; i < args.Count; i++)
            {
                System.Type type = parameters[i].ParameterType;
                string arg = args[i];
                if (type == typeof(UIType))
                    values[i] = typeof(UIType).GetField(arg).GetValue(null);
                else if (type.IsEnum)
                    values[i] = Enum.Parse(type, arg);
                else if (typeof(Delegate).IsAssignableFrom(type))
                    values[i] = Printer(type);
                else if (type == typeof(string) && !arg.StartsWith("\""))
                    values[i] = arg;
                else
                {
                    var wrapped = JsonMapper.ToObject("{\"value\":" + arg + "}", typeof(Holder<>).MakeGenericType(type));
                    values[i] = wrapped.GetType().GetField("value").GetValue(wrapped);
                }
            }
            return values;
        }

        /// <summary>A callback that prints the values it is called with, as JSON, on one line.</summary>
        private Delegate Printer(System.Type type)
        {
            ParameterExpression[] ps = type.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            Action<object[]> print = values => output.AppendLine(string.Join(" ", values.Select(v => v == null ? "null" : JsonText(v))));
            Expression call = Expression.Invoke(Expression.Constant(print), Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
            return Expression.Lambda(type, call, ps).Compile();
        }

        private static string JsonText(object value)
        {
            try { return JsonMapper.ToJson(value); }
            catch (JsonException) { return value.ToString(); }
        }

        public class Holder<T>
        {
            public T value;
        }
    }
}
