/*
 * Builds the flat meshes of the UI and effects, centred on the origin in the x-y plane with their
 * triangles wound clockwise as seen from -z, so they face a camera looking along +z.
 */
using UnityEngine;

namespace ixraLor
{
	public static class Geometry
	{
		/// <summary>
		/// Vertices top-left, top-right, bottom-left, bottom-right. isColour adds white vertex
		/// colours and isUV UVs over the whole texture.
		/// </summary>
		public static Mesh CreateRectangle(Vector2 size, bool isColour = true, bool isUV = true)
		{
			Vector2 half = size * 0.5f;
			Mesh mesh = new Mesh();
			mesh.vertices = new Vector3[] { new Vector3(-half.x, half.y), new Vector3(half.x, half.y), new Vector3(-half.x, -half.y), new Vector3(half.x, -half.y) };
			mesh.triangles = new int[] { 0, 1, 2, 2, 1, 3 };
			if (isColour)
			{
				mesh.colors = new Color[] { Color.white, Color.white, Color.white, Color.white };
			}
			if (isUV)
			{
				mesh.uv = new Vector2[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 0), new Vector2(1, 0) };
			}
			mesh.RecalculateBounds();
			return mesh;
		}

		/// <summary>
		/// A fan: vertex 0 at the centre, then smoothness rim vertices from the top going clockwise.
		/// isRender adds white colours, UVs and normals, which a collider's mesh does without.
		/// </summary>
		public static Mesh CreateRound(Vector2 size, int smoothness, bool isRender)
		{
			Vector3[] vertices = new Vector3[smoothness + 1];
			Vector2[] uvs = new Vector2[smoothness + 1];
			Color[] colours = new Color[smoothness + 1];
			Vector3[] normals = new Vector3[smoothness + 1];
			int[] triangles = new int[smoothness * 3];
			for (int i = 0; i <= smoothness; ++i)
			{
				float angle = 360.0f / smoothness * (i - 1) * Mathf.Deg2Rad;
				Vector2 point = i == 0 ? Vector2.zero : new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * 0.5f;
				vertices[i] = new Vector3(point.x * size.x, point.y * size.y);
				uvs[i] = point + new Vector2(0.5f, 0.5f);
				colours[i] = Color.white;
				normals[i] = -Vector3.forward;
				if (i > 0)
				{
					triangles[i * 3 - 3] = 0;
					triangles[i * 3 - 2] = i;
					triangles[i * 3 - 1] = i % smoothness + 1;
				}
			}

			Mesh mesh = new Mesh();
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			if (isRender)
			{
				mesh.colors = colours;
				mesh.uv = uvs;
				mesh.normals = normals;
			}
			mesh.RecalculateBounds();
			return mesh;
		}
	}
}
