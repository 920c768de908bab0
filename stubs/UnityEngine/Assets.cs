// A plain stand-in for the Unity engine: resources read from the Resources folder; assets only hold their state.
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityStandIn;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

		/// <summary>
		/// Reads a file from the host folder instead of packed build assets, trying .txt, .png,
		/// .wav, then .ttf, and caches the result by path.
		/// </summary>
		public static Object Load(string path)
		{
			if (_loaded.TryGetValue(path, out Object found) && found) return found;
			string file = Path.Combine(Host.ResourcesFolder, path);
			Object asset = null;
			if (File.Exists(file + ".txt")) { byte[] b = File.ReadAllBytes(file + ".txt"); asset = new TextAsset { text = Encoding.UTF8.GetString(b) }; }
			else if (File.Exists(file + ".png")) { byte[] b = File.ReadAllBytes(file + ".png"); asset = new Texture2D(BigEndian(b, 16), BigEndian(b, 20)); }
			else if (File.Exists(file + ".wav")) asset = new AudioClip();
			else if (File.Exists(file + ".ttf")) asset = new Font();
			if (asset == null) return null;
			asset.name = Path.GetFileName(path);
			return _loaded[path] = asset;
		}

		static int BigEndian(byte[] b, int at) { return b.Length < at + 4 ? 0 : b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
	}

	public sealed class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public sealed class AudioClip : Object { }

	public sealed class Font : Object
	{
		public Material material = new Material(Shader.Find("GUI/Text Shader")) { mainTexture = new Texture2D(256, 256) };
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// Unknown names still give a shader here, unlike Unity, which returns null.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public sealed class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		/// <summary>
		/// A plain field starting at 2000 whatever the shader, whereas Unity takes the default from
		/// the shader.
		/// </summary>
		public int renderQueue = 2000;
		public Material(Shader shader) { this.shader = shader; name = shader.name; }
	}

	public sealed class Mesh : Object
	{
		internal Vector3[] _vertices = new Vector3[0];
		internal int[] _triangles = new int[0];
		Vector2[] _uv = new Vector2[0];
		Color[] _colors = new Color[0];
		Vector3[] _normals = new Vector3[0];
		public Bounds bounds { get; set; }
		public int vertexCount { get { return _vertices.Length; } }

		// Like Unity's, the arrays are handed out and taken in as copies.
		public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }
		public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = (int[])value.Clone(); RecalculateBounds(); } }
		public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])_colors.Clone(); } set { _colors = (Color[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])_normals.Clone(); } set { _normals = (Vector3[])value.Clone(); } }

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0) { bounds = new Bounds(); return; }
			Vector3 min = _vertices[0], max = _vertices[0];
			foreach (Vector3 v in _vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		public void Clear()
		{
			_vertices = new Vector3[0]; _triangles = new int[0]; _uv = new Vector2[0]; _colors = new Color[0]; _normals = new Vector3[0];
			bounds = new Bounds();
		}
	}
}
