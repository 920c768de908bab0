/*
 * Small maths helpers: quadratic Bezier interpolation, per-component products and quotients, and
 * random vectors with each component drawn between the two bounds.
 */
using UnityEngine;

namespace ixraLor
{
	public static class Math
	{
		/// <summary>
		/// (1-t)^2 a + 2(1-t)t b + t^2 c: a at t = 0, c at t = 1, pulled toward b between.
		/// </summary>
		public static float QuadraticBezierCurves(float a, float b, float c, float t)
		{
			return a * (1 - t) * (1 - t) + b * 2 * (1 - t) * t + c * t * t;
		}

		public static Vector2 QuadraticBezierCurves(Vector2 a, Vector2 b, Vector2 c, float t)
		{
			return a * ((1 - t) * (1 - t)) + b * (2 * (1 - t) * t) + c * (t * t);
		}

		public static Vector3 QuadraticBezierCurves(Vector3 a, Vector3 b, Vector3 c, float t)
		{
			return a * ((1 - t) * (1 - t)) + b * (2 * (1 - t) * t) + c * (t * t);
		}

		public static Color QuadraticBezierCurves(Color a, Color b, Color c, float t)
		{
			return a * ((1 - t) * (1 - t)) + b * (2 * (1 - t) * t) + c * (t * t);
		}

		public static Vector3 Multiply(Vector3 a, Vector3 b)
		{
			return Vector3.Scale(a, b);
		}

		public static Vector2 Divide(float a, Vector2 b)
		{
			return new Vector2(a / b.x, a / b.y);
		}

		public static Vector2 RandomRange(Vector2 min, Vector2 max)
		{
			return new Vector2(Random.Range(min.x, max.x), Random.Range(min.y, max.y));
		}

		public static Vector3 RandomRange(Vector3 min, Vector3 max)
		{
			return new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), Random.Range(min.z, max.z));
		}
	}
}
