// Stands in for Unity's runtime statics: Time, Input (with KeyCode), Screen, Application (with SystemLanguage
// and RuntimePlatform), Handheld, Debug and Resources. What the outside world would see is recorded in
// Engine.Events.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float fixedTime
        {
            get { return (float)Engine.time; }
        }

        public static float timeScale { get; set; } = 1f;
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static int touchCount { get; set; }

        public static void SetKeyDown(KeyCode key)
        {
            down.Add(key);
        }

        public static void SetKeyUp(KeyCode key)
        {
            up.Add(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static bool anyKeyDown
        {
            get { return down.Count > 0; }
        }

        internal static void Clear()
        {
            down.Clear();
            up.Clear();
        }
    }

    public enum KeyCode
    {
        Return, Escape, Space,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        Mouse0
    }

    public static class Screen
    {
        /// <summary>
        /// Has a fixed starting value and can be set, where Unity's width and height are read-only
        /// and give the real screen size.
        /// </summary>
        public static int width { get; set; } = 1080;

        public static int height { get; set; } = 1920;
    }

    public enum SystemLanguage
    {
        English,
        Japanese
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        /// <summary>
        /// Always English here, and platform below is always Android, where Unity reports the
        /// device's own values.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            Engine.Record("url", url);
        }
    }

    public static class Handheld
    {
        public static void ClearShaderCache()
        {
        }

        public static bool PlayFullScreenMovie(string path)
        {
            Engine.Record("movie", path);
            return true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Record("log", message == null ? "Null" : message.ToString());
        }
    }

    public static class Resources
    {
        /// <summary>
        /// The game loads only sound clips: a clip named by its path.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            // Any path gives a new AudioClip, where Unity gives null for a missing asset; a T that
            // AudioClip is not gives null.
            return new AudioClip { name = path } as T;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.progress = 1f;
            op.isDone = true;
            return op;
        }
    }
}
