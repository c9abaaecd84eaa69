// Stand-in for the Unity engine's math types (UnityEngine): Vector3, Vector2, Quaternion and Color,
// with the members the game's scripts and the engine stand-in use. Quaternion.Euler turns in
// Unity's order: z, then x, then y.
using System;

namespace UnityEngine {
	/// <summary>
	/// Unity's Vector3 adds == and != with a small tolerance; this stub defines neither, so
	/// comparisons use the default Equals, field by field with no tolerance.
	/// </summary>
	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }
		public Vector3 normalized { get { float _m = magnitude; return _m > 1e-5f ? this * (1 / _m) : zero; } }

		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return a * d; }

		public override string ToString () {
			return string.Format (System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y); } }
	}

	/// <summary>
	/// Likewise no == here, which in Unity compares by dot product with a tolerance; Equals has no
	/// tolerance.
	/// </summary>
	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		public static Quaternion Euler (float x, float y, float z) {
			return Axis (y, new Vector3 (0, 1, 0)) * Axis (x, new Vector3 (1, 0, 0)) * Axis (z, new Vector3 (0, 0, 1));
		}

		static Quaternion Axis (float degrees, Vector3 axis) {
			double _half = degrees * Math.PI / 360;
			float _sin = (float)Math.Sin (_half);
			return new Quaternion (axis.x * _sin, axis.y * _sin, axis.z * _sin, (float)Math.Cos (_half));
		}

		// Faces along direction with the world's up, as Unity's LookAt does.
		internal static Quaternion LookRotation (Vector3 direction) {
			Vector3 _d = direction.normalized;
			return Euler ((float)(-Math.Asin (Math.Clamp (_d.y, -1f, 1f)) * 180 / Math.PI), (float)(Math.Atan2 (_d.x, _d.z) * 180 / Math.PI), 0);
		}

		public static Quaternion Inverse (Quaternion q) {
			return new Quaternion (-q.x, -q.y, -q.z, q.w);
		}

		public Vector3 eulerAngles {
			get {
				double _sinX = Math.Clamp (2 * (w * x - y * z), -1.0, 1.0);
				double _x = Math.Asin (_sinX);
				double _y = Math.Atan2 (2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				double _z = Math.Atan2 (2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				return new Vector3 (Degrees (_x), Degrees (_y), Degrees (_z));
			}
		}

		static float Degrees (double radians) {
			double _degrees = radians * 180 / Math.PI % 360;
			return (float)(_degrees < 0 ? _degrees + 360 : _degrees);
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion (
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Quaternion _r = q * new Quaternion (v.x, v.y, v.z, 0) * Inverse (q);
			return new Vector3 (_r.x, _r.y, _r.z);
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color yellow { get { return new Color (1, 0.92f, 0.016f, 1); } }
		public static Color black { get { return new Color (0, 0, 0, 1); } }
	}
}
