// A plain stand-in for the Unity engine: the device as UnityStandIn.Host sets it (input, screen, time,
// application, network, prefs, logs and editor-only drawing).
using System.Collections.Generic;
using System.IO;
using UnityStandIn;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, Unknown
	}
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		internal static bool _wantDown, _down, _wasDown;
		internal static Vector2 _wantPosition, _position, _lastPosition;
		internal static HashSet<KeyCode> _wantKeys = new HashSet<KeyCode>(), _keys = new HashSet<KeyCode>(), _upKeys = new HashSet<KeyCode>();

		internal static void Reset()
		{
			_wantDown = _down = _wasDown = false;
			_wantPosition = _position = _lastPosition = Vector2.zero;
			_wantKeys.Clear(); _keys.Clear(); _upKeys.Clear();
		}

		// This frame's pointer and keys from what the host fed since the last frame.
		internal static void BeginFrame()
		{
			_wasDown = _down;
			_down = _wantDown;
			_lastPosition = _position;
			_position = _wantPosition;
			_upKeys = _keys;
			_keys = _wantKeys;
			_wantKeys = new HashSet<KeyCode>();
		}

		static bool Phone { get { return Host.Platform == RuntimePlatform.Android || Host.Platform == RuntimePlatform.IPhonePlayer; } }

		public static int touchCount { get { return Phone && (_down || _wasDown) ? 1 : 0; } }
		public static Touch[] touches
		{
			get
			{
				if (touchCount == 0) return new Touch[0];
				TouchPhase phase = !_wasDown ? TouchPhase.Began : !_down ? TouchPhase.Ended : _position != _lastPosition ? TouchPhase.Moved : TouchPhase.Stationary;
				return new[] { new Touch { fingerId = Host.FingerId, position = _position, deltaPosition = _wasDown ? _position - _lastPosition : Vector2.zero, phase = phase } };
			}
		}

		// As on Unity's players, the mouse calls also follow a touch.
		public static Vector3 mousePosition { get { return _position; } }
		/// <summary>
		/// Only button 0 is ever down in this stub, so buttons 1 and 2 always give false; Unity
		/// reports the right and middle buttons too.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && _down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _down && !_wasDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !_down && _wasDown; }

		public static bool GetKey(KeyCode key) { return _keys.Contains(key); }
		/// <summary>
		/// A fed key is down for just one frame here, so GetKeyDown equals GetKey; in Unity GetKey
		/// stays true while the key is held and GetKeyDown only on its first frame.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return _keys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return _upKeys.Contains(key); }
	}

	public static class Screen
	{
		internal static int _width = 640, _height = 1136;
		public static int width { get { return _width; } }
		public static int height { get { return _height; } }
		public static float dpi { get { return Host.Dpi; } }
		/// <summary>
		/// The fullscreen argument is ignored in this stub.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { Engine.PendingResolution = new[] { width, height }; }
	}

	public static class Time
	{
		internal static int _frameCount;
		/// <summary>
		/// Always 1/60 s in this stub, whatever targetFrameRate holds; Unity gives the measured
		/// time of the last frame.
		/// </summary>
		public static float deltaTime { get { return Host.FrameTime; } }
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static RuntimePlatform platform { get { return Host.Platform; } }
		public static SystemLanguage systemLanguage { get { return Host.Language; } }
		public static NetworkReachability internetReachability { get { return Host.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; } }
		public static void LoadLevel(string name) { Engine.PendingLevel = name; }
		/// <summary>
		/// Here the URL is only printed; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Host.Print("open url: " + url); }
		public static void Quit() { Host.Quit(); }
	}

	// Nothing is sent: the answer is the host's network setting.
	public sealed class Ping
	{
		public Ping(string address) { time = Host.Online ? Host.PingTime : -1; }
		public bool isDone { get { return !Host.Online || Host.PingTime >= 0; } }
		public int time { get; private set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Print(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Host.Print("error: " + message); }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		/// <summary>
		/// These drawing calls do nothing here; in Unity they draw into the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}

	public class GUIContent
	{
		public string text = "";
	}

	public class GUIStyle
	{
		public Font font;

		// A plain measure at the default size of 16 px: each character half of it wide, lines 1.15 of it tall.
		public Vector2 CalcSize(GUIContent content)
		{
			const float size = 16;
			int width = 0;
			string[] lines = content.text.Split('\n');
			foreach (string line in lines) width = System.Math.Max(width, line.Length);
			return new Vector2(Mathf.Round(width * size * 0.5f), Mathf.Round(lines.Length * size * 1.15f));
		}
	}

	// Kept in memory and, when the host names a file, written to it on every change (key, type, value per line).
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		internal static void Load(string file)
		{
			_values.Clear();
			if (file == null || !File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] part = line.Split('\t');
				if (part.Length < 3) continue;
				string value = string.Join("\t", part, 2, part.Length - 2);
				_values[part[0]] = part[1] == "i" ? int.Parse(value) : (object)value;
			}
		}

		static void Set(string key, object value)
		{
			_values[key] = value;
			if (Host.PrefsFile == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> p in _values)
				lines.Add(p.Key + "\t" + (p.Value is int ? "i" : "s") + "\t" + p.Value);
			File.WriteAllLines(Host.PrefsFile, lines);
		}

		public static bool HasKey(string key) { return _values.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { return _values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static string GetString(string key, string defaultValue = "") { return _values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { Set(key, value); }
	}
}
