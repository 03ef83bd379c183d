// The game engine's plain stand-in: vectors, rotations and Mathf, as the game's scripts call them.
using N = System.Numerics;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 back { get { return new Vector3(0, 0, -1); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }

		/// <summary>
		/// Any index other than 0 or 1 falls to z here, whereas Unity's public Vector3 indexer
		/// throws IndexOutOfRangeException for anything but 0, 1 and 2.
		/// </summary>
		internal float this[int i] {
			get { return i == 0 ? x : i == 1 ? y : z; }
			set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
		}

		public float magnitude { get { return Mathf.Sqrt(Dot(this, this)); } }

		/// <summary>Unit length, or zero for a (nearly) zero vector.</summary>
		public Vector3 normalized {
			get { float m = magnitude; return m > 1e-5f ? this / m : zero; }
		}

		public void Normalize() { this = normalized; }

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		/// <summary>
		/// Turns current's direction toward target's by at most maxRadiansDelta and moves its length
		/// toward target's by at most maxMagnitudeDelta.
		/// </summary>
		public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta) {
			Vector3 from = current.normalized, to = target.normalized;
			if (from == zero) from = to;
			if (to == zero) to = from;
			float angle = (float)System.Math.Acos(System.Math.Clamp(Dot(from, to), -1f, 1f));
			Vector3 direction = to;
			if (angle > maxRadiansDelta) {
				Vector3 axis = Cross(from, to);
				if (axis == zero) axis = Cross(from, Mathf.Abs(from.y) < 0.9f ? up : right);
				direction = Quaternion.AngleAxis(maxRadiansDelta, axis) * from;
			}
			float length = current.magnitude;
			return direction * (length + System.Math.Clamp(target.magnitude - length, -maxMagnitudeDelta, maxMagnitudeDelta));
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static Vector3 operator *(float f, Vector3 a) { return a * f; }
		public static Vector3 operator /(Vector3 a, float f) { return new Vector3(a.x / f, a.y / f, a.z / f); }
		// Equal within a small tolerance, as normalised vectors are compared.
		public static bool operator ==(Vector3 a, Vector3 b) { return Dot(a - b, a - b) < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && this == v; }
		public override int GetHashCode() { return (x, y, z).GetHashCode(); }
		public override string ToString() { return string.Format("({0:0.###}, {1:0.###}, {2:0.###})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		Quaternion(N.Quaternion q) : this(q.X, q.Y, q.Z, q.W) { }
		N.Quaternion Numeric { get { return new N.Quaternion(x, y, z, w); } }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		/// <summary>Turns z degrees about the z axis, then x about x, then y about y.</summary>
		public static Quaternion Euler(float x, float y, float z) {
			const float rad = Mathf.PI / 180;
			return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * rad, x * rad, z * rad));
		}

		/// <summary>The angles that Euler takes, each from 0 to 360.</summary>
		public Vector3 eulerAngles {
			get {
				Vector3 f = this * Vector3.forward, u = this * Vector3.up, r = this * Vector3.right;
				double x = System.Math.Asin(System.Math.Clamp(-f.y, -1f, 1f)), y, z = 0;
				if (Mathf.Abs(f.y) > 0.9999f) {
					y = System.Math.Atan2(-r.z, r.x);
				} else {
					y = System.Math.Atan2(f.x, f.z);
					z = System.Math.Atan2(r.y, u.y);
				}
				return new Vector3(Degrees(x), Degrees(y), Degrees(z));
			}
		}

		static float Degrees(double radians) { return (float)((radians * 180 / System.Math.PI + 360) % 360); }

		/// <summary>
		/// Takes radians and is internal, whereas Unity's public Quaternion.AngleAxis takes
		/// degrees; RotateTowards and Physics.Step call this one with radians.
		/// </summary>
		internal static Quaternion AngleAxis(float radians, Vector3 axis) {
			axis.Normalize();
			return new Quaternion(N.Quaternion.CreateFromAxisAngle(new N.Vector3(axis.x, axis.y, axis.z), radians));
		}

		/// <summary>
		/// The rotation taking the z axis along forward and the y axis into the plane of forward and up;
		/// identity for a zero forward.
		/// </summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
			Vector3 f = forward.normalized;
			if (f == Vector3.zero) return identity;
			Vector3 r = Vector3.Cross(up, f).normalized;
			if (r == Vector3.zero) r = Vector3.Cross(Mathf.Abs(f.y) < 0.9f ? Vector3.up : Vector3.right, f).normalized;
			Vector3 u = Vector3.Cross(f, r);
			return new Quaternion(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(
				r.x, r.y, r.z, 0, u.x, u.y, u.z, 0, f.x, f.y, f.z, 0, 0, 0, 0, 1)));
		}

		/// <summary>Interpolates and normalises the result.</summary>
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
			return new Quaternion(N.Quaternion.Lerp(a.Numeric, b.Numeric, System.Math.Clamp(t, 0f, 1f)));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(a.Numeric * b.Numeric); }

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			N.Vector3 r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), q.Numeric);
			return new Vector3(r.X, r.Y, r.Z);
		}
	}

	public static class Mathf
	{
		public const float PI = (float)System.Math.PI;
		public static float Abs(float f) { return System.Math.Abs(f); }
		public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)System.Math.Pow(f, p); }
		public static float Acos(float f) { return (float)System.Math.Acos(f); }
	}
}
