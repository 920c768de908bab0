/*
 * A plain stand-in for the Unity engine: the host's side of it. Unity itself is not here; this
 * class does the part the engine's player does on a device, for the start (Player/) and the tests:
 * it sets the simulated device, loads scenes, runs frames and feeds the pointer and keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UnityStandIn
{
	public static class Host
	{
		/// <summary>Seconds per frame; Time.deltaTime always reads this.</summary>
		public const float FrameTime = 1.0f / 60.0f;

		/// <summary>
		/// Destroys every object (kept ones too), forgets scenes, layers, input, time and prefs,
		/// and sets the device back to its defaults: Android, 640 x 1136 at 320 dpi, English,
		/// online with a 40 ms round trip, prefs in memory, resources in the output's Resources/.
		/// </summary>
		public static void Reset()
		{
			Engine.DestroyAll(Engine.Objects.FindAll(g => g.transform.parent == null));
			Engine.Objects.Clear();
			Engine.Behaviours.Clear();
			Engine.Coroutines.Clear();
			Engine.DestroyQueue.Clear();
			Engine.Scenes.Clear();
			Engine.ResetLayers();
			Engine.PendingLevel = null;
			Engine.PendingResolution = null;
			Input.Reset();
			Time._frameCount = 0;
			Application.targetFrameRate = -1;
			Resources._loaded.Clear();
			Social.Active = new UnityEngine.SocialPlatforms.Local();
			Platform = RuntimePlatform.Android;
			Language = SystemLanguage.English;
			SetScreen(640, 1136);
			Dpi = 320;
			Online = true;
			PingTime = 40;
			FingerId = 0;
			PrefsFile = null;
			ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
			Printed.Clear();
			HasQuit = false;
		}

		public static RuntimePlatform Platform { get; set; } = RuntimePlatform.Android;
		public static SystemLanguage Language { get; set; } = SystemLanguage.English;
		public static float Dpi { get; set; } = 320;
		/// <summary>Network up (with PingTime as the round trip in ms; below 0, a ping that never answers) or down.</summary>
		public static bool Online { get; set; } = true;
		public static int PingTime { get; set; } = 40;
		/// <summary>The finger id the phone's one touch reports (1 when a second finger stays after the first lifts).</summary>
		public static int FingerId { get; set; }
		/// <summary>Where PlayerPrefs live; setting it loads the file when it exists; null keeps them in memory.</summary>
		public static string PrefsFile { get { return _prefsFile; } set { _prefsFile = value; PlayerPrefs.Load(value); } }
		static string _prefsFile;
		public static string ResourcesFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Sets Screen.width/height at once (a device rotating or a window resized).</summary>
		public static void SetScreen(int width, int height) { Screen._width = width; Screen._height = height; }

		/// <summary>Declares a user layer, as Unity's project settings would (e.g. 8, "UI Button").</summary>
		public static void AddLayer(int index, string name) { Engine.Layers[index] = name; }

		/// <summary>Registers a scene: build makes its objects when the scene loads.</summary>
		public static void RegisterScene(string name, Action build) { Engine.Scenes[name] = build; }

		/// <summary>Loads a registered scene now, as Application.LoadLevel does at the end of a frame.</summary>
		public static void LoadScene(string name) { Engine.Load(name); }

		/// <summary>Runs frames: input edges, Start, FixedUpdate, Update, coroutines, then the end of the frame.</summary>
		public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Engine.Frame(); }

		/// <summary>Runs the frames of the given number of seconds.</summary>
		public static void Run(float seconds) { Step((int)System.Math.Round(seconds / FrameTime)); }

		/// <summary>The pointer (touch 0 on phones, mouse button 0 elsewhere), at a screen point with the origin bottom-left; each takes effect on the next frame.</summary>
		public static void PointerDown(Vector2 point) { Input._wantDown = true; Input._wantPosition = point; }
		public static void PointerMove(Vector2 point) { Input._wantPosition = point; }
		public static void PointerUp() { Input._wantDown = false; }

		/// <summary>Down on one frame, up on the next, then one more frame.</summary>
		public static void Tap(Vector2 point) { PointerDown(point); Step(); PointerUp(); Step(2); }

		/// <summary>Down at from, moves over the given frames to to, then up.</summary>
		public static void Drag(Vector2 from, Vector2 to, int frames = 6)
		{
			PointerDown(from);
			Step();
			for (int i = 1; i <= frames; i++) { PointerMove(Vector2.Lerp(from, to, i / (float)frames)); Step(); }
			PointerUp();
			Step(2);
		}

		/// <summary>The key is down for the next frame and up after it.</summary>
		public static void PressKey(KeyCode key) { Input._wantKeys.Add(key); }

		/// <summary>
		/// The screen point of an object's centre: its collider's (else its mesh's) bounds centre,
		/// else its position, through the topmost camera whose culling mask holds its layer.
		/// </summary>
		public static Vector2 ScreenPointOf(GameObject gameObject)
		{
			Camera camera = null;
			foreach (GameObject g in Engine.Objects)
				if (g.activeInHierarchy && g.GetComponent<Camera>() is Camera c && c.enabled && (c.cullingMask & (1 << gameObject.layer)) != 0 && (camera == null || c.depth > camera.depth)) camera = c;
			Collider collider = gameObject.GetComponent<Collider>();
			MeshFilter filter = gameObject.GetComponent<MeshFilter>();
			Vector3 point = collider != null ? collider.bounds.center
				: filter != null && filter.sharedMesh != null ? gameObject.transform.TransformPoint(filter.sharedMesh.bounds.center)
				: gameObject.transform.position;
			return camera.WorldToScreenPoint(point);
		}

		/// <summary>Every live object, in creation order.</summary>
		public static IEnumerable<GameObject> Objects { get { return Engine.Objects.ToArray(); } }

		/// <summary>Where the device's prints go (Debug.Log, scene loads, URLs, stand-ins, quit).</summary>
		public static TextWriter Out = Console.Out;

		/// <summary>Every line printed since Reset.</summary>
		public static readonly List<string> Printed = new List<string>();

		public static void Print(string line) { Out.WriteLine(line); Printed.Add(line); }

		/// <summary>Set once Application.Quit was called.</summary>
		public static bool HasQuit { get; private set; }

		internal static void Quit() { Print("quit"); HasQuit = true; }
	}
}
