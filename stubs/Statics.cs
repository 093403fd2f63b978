// Stand-in for the Unity engine: Time, Screen, Application, Debug, Input, KeyCode and Resources.
// Debug output and print go to standard output; input comes from Engine.pointerDown/pointerPosition.

namespace UnityEngine
{
	public static class Time
	{
		internal static double t, unscaled, fixedT;
		internal static float dt;
		internal static int frames;
		static float scale = 1f;

		internal static void Reset() { t = 0; unscaled = 0; fixedT = 0; dt = 0; frames = 0; scale = 1f; fixedDeltaTime = 0.02f; }

		// Inside FixedUpdate and the physics step, time and deltaTime are the fixed step's, as in Unity.
		public static float time => Engine.inFixed ? (float)fixedT : (float)t;
		public static float deltaTime => Engine.inFixed ? fixedDeltaTime : dt;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedTime => (float)fixedT;
		public static float timeScale { get => scale; set => scale = value < 0 ? 0 : value; }
		public static float realtimeSinceStartup => (float)unscaled;
		public static float unscaledTime => (float)unscaled;
		/// <summary>
		/// Fixed at 1/60 after the first frame, whatever the frame's real length, where Unity
		/// reports the measured time.
		/// </summary>
		public static float unscaledDeltaTime => frames == 0 ? 0f : 1f / 60f;
		public static int frameCount => frames;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public static class Application
	{
		// The host sets it (Unity's is read-only).
		public static string persistentDataPath { get; set; } = System.IO.Path.GetTempPath();
		public static int targetFrameRate { get; set; } = -1;
		public static bool isPlaying => true;
	}

	public static class Debug
	{
		/// <summary>
		/// Always false here; in Unity it is true in the Editor and in development builds.
		/// </summary>
		public static bool isDebugBuild => false;

		static string Text(object message) => message == null ? "Null" : message.ToString();

		public static void Log(object message) => System.Console.Out.WriteLine(Text(message));
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => System.Console.Out.WriteLine("[Warning] " + Text(message));
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => System.Console.Out.WriteLine("[Error] " + Text(message));
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(System.Exception exception) => System.Console.Out.WriteLine("[Exception] " + exception);
	}

	public enum KeyCode { None = 0, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

	// Mouse button 0 and KeyCode.Mouse0 are the host's pointer; Down/Up are true only in the frame of the change.
	public static class Input
	{
		static bool held, down, up;

		internal static void Reset() { held = down = up = false; }

		internal static void BeginFrame() {
			bool now = Engine.pointerDown;
			down = now && !held;
			up = !now && held;
			held = now;
		}

		public static Vector3 mousePosition => new Vector3(Engine.pointerPosition.x, Engine.pointerPosition.y, 0);
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		/// <summary>
		/// Every key other than Mouse0 reads as never pressed, and mouse buttons 1 and 2 are
		/// likewise always false.
		/// </summary>
		public static bool GetKey(KeyCode key) => key == KeyCode.Mouse0 && held;
		public static bool GetKeyDown(KeyCode key) => key == KeyCode.Mouse0 && down;
		public static bool GetKeyUp(KeyCode key) => key == KeyCode.Mouse0 && up;
	}

	public static class Resources
	{
		public static Object Load(string path) =>
			Engine.resources.TryGetValue(path, out Object o) && Object.Alive(o) ? o : null;
		public static T Load<T>(string path) where T : Object => Load(path) as T;
	}
}
