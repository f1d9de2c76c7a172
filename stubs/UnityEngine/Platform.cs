// Stand-in for the Unity engine's platform layer: Input, Screen, Time, Application, SystemInfo,
// Resources, Debug, GUI, WWW and Social. A host program sets the input, the screen and the time;
// resources are text files read from a folder; WWW really fetches its URL over HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position;
	}

	/// <summary>Keyboard, mouse and touch state, set by the host once a frame with NextFrame.</summary>
	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> held_last = new HashSet<KeyCode>();
		static Touch[] touches = new Touch[0];

		public static Vector3 mousePosition;

		/// <summary>Starts a frame: the keys and mouse buttons (KeyCode.Mouse0..) down now, and the
		/// touches on the screen.</summary>
		public static void NextFrame(IEnumerable<KeyCode> down, Touch[] frame_touches)
		{
			held_last = held;
			held = new HashSet<KeyCode>(down);
			touches = frame_touches;
		}

		public static bool GetKey(KeyCode k) { return held.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return held.Contains(k) && !held_last.Contains(k); }
		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int i) { return touches[i]; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static float dpi = 96f;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class Time
	{
		public static float deltaTime = 1f / 60f;
		public static float timeSinceLevelLoad;
	}

	/// <summary>The application: its data folder is a setting; URLs opened and a quit are recorded
	/// for the host.</summary>
	public static class Application
	{
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
		public static bool isEditor = false;
		public static int targetFrameRate = -1;
		public static readonly List<string> opened_urls = new List<string>();
		public static bool quit_requested;

		public static void OpenURL(string url) { opened_urls.Add(url); }
		public static void Quit() { quit_requested = true; }
		public static void CaptureScreenshot(string filename, int super_size) { }
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class SystemInfo
	{
		public static int systemMemorySize = 4096;
		public static string operatingSystem = Environment.OSVersion.ToString();
		public static DeviceType deviceType = DeviceType.Desktop;
		public static string deviceName = Environment.MachineName;
		public static string deviceModel = "PC";
	}

	public class TextAsset : Object
	{
		public string text;
	}

	/// <summary>Resources.Load reads text assets from a folder (a setting); there is no other kind
	/// of asset, so sound clips and the like load as null.</summary>
	public static class Resources
	{
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) { return Load(path, typeof(TextAsset)); }

		public static Object Load(string path, Type type)
		{
			string file = Path.Combine(folder, path + ".txt");
			if (type != typeof(TextAsset) || !File.Exists(file))
			{
				return null;
			}
			return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}

		public static void UnloadUnusedAssets() { }
	}

	public static class Debug
	{
		/// <summary>Where logged lines go: the console, unless the host hands them elsewhere.</summary>
		public static Action<string> handler = Console.WriteLine;

		public static void Log(object message) { handler(message == null ? "Null" : message.ToString()); }
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle();
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
	}

	public static class GUILayout
	{
		public static void Label(string text) { }
	}

	/// <summary>Fetches its URL over HTTP in the background.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		readonly Task<byte[]> fetch;

		public WWW(string url)
		{
			fetch = client.GetByteArrayAsync(url);
		}

		public bool isDone { get { return fetch.IsCompleted; } }
		public int bytesDownloaded { get { return fetch.IsCompletedSuccessfully ? fetch.Result.Length : 0; } }
		public string text { get { return fetch.IsCompletedSuccessfully ? System.Text.Encoding.UTF8.GetString(fetch.Result) : string.Empty; } }
		public string error
		{
			get
			{
				if (!fetch.IsCompleted || fetch.IsCompletedSuccessfully) { return null; }
				return fetch.Exception == null ? "cancelled" : fetch.Exception.GetBaseException().Message;
			}
		}
	}

	/// <summary>The social platform: a local user that signs in at once; reported progress and
	/// scores, and the UIs asked for, are recorded and told to the handler.</summary>
	public static class Social
	{
		public static Action<string> handler = s => { };
		public static readonly LocalUser localUser = new LocalUser();
		public static readonly Dictionary<string, double> reported_progress = new Dictionary<string, double>();
		public static readonly List<KeyValuePair<string, long>> reported_scores = new List<KeyValuePair<string, long>>();
		public static int achievements_ui_shown;
		public static int leaderboard_ui_shown;

		public static void ReportProgress(string id, double progress, Action<bool> callback)
		{
			reported_progress[id] = progress;
			handler("achievement " + id + " " + progress);
			if (callback != null) { callback(true); }
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			reported_scores.Add(new KeyValuePair<string, long>(board, score));
			handler("leaderboard " + board + " score " + score);
			if (callback != null) { callback(true); }
		}

		public static void ShowAchievementsUI() { achievements_ui_shown++; handler("achievements UI shown"); }
		public static void ShowLeaderboardUI() { leaderboard_ui_shown++; handler("leaderboard UI shown"); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public class LocalUser
	{
		public string userName = "LocalPlayer";
		public bool authenticated;

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback(true);
		}
	}
}
