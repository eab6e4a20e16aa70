// Stand-in for the Unity engine: vectors, quaternions, matrices, Mathf, Random and colours, with Unity's
// conventions (left-handed, Y up, Z forward, Euler angles in degrees applied Z, then X, then Y).
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 back => new Vector3(0, 0, -1);
		public static Vector3 right => new Vector3(1, 0, 0);

		/// <summary>
		/// In this stub any index other than 0 or 1 reads or writes z, whereas Unity's Vector3
		/// indexer throws IndexOutOfRangeException for indices outside 0..2.
		/// </summary>
		public float this[int i]
		{
			get => i == 0 ? x : i == 1 ? y : z;
			set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
		}

		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => MathF.Sqrt(sqrMagnitude);
		/// <summary>Unit vector; zero for (near) zero vectors, as Unity.</summary>
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
		public static Vector3 ClampMagnitude(Vector3 v, float max) => v.sqrMagnitude > max * max ? v.normalized * max : v;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Vector4 operator *(Vector4 a, float d) => new Vector4(a.x * d, a.y * d, a.z * d, a.w * d);
	}

	/// <summary>
	/// This stub does not override ToString, so printing a Quaternion gives its type name rather
	/// than the components that Unity prints.
	/// </summary>
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized * MathF.Sin(angle * Mathf.Deg2Rad / 2);
			return new Quaternion(n.x, n.y, n.z, MathF.Cos(angle * Mathf.Deg2Rad / 2));
		}

		/// <summary>Rotates z degrees about Z, then x about X, then y about Y.</summary>
		public static Quaternion Euler(float x, float y, float z) =>
			AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

		/// <summary>Each angle in 0..360; x from the -90..90 range.</summary>
		public Vector3 eulerAngles
		{
			get
			{
				// Entries of the rotation matrix R = Ry * Rx * Rz (row, column).
				float m12 = 2 * (y * z - w * x), m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y);
				float m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
				float cx = MathF.Sqrt(m10 * m10 + m11 * m11), ex = MathF.Atan2(-m12, cx), ey, ez;
				if (cx > 1e-3f) { ey = MathF.Atan2(m02, m22); ez = MathF.Atan2(m10, m11); }
				else { ey = MathF.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z)); ez = 0; } // straight up or down: z folded into y
				return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
			}
		}

		static float Wrap(float radians) { float d = Mathf.Repeat(radians * Mathf.Rad2Deg, 360); return d >= 360 ? 0 : d; }

		public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
		/// <summary>Z along forward, Y as near up as possible; identity for a zero forward (Unity logs that).</summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			if (forward.sqrMagnitude < 1e-10f) return identity;
			Vector3 f = forward.normalized, r = Vector3.Cross(up, f);
			r = r.sqrMagnitude < 1e-10f ? Vector3.right : r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			// Rotation matrix with columns r, u, f to quaternion.
			float tr = r.x + u.y + f.z, s;
			if (tr > 0) { s = MathF.Sqrt(tr + 1) * 2; return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4); }
			if (r.x > u.y && r.x > f.z) { s = MathF.Sqrt(1 + r.x - u.y - f.z) * 2; return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s); }
			if (u.y > f.z) { s = MathF.Sqrt(1 + u.y - r.x - f.z) * 2; return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s); }
			s = MathF.Sqrt(1 + f.z - r.x - u.y) * 2;
			return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
		}

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

		/// <summary>Normalised linear blend along the shorter way, t clamped to 0..1.</summary>
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float s = Dot(a, b) < 0 ? -t : t;
			Quaternion q = new Quaternion(a.x * (1 - t) + b.x * s, a.y * (1 - t) + b.y * s, a.z * (1 - t) + b.z * s, a.w * (1 - t) + b.w * s);
			float m = MathF.Sqrt(Dot(q, q));
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z), t = 2 * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}

		public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
		public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
		public override bool Equals(object o) => o is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w;
		public override int GetHashCode() => HashCode.Combine(x, y, z, w);
	}

	[System.Runtime.CompilerServices.InlineArray(16)]
	internal struct Floats16 { float e; }

	/// <summary>4x4 matrix, this[row, column]; points are columns (M * p).</summary>
	public struct Matrix4x4
	{
		Floats16 m; // column-major, like Unity's m00, m10, m20, m30, m01...

		public float this[int row, int column] { get => m[row + column * 4]; set => m[row + column * 4] = value; }

		public static Matrix4x4 identity { get { Matrix4x4 r = default; for (int i = 0; i < 4; i++) r[i, i] = 1; return r; } }

		public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
		{
			Matrix4x4 r = default;
			for (int c = 0; c < 3; c++)
			{
				Vector3 axis = Vector3.zero;
				axis[c] = scale[c];
				axis = rotation * axis;
				for (int i = 0; i < 3; i++) r[i, c] = axis[i];
				r[c, 3] = position[c];
			}
			r[3, 3] = 1;
			return r;
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = default;
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					for (int k = 0; k < 4; k++) r[i, j] += a[i, k] * b[k, j];
			return r;
		}

		public Vector3 MultiplyPoint3x4(Vector3 p) => MultiplyVector(p) + new Vector3(this[0, 3], this[1, 3], this[2, 3]);
		public Vector3 MultiplyVector(Vector3 v) => new Vector3(
			this[0, 0] * v.x + this[0, 1] * v.y + this[0, 2] * v.z,
			this[1, 0] * v.x + this[1, 1] * v.y + this[1, 2] * v.z,
			this[2, 0] * v.x + this[2, 1] * v.y + this[2, 2] * v.z);

		/// <summary>General inverse (Gauss-Jordan); all zero for a singular matrix, as Unity.</summary>
		public Matrix4x4 inverse
		{
			get
			{
				Matrix4x4 a = this, r = identity;
				for (int c = 0; c < 4; c++)
				{
					int p = c;
					for (int i = c + 1; i < 4; i++) if (MathF.Abs(a[i, c]) > MathF.Abs(a[p, c])) p = i;
					if (a[p, c] == 0) return default;
					for (int j = 0; j < 4; j++)
					{
						(a[c, j], a[p, j]) = (a[p, j], a[c, j]);
						(r[c, j], r[p, j]) = (r[p, j], r[c, j]);
					}
					float d = a[c, c];
					for (int j = 0; j < 4; j++) { a[c, j] /= d; r[c, j] /= d; }
					for (int i = 0; i < 4; i++)
					{
						float f = a[i, c];
						if (i == c || f == 0) continue;
						for (int j = 0; j < 4; j++) { a[i, j] -= f * a[c, j]; r[i, j] -= f * r[c, j]; }
					}
				}
				return r;
			}
		}
	}

	public static class Mathf
	{
		public const float PI = MathF.PI, Deg2Rad = PI / 180, Rad2Deg = 180 / PI, Epsilon = float.Epsilon;
		public static float Abs(float f) => MathF.Abs(f);
		public static float Min(float a, float b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0, 1);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float InverseLerp(float a, float b, float v) => a != b ? Clamp01((v - a) / (b - a)) : 0;
		/// <summary>t wrapped into 0..length, e.g. Repeat(-10, 360) = 350.</summary>
		public static float Repeat(float t, float length) => Clamp(t - MathF.Floor(t / length) * length, 0, length);
		/// <summary>Shortest signed difference in -180..180.</summary>
		public static float DeltaAngle(float current, float target) { float d = Repeat(target - current, 360); return d > 180 ? d - 360 : d; }
		public static float LerpAngle(float a, float b, float t) => a + DeltaAngle(a, b) * Clamp01(t);
		public static bool Approximately(float a, float b) => Abs(b - a) < Max(1e-6f * Max(Abs(a), Abs(b)), Epsilon * 8);
		public static float Sqrt(float f) => MathF.Sqrt(f);
		public static float Pow(float f, float p) => MathF.Pow(f, p);
		public static float Cos(float f) => MathF.Cos(f);
		public static float Atan(float f) => MathF.Atan(f);
		public static float Atan2(float y, float x) => MathF.Atan2(y, x);
		public static float Acos(float f) => MathF.Acos(f);
		public static float Sign(float f) => f >= 0 ? 1 : -1;
		public static int FloorToInt(float f) => (int)MathF.Floor(f);
		public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
		public static int RoundToInt(float f) => (int)MathF.Round(f);
	}

	public static class Random
	{
		static System.Random generator = new System.Random();
		internal static void Reset() => generator = new System.Random();
		/// <summary>min inclusive, max exclusive.</summary>
		public static int Range(int min, int max) => generator.Next(min, max);
		/// <summary>
		/// In this stub NextDouble stays below 1, so max can come out only through float rounding,
		/// whereas Unity's float Range includes max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red => new Color(1, 0, 0);
		public static Color green => new Color(0, 1, 0);
		public static Color yellow => new Color(1, 0.92156863f, 0.015686275f);
		public static bool operator ==(Color x, Color y) =>
			(x.r - y.r) * (x.r - y.r) + (x.g - y.g) * (x.g - y.g) + (x.b - y.b) * (x.b - y.b) + (x.a - y.a) * (x.a - y.a) < 9.99999944E-11f;
		public static bool operator !=(Color x, Color y) => !(x == y);
		public override bool Equals(object o) => o is Color c && r == c.r && g == c.g && b == c.b && a == c.a;
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}
}
