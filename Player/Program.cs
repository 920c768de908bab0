/*
 * The start: does the host's part for the game on the engine stand-in. It sets the simulated
 * device from the options, loads the logo scene, then runs the commands read from standard input
 * and prints what the device does and, on `screen`, what the screen shows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityStandIn;

static class Program
{
	const string USAGE = "usage: Player [--platform Android] [--screen 640x1136] [--dpi 320] [--language English]"
		+ " [--ping 40 | --offline] [--prefs prefs.txt] < commands (wait S, tap NAME, tap X Y, drag X1 Y1 X2 Y2, key KEY, resize W H, screen)";

	static int Main(string[] args)
	{
		// Invariant culture makes float.Parse read "1.5" with a dot and makes every number printed
		// below use a dot, whatever the machine's locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Host.Reset();
		string prefs = "prefs.txt";
		for (int i = 0; i < args.Length; i++)
		{
			try
			{
				// When an option is the last argument its value is "", so int.Parse or Enum.Parse
				// throws, and the catch turns that into the usage message. Each option that takes
				// a value skips past it with i++; --offline takes none.
				string value = i + 1 < args.Length ? args[i + 1] : "";
				switch (args[i])
				{
					case "--platform": Host.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), value, true); i++; break;
					case "--screen":
						// "--screen 640" has no 'x', so size[1] throws IndexOutOfRangeException,
						// which Unreadable also accepts.
						string[] size = value.Split('x');
						Host.SetScreen(int.Parse(size[0]), int.Parse(size[1]));
						i++;
						break;
					case "--dpi": Host.Dpi = float.Parse(value); i++; break;
					case "--language": Host.Language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), value, true); i++; break;
					case "--ping": Host.Online = true; Host.PingTime = int.Parse(value); i++; break;
					case "--offline": Host.Online = false; break;
					// An empty or missing file name throws ArgumentException, so it ends with
					// usage and exit code 2 like any other unreadable value.
					case "--prefs": prefs = value != "" ? value : throw new ArgumentException("no file"); i++; break;
					// Any unknown argument, a stray value included, stops the program with exit
					// code 2.
					default: Console.Error.WriteLine(USAGE); return 2;
				}
			}
			catch (Exception e) when (Unreadable(e)) { Console.Error.WriteLine(USAGE); return 2; }
		}
		Host.PrefsFile = prefs;
		// UIRound looks up the layer by the name "UI Button" when an entity becomes a button.
		Host.AddLayer(8, "UI Button");
		// LogoScene loads "game" by name when its animation ends, so both scenes are registered
		// before "logo" is loaded.
		Host.RegisterScene("logo", () => new GameObject("logo_scene").AddComponent<LogoScene>());
		Host.RegisterScene("game", () => new GameObject("game_scene").AddComponent<GameScene>());
		Host.LoadScene("logo");

		string line;
		// HasQuit is checked before each read, so lines after a quit stay unread.
		while (!Host.HasQuit && (line = Console.ReadLine()) != null)
		{
			// Text after '#' is dropped, and a blank or comment-only line is skipped without being
			// echoed.
			int comment = line.IndexOf('#');
			string[] words = (comment < 0 ? line : line.Substring(0, comment)).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			// The echo is the normalised command, so each block of output follows the command that
			// caused it.
			Host.Out.WriteLine("> " + string.Join(" ", words));
			try
			{
				// The key joins name and word count: "tap start_button" gives "tap/2" and "tap 10
				// 20" gives "tap/3"; a wrong word count falls to default.
				switch (words[0] + "/" + words.Length)
				{
					case "wait/2": Host.Run(float.Parse(words[1])); break;
					case "tap/2":
						GameObject target = GameObject.Find(words[1]);
						if (target == null)
							Console.Error.WriteLine("no active object named " + words[1]);
						else
							Host.Tap(Host.ScreenPointOf(target));
						break;
					case "tap/3": Host.Tap(Point(words, 1)); break;
					case "drag/5": Host.Drag(Point(words, 1), Point(words, 3)); break;
					// ignoreCase lets "space" read as KeyCode.Space; an unknown name throws
					// ArgumentException.
					case "key/2": Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
					case "resize/3": Host.SetScreen(int.Parse(words[1]), int.Parse(words[2])); break;
					case "screen/1": ListScreen(); break;
					default: Console.Error.WriteLine("unknown command: " + line.Trim() + "\n" + USAGE); break;
				}
			}
			catch (Exception e) when (Unreadable(e)) { Console.Error.WriteLine("bad value: " + line.Trim() + "\n" + USAGE); }
		}
		return 0;
	}

	// What parsing a number, a size or a name throws for a value it can't read.
	static bool Unreadable(Exception e)
	{
		return e is FormatException || e is OverflowException || e is ArgumentException || e is IndexOutOfRangeException;
	}

	static Vector2 Point(string[] words, int index)
	{
		// Reads two words from index on: for "drag 1 2 3 4", index 1 gives (1,2) and index 3 gives
		// (3,4).
		return new Vector2(float.Parse(words[index]), float.Parse(words[index + 1]));
	}

	static void ListScreen()
	{
		int width = UnityEngine.Screen.width, height = UnityEngine.Screen.height;
		Host.Out.WriteLine("screen " + width + "x" + height);
		List<GameObject> objects = Host.Objects.Where(o => o.activeInHierarchy).ToList();
		List<Camera> cameras = objects.Select(o => o.GetComponent<Camera>()).Where(c => c != null && c.enabled).ToList();
		foreach (Camera camera in cameras)
			if (camera.clearFlags == CameraClearFlags.SolidColor)
				Host.Out.WriteLine("background  " + camera.name + "  " + Colour(camera.backgroundColor));

		var items = new List<(float y, float x, string line)>();
		foreach (GameObject o in objects)
		{
			// Each object is listed through the deepest camera whose culling mask has its layer
			// bit, e.g. 1 << 8 = 256 for layer 8; objects no camera sees are skipped.
			Camera camera = cameras.Where(c => (c.cullingMask & (1 << o.layer)) != 0).OrderByDescending(c => c.depth).FirstOrDefault();
			if (camera == null)
				continue;
			MeshRenderer renderer = o.GetComponent<MeshRenderer>();
			TextMesh text = o.GetComponent<TextMesh>();
			MeshFilter filter = o.GetComponent<MeshFilter>();
			// A TextMesh takes precedence, so an object with both text and a mesh filter is listed
			// only as text, placed at its transform's screen point.
			if (renderer != null && renderer.enabled && text != null)
			{
				Vector3 p = camera.WorldToScreenPoint(o.transform.position);
				if (text.color.a > 0 && p.x >= 0 && p.x <= width && p.y >= 0 && p.y <= height)
					items.Add((p.y, p.x, string.Format("text    {0}  {1},{2}  {3}  \"{4}\"",
						o.name, Round(p.x), Round(p.y), Colour(text.color), text.text.Replace("\n", "\\n"))));
			}
			else if (renderer != null && renderer.enabled && filter != null && filter.sharedMesh != null)
			{
				Mesh mesh = filter.sharedMesh;
				// The mesh's first vertex colour stands for the whole image, white when it has
				// none.
				Color colour = mesh.colors.Length > 0 ? mesh.colors[0] : Color.white;
				Texture texture = renderer.sharedMaterial != null ? renderer.sharedMaterial.mainTexture : null;
				var r = Project(camera, mesh.vertices.Select(v => o.transform.TransformPoint(v)));
				if (colour.a > 0 && OnScreen(r, width, height))
					items.Add((r.y + r.h, r.x, string.Format("image   {0}  {1}  {2}  {3}",
						o.name, Format(r), Colour(colour), texture != null ? texture.name : "-")));
			}
			// Checked apart from the branches above, so one object can print both an image line
			// and a hit line.
			Collider collider = o.GetComponent<Collider>();
			if (collider != null && collider.enabled)
			{
				var r = Project(camera, new[] { collider.bounds.min, collider.bounds.max });
				if (OnScreen(r, width, height))
					items.Add((r.y + r.h, r.x, "hit     " + o.name + "  " + Format(r)));
			}
		}
		// Screen y grows upward, so descending y lists items top to bottom, then left to right.
		foreach (var item in items.OrderByDescending(i => i.y).ThenBy(i => i.x))
			Host.Out.WriteLine(item.line);

		foreach (GameObject o in objects)
			foreach (AudioSource source in o.GetComponents<AudioSource>())
				if (source.enabled && source.isPlaying && source.clip != null)
					Host.Out.WriteLine(string.Format("music   {0}  volume {1:0.00}  pitch {2:0.00}{3}",
						source.clip.name, source.volume, source.pitch, source.mute ? "  muted" : ""));
	}

	// A screen rect (x, y of the bottom-left corner, width, height) around the points.
	static (float x, float y, float w, float h) Project(Camera camera, IEnumerable<Vector3> points)
	{
		// The bounds start inverted so the first point sets both corners; points (10,20) and
		// (30,50) give (10,20,20,30).
		float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
		foreach (Vector3 point in points)
		{
			Vector3 p = camera.WorldToScreenPoint(point);
			x0 = System.Math.Min(x0, p.x);
			y0 = System.Math.Min(y0, p.y);
			x1 = System.Math.Max(x1, p.x);
			y1 = System.Math.Max(y1, p.y);
		}
		return (x0, y0, x1 - x0, y1 - y0);
	}

	static bool OnScreen((float x, float y, float w, float h) r, int width, int height)
	{
		// A rect must overlap the screen by more than half a pixel: with width 640, x = 639.6 is
		// left out.
		return r.x < width - 0.5f && r.x + r.w > 0.5f && r.y < height - 0.5f && r.y + r.h > 0.5f;
	}

	static string Format((float x, float y, float w, float h) r)
	{
		return Round(r.x) + "," + Round(r.y) + " " + Round(r.w) + "x" + Round(r.h);
	}

	static int Round(float value)
	{
		return (int)System.Math.Round(value);
	}

	static string Colour(Color c)
	{
		// Each channel rounds to 0-255, e.g. 0.5 gives 128 and prints as 80; alpha stays a
		// two-decimal fraction.
		return string.Format("#{0:X2}{1:X2}{2:X2} a{3:0.00}", (int)(c.r * 255 + 0.5f), (int)(c.g * 255 + 0.5f), (int)(c.b * 255 + 0.5f), c.a);
	}
}
