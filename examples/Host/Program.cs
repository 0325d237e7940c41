/*
 * The host's console: it plays the engine's part of running the game. It registers the scene list
 * (SceneList.cs), loads the first scene (first argument, default SplashScene) and steps frames at
 * real time, 30 a second. Commands come from standard input, one a line, read on a background
 * thread and run on the frame loop's thread between frames:
 *   click NAME                 a Button whose object name or path ends with NAME (or whose label is NAME);
 *                              NAME#N takes the N-th match in printed order (click, type, slide)
 *   call TYPE.METHOD [ARGS]    a public method that a scene's button could be bound to (see Call)
 *   type NAME TEXT             an InputField: sets its text
 *   slide NAME VALUE           a Slider: sets its value (its value-changed event follows)
 *   key KEYCODE                the key is down during the next frame
 *   wait SECONDS               runs frames for that long
 *   show                       prints only
 *   quit                       ends the host
 * After click, call, type, slide and key one frame runs (destroyed objects are gone); then it prints the active scene and every active Text, Button, InputField, Toggle
 * and Slider of the loaded scenes in hierarchy order. Debug.Log lines print as they come (with
 * HOST_TRACE=1 in the environment, exceptions also print their stack trace). End of input or
 * Application.Quit ends the host.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        const double FrameTime = 1.0 / 30.0;
        const double MaxDeltaTime = 1.0 / 3.0; // the engine's default maximum delta time

        static readonly BlockingCollection<string> commands = new BlockingCollection<string>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double lastFrame;
        static bool echo;

        public static int Main(string[] args)
        {
            string first = args.Length > 0 ? args[0] : "SplashScene";
            SceneList.Register();
            if (!Engine.Scenes.ContainsKey(first))
            {
                Console.Error.WriteLine("unknown scene " + first + "; scenes: " + string.Join(", ", Engine.Scenes.Keys));
                return 2;
            }
            echo = Console.IsInputRedirected;
            if (Environment.GetEnvironmentVariable("HOST_TRACE") == "1")
            {
                // The engine prints one line an exception; this adds where it was thrown.
                Application.logMessageReceived += (condition, stackTrace, type) =>
                {
                    if (type == LogType.Exception && stackTrace.Length > 0) Console.WriteLine("    " + stackTrace.Trim().Replace("\n", "\n    "));
                };
            }

            SceneManager.LoadScene(first);
            lastFrame = clock.Elapsed.TotalSeconds;
            new System.Threading.Thread(ReadInput) { IsBackground = true, Name = "stdin" }.Start();

            while (!Engine.QuitRequested)
            {
                string line;
                int untilFrame = Math.Max(0, (int)((lastFrame + FrameTime - clock.Elapsed.TotalSeconds) * 1000));
                if (commands.TryTake(out line, untilFrame))
                {
                    if (!Run(line)) break;
                }
                else if (commands.IsCompleted)
                {
                    break;
                }
                else
                {
                    Step();
                }
            }
            if (Engine.QuitRequested) Console.WriteLine("(Application.Quit: the host ends)");
            return 0;
        }

        static void ReadInput()
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Add(line);
            commands.CompleteAdding();
        }

        // One frame with the real time elapsed since the last one (capped as the engine does).
        static void Step()
        {
            double wait = lastFrame + FrameTime - clock.Elapsed.TotalSeconds;
            if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
            double now = clock.Elapsed.TotalSeconds;
            float dt = (float)Math.Min(now - lastFrame, MaxDeltaTime);
            lastFrame = now;
            Engine.Frame(dt);
        }

        static void Wait(double seconds)
        {
            if (double.IsNaN(seconds)) return;
            double end = clock.Elapsed.TotalSeconds + seconds;
            while (clock.Elapsed.TotalSeconds < end && !Engine.QuitRequested) Step();
        }

        // Runs one command line and prints the state; false ends the host.
        static bool Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal)) return true;
            if (echo) Console.WriteLine("> " + line);
            string verb = Word(ref line);
            try
            {
                switch (verb)
                {
                    case "click": Click(line); break;
                    case "call": Call(line); break;
                    case "type": TypeText(line); break;
                    case "slide": Slide(line); break;
                    case "key": Key(line); break;
                    case "wait": Wait(Number(line)); break;
                    case "show": break;
                    case "quit": return false;
                    default: Console.WriteLine("! unknown command '" + verb + "' (click, call, type, slide, key, wait, show, quit)"); break;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e); // a game exception escaping an event: logged, as the engine does
            }
            if (verb == "click" || verb == "call" || verb == "type" || verb == "slide") Step();
            if (!Engine.QuitRequested) Print();
            return true;
        }

        #region commands

        static void Click(string name)
        {
            Button button = Find<Button>(name, true);
            if (button == null) return;
            if (!button.interactable)
            {
                Console.WriteLine("! " + Path(button.gameObject) + " is not interactable");
                return;
            }
            button.OnPointerClick(new PointerEventData(EventSystem.current));
        }

        static void TypeText(string line)
        {
            string name = Word(ref line);
            InputField field = Find<InputField>(name, false);
            if (field == null) return;
            if (field.readOnly || !field.interactable)
            {
                Console.WriteLine("! " + Path(field.gameObject) + " is read-only");
                return;
            }
            field.text = line;
        }

        static void Slide(string line)
        {
            string name = Word(ref line);
            Slider slider = Find<Slider>(name, false);
            if (slider == null) return;
            if (!slider.interactable)
            {
                Console.WriteLine("! " + Path(slider.gameObject) + " is not interactable");
                return;
            }
            double value = Number(line);
            if (!double.IsNaN(value)) slider.value = (float)value;
        }

        static void Key(string name)
        {
            KeyCode key;
            if (!Enum.TryParse(name, true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
            {
                Console.WriteLine("! unknown key '" + name + "'");
                return;
            }
            Engine.PressKey(key);
            Step();
        }

        // call TYPE.METHOD [ARGS]: what a scene's button could be bound to: a public method of a
        // component of that type in the loaded scenes (the first active one, else a hidden one), or a
        // public static method of the game's own type. Not property accessors, and not the Singleton
        // managers that keep themselves across scenes or that no scene holds.
        static void Call(string line)
        {
            List<string> words = Split(line);
            int dot = words.Count > 0 ? words[0].LastIndexOf('.') : -1;
            if (dot <= 0)
            {
                Console.WriteLine("! usage: call TYPE.METHOD [ARGS]");
                return;
            }
            string typeName = words[0].Substring(0, dot), methodName = words[0].Substring(dot + 1);
            string[] args = words.GetRange(1, words.Count - 1).ToArray();

            MonoBehaviour target = null;
            foreach (bool inactive in new[] { false, true })
            {
                foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(inactive))
                {
                    if (NamedAs(mb.GetType(), typeName)) { target = mb; break; }
                }
                if (target != null) break;
            }
            Type type = target != null ? target.GetType() : FindType(typeName);
            if (type == null)
            {
                Console.WriteLine("! no component or type " + typeName + " in the loaded scenes");
                return;
            }
            if (NamedAs(type, "Singleton`1") && (target == null || target.gameObject.scene.name == "DontDestroyOnLoad" || !SceneList.Roots.Contains(target.gameObject)))
            {
                Console.WriteLine("! " + type.FullName + " is kept across scenes: no scene's button reaches it");
                return;
            }

            BindingFlags flags = BindingFlags.Public | BindingFlags.Static | (target != null ? BindingFlags.Instance : 0);
            foreach (MethodInfo m in type.GetMethods(flags))
            {
                if (m.Name != methodName || m.IsSpecialName || m.ContainsGenericParameters) continue;
                object[] values;
                if (!Convert(m.GetParameters(), args, out values)) continue;
                object result;
                try
                {
                    result = m.Invoke(m.IsStatic ? null : target, values);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                    return;
                }
                if (m.ReturnType != typeof(void)) Console.WriteLine("= " + (result ?? "null"));
                return;
            }
            if (target == null && Array.Exists(type.GetMethods(BindingFlags.Public | BindingFlags.Instance), m => m.Name == methodName))
                Console.WriteLine("! no " + type.FullName + " in the loaded scenes");
            else
                Console.WriteLine("! " + type.FullName + " has no public method " + methodName + " taking " + args.Length + " argument(s) of those values");
        }

        #endregion

        #region printing

        static void Print()
        {
            var sb = new StringBuilder();
            sb.Append("scene: ").Append(SceneManager.GetActiveScene().name).Append('\n');
            foreach (GameObject go in ActiveObjects())
            {
                foreach (Component c in go.GetComponents<Component>())
                {
                    Behaviour b = c as Behaviour;
                    if (b == null || !b.enabled) continue;
                    if (c is Text) sb.Append(Path(go)).Append(": ").Append(OneLine(((Text)c).text)).Append('\n');
                    else if (c is Button) sb.Append(Path(go)).Append(((Button)c).interactable ? " [button]" : " [button, not interactable]").Append('\n');
                    else if (c is InputField) sb.Append(Path(go)).Append(" [input]: ").Append(OneLine(((InputField)c).text)).Append('\n');
                    else if (c is Toggle) sb.Append(Path(go)).Append(((Toggle)c).isOn ? " [toggle on]" : " [toggle off]").Append('\n');
                    else if (c is Slider) sb.Append(Path(go)).Append(" [slider]: ").Append(((Slider)c).value.ToString(CultureInfo.InvariantCulture)).Append('\n');
                }
            }
            Console.Write(sb.ToString());
            Console.Out.Flush();
        }

        static string OneLine(string s)
        {
            return (s ?? string.Empty).Replace("\r", string.Empty).Replace("\n", "\\n");
        }

        #endregion

        #region lookup

        // Active objects of the loaded scenes in hierarchy order: roots in the engine's order, then
        // each root's children depth first.
        static List<GameObject> ActiveObjects()
        {
            var list = new List<GameObject>();
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                if (t.parent == null) Walk(t, list);
            }
            return list;
        }

        static void Walk(Transform t, List<GameObject> list)
        {
            if (!t.gameObject.activeSelf) return;
            list.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), list);
        }

        static string Path(GameObject go)
        {
            string path = go.name;
            for (Transform p = go.transform.parent; p != null; p = p.parent) path = p.gameObject.name + "/" + path;
            return path;
        }

        // The first (name#N: the N-th) active, enabled T (hierarchy order) whose object name or path
        // ends with name (any case); for buttons, else one whose label (a Text below it) reads name.
        static T Find<T>(string name, bool byLabel) where T : Behaviour
        {
            int hash = name.LastIndexOf('#'), n;
            if (hash <= 0 || !int.TryParse(name.Substring(hash + 1), out n) || n < 1) n = 1; else name = name.Substring(0, hash);
            var found = new List<T>();
            var labelled = new List<T>();
            foreach (GameObject go in ActiveObjects())
            {
                foreach (T c in go.GetComponents<T>())
                {
                    if (!c.enabled) continue;
                    string path = Path(go);
                    if (path.Equals(name, StringComparison.OrdinalIgnoreCase) || path.EndsWith("/" + name, StringComparison.OrdinalIgnoreCase)) found.Add(c);
                    else if (byLabel && HasLabel(go, name)) labelled.Add(c);
                }
            }
            if (found.Count == 0) found = labelled;
            if (found.Count < n)
            {
                Console.WriteLine("! no active " + typeof(T).Name + " named " + name + (n > 1 ? "#" + n + " (" + found.Count + " match)" : ""));
                return null;
            }
            if (found.Count > 1) Console.WriteLine("(" + found.Count + " match " + name + "; using #" + n + " " + Path(found[n - 1].gameObject) + ")");
            return found[n - 1];
        }

        static bool HasLabel(GameObject go, string label)
        {
            foreach (Text t in go.GetComponentsInChildren<Text>())
            {
                if (t.enabled && string.Equals(t.text.Trim(), label, StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }

        static bool NamedAs(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                if (t.FullName == name || t.Name == name) return true;
            }
            return false;
        }

        static Type FindType(string name)
        {
            foreach (Type t in typeof(SplashScreen).Assembly.GetTypes())
            {
                if (t.FullName == name || (t.Name == name && !t.IsNested)) return t;
            }
            return null;
        }

        #endregion

        #region arguments

        // A number argument; NaN (and a message) when it is not one.
        static double Number(string s)
        {
            double value;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return value;
            Console.WriteLine("! not a number: '" + s + "'");
            return double.NaN;
        }

        static string Word(ref string line)
        {
            line = line.TrimStart();
            int space = line.IndexOfAny(new[] { ' ', '\t' });
            string word = space < 0 ? line : line.Substring(0, space);
            line = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            return word;
        }

        // Words separated by blanks; "double quotes" keep blanks in one word.
        static List<string> Split(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char ch in line)
            {
                if (ch == '"') { quoted = !quoted; any = true; }
                else if (!quoted && char.IsWhiteSpace(ch))
                {
                    if (any) words.Add(word.ToString());
                    word.Clear();
                    any = false;
                }
                else { word.Append(ch); any = true; }
            }
            if (any) words.Add(word.ToString());
            return words;
        }

        static bool Convert(ParameterInfo[] parameters, string[] args, out object[] values)
        {
            values = new object[parameters.Length];
            if (args.Length > parameters.Length) return false;
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i >= args.Length)
                {
                    if (!parameters[i].HasDefaultValue) return false;
                    values[i] = parameters[i].DefaultValue;
                }
                else if (!ConvertOne(args[i], parameters[i].ParameterType, out values[i]))
                {
                    return false;
                }
            }
            return true;
        }

        static bool ConvertOne(string s, Type type, out object value)
        {
            value = null;
            Type under = Nullable.GetUnderlyingType(type);
            if (s == "null" && (!type.IsValueType || under != null)) return true;
            if (under != null) type = under;
            try
            {
                if (type == typeof(string) || type == typeof(object)) value = s;
                else if (type.IsEnum) value = Enum.Parse(type, s, true);
                else if (type == typeof(bool)) value = bool.Parse(s);
                else if (typeof(IConvertible).IsAssignableFrom(type)) value = System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
                else return false;
                return true;
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException || e is InvalidCastException)
            {
                return false;
            }
        }

        #endregion
    }
}
