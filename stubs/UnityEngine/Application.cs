// Stand-in for the engine's Application, Debug, Input, Screen, SystemInfo, Handheld, LayerMask and
// their enums, as seen on an Android device with no renderer.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1, IPhonePlayer = 8,
        Android = 11
    }

    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Always Android here; Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>
        /// A fixed string here; Unity returns the version set in the player settings.
        /// </summary>
        public static string version { get { return "1.0.0"; } }
        /// <summary>
        /// Always reachable by local network here; Unity reports the device's current connection.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        internal static string DataDir() { return PlayerPrefs.DataDirectory; }

        // Quit: the host ends; OnApplicationQuit goes to the live scripts first.
        public static void Quit() { Quit(0); }
        public static void Quit(int exitCode)
        {
            if (Engine.QuitRequested) return;
            Engine.QuitRequested = true;
            Engine.SendToAll("OnApplicationQuit");
        }

        /// <summary>
        /// Only logs the address; Unity asks the operating system to open it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[Application.OpenURL] " + url); }

        // The stand-in device has no advertising id: the callback answers "" with tracking off.
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            if (delegateMethod != null) delegateMethod("", false, "Advertising identifier is not available");
            return true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            if (handlers != null)
            {
                try { handlers(condition, stackTrace, type); }
                catch (Exception e) { Console.Out.WriteLine("Exception in logMessageReceived handler: " + e.Message); }
            }
        }

        internal static void ResetState() { SystemInfo.ResetState(); }
    }

    // One line to standard output per message; each also raises Application.logMessageReceived.
    // Set env GAME_LOG_STACKTRACE=1 to get exception stack traces on standard error.
    public static class Debug
    {
        static readonly object gate = new object();

        public static void Log(object message) { Write(LogType.Log, Text(message), ""); }
        public static void LogWarning(object message) { Write(LogType.Warning, Text(message), ""); }
        public static void LogError(object message) { Write(LogType.Error, Text(message), ""); }
        public static void LogException(Exception exception) { LogException(exception, null); }
        public static void LogException(Exception exception, Object context)
        {
            if (exception == null) return;
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        static void Write(LogType type, string condition, string stackTrace)
        {
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
            // Line breaks become " | " so each message prints as one output line. The condition
            // given to logMessageReceived keeps its line breaks, as in Unity.
            string line = (prefix + condition).Replace("\r", "").Replace("\n", " | ");
            lock (gate)
            {
                Console.Out.WriteLine(line);
                // Stand-in aid: GAME_LOG_STACKTRACE=1 also prints exception stack traces to stderr.
                if (stackTrace.Length > 0 && Environment.GetEnvironmentVariable("GAME_LOG_STACKTRACE") == "1") Console.Error.WriteLine(stackTrace);
            }
            Application.RaiseLog(condition, stackTrace, type);
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
        KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    // Keys come from Engine.PressKey: down during one frame, nothing is held.
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.frameKeys.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size here; Unity reports the current screen resolution.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class SystemInfo
    {
        static string cachedDir, cachedId;

        // Generated once per data folder and kept in <dir>/device-id.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string dir = Application.DataDir();
                if (cachedId != null && cachedDir == dir) return cachedId;
                string file = Path.Combine(dir, "device-id");
                string id = null;
                try { if (File.Exists(file)) id = File.ReadAllText(file).Trim(); } catch (IOException) { }
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString("N");
                    try { Directory.CreateDirectory(dir); File.WriteAllText(file, id); }
                    catch (Exception e) { Debug.LogWarning("device-id not saved: " + e.Message); }
                }
                cachedDir = dir;
                cachedId = id;
                return id;
            }
        }

        internal static void ResetState() { cachedDir = null; cachedId = null; }
    }

    public static class Handheld
    {
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Only these built-in names are known here, so a layer defined in the project gives -1.
        /// Unity finds such a layer by its name.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(names, layerName);
        }
    }
}
