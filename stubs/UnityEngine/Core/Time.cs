// Stand-in for Unity's Time, Application, SceneManager, Screen, Debug and Physics.gravity (UnityEngine): the game clock, scene requests and logging. Not Unity.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Drives a fixed-step clock. Each BeginFrame adds fixedDeltaTime times timeScale to game time,
    /// so at scale 1 deltaTime is always 0.02 s rather than a measured frame time as in Unity.
    /// </summary>
    public static class Time
    {
        internal static double timeD;
        internal static double unscaledD;
        internal static double levelLoadTime;
        internal static int frameCountValue;
        static float timeScaleValue = 1f;

        public static float time => (float)timeD;
        public static float timeSinceLevelLoad => (float)(timeD - levelLoadTime);
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime => (float)timeD;
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime => (float)unscaledD;
        /// <summary>Unscaled frames x 0.02 s, so runs repeat.</summary>
        public static float realtimeSinceStartup => (float)unscaledD;
        public static int frameCount => frameCountValue;
        public static float timeScale
        {
            get { return timeScaleValue; }
            set { timeScaleValue = Math.Max(0f, value); }
        }

        internal static void BeginFrame()
        {
            frameCountValue++;
            deltaTime = fixedDeltaTime * timeScaleValue;
            unscaledDeltaTime = fixedDeltaTime;
            timeD += deltaTime;
            unscaledD += fixedDeltaTime;
        }

        internal static void ResetClock()
        {
            timeD = 0; unscaledD = 0; levelLoadTime = 0; frameCountValue = 0;
            timeScaleValue = 1f; fixedDeltaTime = 0.02f; deltaTime = 0; unscaledDeltaTime = 0;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static int loadedLevel => Engine.SceneIndex;
        public static string loadedLevelName => Engine.SceneName;
        public static bool isPlaying => true;
        /// <summary>
        /// These values are fixed here, unlike Unity, which reports the platform it actually runs
        /// on.
        /// </summary>
        public static bool isMobilePlatform => true;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadLevel(string name) => Engine.RequestLoad(name);
        public static void LoadLevel(int index) => Engine.RequestLoad(index);
        /// <summary>
        /// This only logs the URL, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
        public static float dpi => 160f;
    }

    public static class Physics
    {
        /// <summary>Kept equal to Physics2D.gravity (z is 0).</summary>
        public static Vector3 gravity
        {
            // Unity keeps 3D and 2D gravity as separate settings, but here setting either one
            // changes both.
            get { return Physics2D.gravity; }
            set { Physics2D.gravity = value; }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write("", message);
        /// <summary>
        /// The context argument is ignored here, whereas Unity uses it to select that object in the
        /// Editor.
        /// </summary>
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogException(Exception e) => Engine.ReportException("Debug.LogException", e);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static bool isDebugBuild => true;

        static void Write(string prefix, object message)
        {
            Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
        public bool isLoaded => true;
        public bool IsValid() => buildIndex >= 0;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
        /// <summary>
        /// The mode is ignored, so Additive loads exactly like Single, unlike Unity, which adds the
        /// scene alongside the loaded ones.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.RequestLoad(sceneName);
        public static Scene GetActiveScene() => new Scene(Engine.SceneName, Engine.SceneIndex);
        public static int sceneCount => 1;
    }
}
