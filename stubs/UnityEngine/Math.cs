// Stand-in for the Unity engine, which is not on these machines: vectors, rotations (Euler angles in Unity's
// order: z, then x, then y) and the math helpers that the scripts call.
using System;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x; this.y = y; this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return a * d; }
		public static Vector3 operator / (Vector3 a, float d) { return a * (1f / d); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
		internal static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		internal static Vector3 Cross (Vector3 a, Vector3 b) { return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static float Distance (Vector3 a, Vector3 b) { return Mathf.Sqrt (Dot (a - b, a - b)); }
		public override string ToString () { return string.Format ("({0:f2}, {1:f2}, {2:f2})", x, y, z); }
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x; this.y = y;
		}
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) {
			this.x = x; this.y = y; this.z = z; this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion (a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			var u = new Vector3 (q.x, q.y, q.z);
			var t = 2f * Vector3.Cross (u, v);
			return v + q.w * t + Vector3.Cross (u, t);
		}

		internal static Quaternion Inverse (Quaternion q) { return new Quaternion (-q.x, -q.y, -q.z, q.w); }

		static Quaternion Axis (float degrees, float x, float y, float z) {
			var half = degrees * Math.PI / 360;
			var s = (float)Math.Sin (half);
			return new Quaternion (x * s, y * s, z * s, (float)Math.Cos (half));
		}

		public static Quaternion Euler (float x, float y, float z) {
			return Axis (y, 0, 1, 0) * Axis (x, 1, 0, 0) * Axis (z, 0, 0, 1);
		}

		static float Degrees (double radians) {
			var d = (float)(radians * 180 / Math.PI);
			return d < 0 ? d + 360 : d;
		}

		public Vector3 eulerAngles {
			get {
				var forward = this * new Vector3 (0, 0, 1);
				var right = this * new Vector3 (1, 0, 0);
				var up = this * new Vector3 (0, 1, 0);
				return new Vector3 (Degrees (Math.Asin (Math.Clamp (-forward.y, -1, 1))), Degrees (Math.Atan2 (forward.x, forward.z)), Degrees (Math.Atan2 (right.y, up.y)));
			}
		}

		/// <summary>
		/// A zero vector gives NaN here, where Unity returns the identity rotation.
		/// </summary>
		public static Quaternion LookRotation (Vector3 forward) {
			var length = Mathf.Sqrt (Vector3.Dot (forward, forward));
			return Euler (Degrees (-Math.Asin (forward.y / length)), Degrees (Math.Atan2 (forward.x, forward.z)), 0);
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
			t = Math.Clamp (t, 0, 1);
			var cos = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if(cos < 0) {
				cos = -cos;
				b = new Quaternion (-b.x, -b.y, -b.z, -b.w);
			}
			float wa = 1 - t, wb = t;
			if(cos < 0.9999f) {
				var angle = Math.Acos (cos);
				wa = (float)(Math.Sin ((1 - t) * angle) / Math.Sin (angle));
				wb = (float)(Math.Sin (t * angle) / Math.Sin (angle));
			}
			var q = new Quaternion (wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
			var n = Mathf.Sqrt (q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion (q.x / n, q.y / n, q.z / n, q.w / n);
		}
	}

	public static class Mathf {
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Math.Clamp (t, 0, 1); }
		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
	}

	public static class Random {
		/// <summary>
		/// One generator seeded with 1 serves the whole process, and Engine.Reset does not reseed
		/// it, so runs repeat the same numbers, unlike Unity, whose seed changes from run to run.
		/// </summary>
		static System.Random generator = new System.Random (1);

		/// <summary>
		/// NextDouble never reaches 1, so max is never returned, unlike Unity's float Range, which
		/// can return it.
		/// </summary>
		public static float Range (float min, float max) { return min + (float)generator.NextDouble () * (max - min); }
		// The int form leaves out the top, as Unity's does.
		public static int Range (int min, int max) { return generator.Next (min, max); }
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r; this.g = g; this.b = b; this.a = a;
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) {
			this.x = x; this.y = y; this.width = width; this.height = height;
		}

		public override string ToString () { return string.Format ("({0:f1}, {1:f1}, {2:f1}, {3:f1})", x, y, width, height); }
	}
}
