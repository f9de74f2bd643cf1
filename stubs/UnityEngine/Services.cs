// Stand-in for the Unity engine's application services (UnityEngine): Application, Debug, Time,
// Input, Screen, Camera, RectTransformUtility, immediate-mode GUI and Social. Nothing is drawn:
// what a player would see is recorded for the host to print.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer }
    public enum SystemLanguage { English, Russian, Spanish, German, French, Unknown }
    public enum KeyCode { None, Escape, Space, Return, Backspace }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string identifier = "com.example.throwinggame";
        public static string productName = "Throwing Game";
        public static string persistentDataPath = ".";
        public static List<string> OpenedURLs = new List<string>();
        public static SystemLanguage systemLanguage
        {
            // Any UI culture other than the four listed gives English here. Unity reports the
            // device's actual language, or SystemLanguage.Unknown.
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ru": return SystemLanguage.Russian;
                    case "es": return SystemLanguage.Spanish;
                    case "de": return SystemLanguage.German;
                    case "fr": return SystemLanguage.French;
                    default: return SystemLanguage.English;
                }
            }
        }
        public static void OpenURL(string url) { OpenedURLs.Add(url); Runtime.Log("[url] " + url); }
        public static void Quit() { Runtime.QuitRequested = true; Runtime.Log("[app] quit"); }
    }

    public static class Debug
    {
        public static void Log(object message) { Runtime.Log("[log] " + message); }
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, time, realtimeSinceStartup;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Input
    {
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        /// <summary>The host presses a key for the next frame.</summary>
        public static void Press(KeyCode key) { down.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        internal static void EndFrame() { down.Clear(); }
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;
        /// <summary>
        /// Any Camera found is returned here. Unity's main is the first enabled camera tagged
        /// MainCamera, and null when no camera has that tag.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            float h = orthographicSize * 2, wd = h * Screen.width / Screen.height;
            Vector3 p = transform.position;
            return new Vector3(((w.x - p.x) / wd + 0.5f) * Screen.width, ((w.y - p.y) / h + 0.5f) * Screen.height, w.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float h = orthographicSize * 2, wd = h * Screen.width / Screen.height;
            Vector3 p = transform.position;
            return new Vector3(p.x + (s.x / Screen.width - 0.5f) * wd, p.y + (s.y / Screen.height - 0.5f) * h, s.z);
        }
    }

    /// <summary>Conversions for an overlay canvas (world units are screen pixels) or an orthographic camera.</summary>
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 world)
        {
            return cam == null ? (Vector2)world : (Vector2)cam.WorldToScreenPoint(world);
        }
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screen, Camera cam, out Vector3 world)
        {
            float z = rect.position.z;
            world = cam == null ? new Vector3(screen.x, screen.y, z) : cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, z));
            return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screen, Camera cam, out Vector2 local)
        {
            Vector3 world;
            // The camera argument is dropped, so the screen point is always read as overlay-canvas
            // pixels. Unity uses the camera for a screen-space-camera or world-space canvas.
            ScreenPointToWorldPointInRectangle(rect, screen, null, out world);
            local = rect.InverseTransformPoint(world);
            return true;
        }
    }

    /// <summary>What OnGUI draws this frame; a host click inside a button's rectangle presses it.</summary>
    public static class GUI
    {
        public class Item { public Rect rect; public string text; public bool button; }
        static List<Item> drawing = new List<Item>();
        public static List<Item> Drawn = new List<Item>();
        static Vector2? click;
        public static void Click(float x, float y) { click = new Vector2(x, y); }
        internal static void BeginFrame() { drawing = new List<Item>(); }
        internal static void EndFrame() { Drawn = drawing; click = null; }

        public static bool Button(Rect r, string text)
        {
            drawing.Add(new Item { rect = r, text = text, button = true });
            if (click.HasValue && r.Contains(click.Value)) { click = null; return true; }
            return false;
        }
        public static void Box(Rect r, string text) { drawing.Add(new Item { rect = r, text = text }); }
    }

    public static class Social
    {
        class LocalPlatform : ISocialPlatform
        {
            class User : ILocalUser
            {
                public bool authenticated { get { return false; } }
                public string id { get { return "0"; } }
                public string userName { get { return ""; } }
                public void Authenticate(Action<bool> callback) { Runtime.Later(() => callback(false)); }
            }
            readonly User user = new User();
            public ILocalUser localUser { get { return user; } }
            public void ReportScore(long score, string board, Action<bool> callback) { callback(false); }
        }
        public static ISocialPlatform Active = new LocalPlatform();
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string id { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int index) { Runtime.RequestScene(s => s.index == index); }
        public static void LoadScene(string name) { Runtime.RequestScene(s => s.name == name); }
    }
}
