// A plain stand-in for the Unity engine: cameras, colliders and raycasts, renderers, text meshes and audio.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FilterMode { Point, Bilinear, Trilinear }

	public sealed class Camera : Behaviour
	{
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public int cullingMask = -1;
		public bool orthographic;
		public float orthographicSize = 5, fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.Objects)
					if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
				return null;
			}
		}

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float aspect { get { Rect r = pixelRect; return r.width / r.height; } }

		// The half width and half height of the view at the given distance in front of the camera.
		Vector2 HalfView(float distance)
		{
			float h = orthographic ? orthographicSize : distance * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfView(local.z);
			return new Vector3(local.x / half.x * 0.5f + 0.5f, local.y / half.y * 0.5f + 0.5f, local.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		// The ray starts on the near plane, as Unity's does.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Transform t = transform;
			Vector2 half = HalfView(1);
			Vector3 side = t.right * ((position.x * 2 - 1) * half.x) + t.up * ((position.y * 2 - 1) * half.y);
			if (orthographic) return new Ray(t.position + side + t.forward * nearClipPlane, t.forward);
			Vector3 direction = t.forward + side;
			return new Ray(t.position + direction * nearClipPlane, direction);
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect r = pixelRect;
			return ViewportPointToRay(new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, 0));
		}
	}

	public sealed class AudioListener : Behaviour { }

	public struct RaycastHit
	{
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider ? collider.transform : null; } }
	}

	public static class LayerMask
	{
		public static int NameToLayer(string layerName)
		{
			foreach (KeyValuePair<int, string> layer in Engine.Layers) if (layer.Value == layerName) return layer.Key;
			return -1;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			foreach (GameObject g in Engine.Objects)
			{
				if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
				foreach (Collider c in g.GetComponents<Collider>())
				{
					float t;
					if (c.enabled && c.Hit(ray, out t) && t <= distance && t < hitInfo.distance)
						hitInfo = new RaycastHit { distance = t, collider = c };
				}
			}
			return hitInfo.collider != null;
		}
	}

	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
		internal abstract bool Hit(Ray ray, out float distance);
		public abstract Bounds bounds { get; }

		// The axis-aligned world bounds of a local box under this transform.
		internal static Bounds WorldBoundsOf(Transform transform, Bounds local)
		{
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 e = local.extents;
				Vector3 p = transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;

		public override Bounds bounds { get { return WorldBoundsOf(transform, new Bounds(center, size)); } }

		// The ray in the box's own space, where the box is axis-aligned; distances stay those of the world ray.
		internal override bool Hit(Ray ray, out float distance)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			distance = 0;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z, da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
				float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z, hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
				if (System.Math.Abs(da) < 1e-9f) { if (oa < lo || oa > hi) return false; continue; }
				float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				near = Mathf.Max(near, t1);
				far = Mathf.Min(far, t2);
				if (near > far) return false;
			}
			// A ray that starts inside the box does not hit it, as in Unity.
			distance = near;
			return near >= 0;
		}
	}

	public sealed class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		public override Bounds bounds { get { return WorldBoundsOf(transform, sharedMesh.bounds); } }

		/// <summary>
		/// Hits triangles from either side, unlike Unity, whose raycasts skip back faces by
		/// default.
		/// </summary>
		internal override bool Hit(Ray ray, out float distance)
		{
			distance = float.PositiveInfinity;
			if (sharedMesh == null) return false;
			Vector3[] v = sharedMesh._vertices;
			int[] tri = sharedMesh._triangles;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				Vector3 a = transform.TransformPoint(v[tri[i]]), e1 = transform.TransformPoint(v[tri[i + 1]]) - a, e2 = transform.TransformPoint(v[tri[i + 2]]) - a;
				Vector3 p = Vector3.Cross(ray.direction, e2);
				float det = Vector3.Dot(e1, p);
				if (System.Math.Abs(det) < 1e-12f) continue;
				Vector3 s = ray.origin - a;
				float u = Vector3.Dot(s, p) / det;
				Vector3 q = Vector3.Cross(s, e1);
				float w = Vector3.Dot(ray.direction, q) / det, t = Vector3.Dot(e2, q) / det;
				if (u >= 0 && w >= 0 && u + w <= 1 && t >= 0 && t < distance) distance = t;
			}
			return distance < float.PositiveInfinity;
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material sharedMaterial;
		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				// Objects with no MeshFilter, such as text meshes, get zero-size bounds at their
				// position here, unlike Unity, which measures what the renderer draws.
				return f != null && f.sharedMesh != null ? Collider.WorldBoundsOf(transform, f.sharedMesh.bounds) : new Bounds(transform.position, Vector3.zero);
			}
		}
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public sealed class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public TextAlignment alignment = TextAlignment.Left;
		public float lineSpacing = 1, characterSize = 1;
		public Color color = Color.white;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		float _volume = 1;
		public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
		public float pitch = 1;
		public bool loop, mute;
		public AudioClip lastOneShot;
		public int oneShots;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true after a non-looping clip would end, unlike Unity; no sound is
		/// produced.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// Only records the clip and a count; volumeScale is ignored and nothing sounds, unlike
		/// Unity.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) { lastOneShot = clip; oneShots++; }
	}
}
